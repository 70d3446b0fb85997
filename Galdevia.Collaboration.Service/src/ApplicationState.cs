/*
 * Lists the run states of the collaboration service. Each value carries a LangDescription
 * attribute whose key names the resource string used as its title.
 */
using VALTETIA.Languages;

namespace Galdevia.Collaboration.Service
{
  public enum ApplicationState
  {
      [LangDescription("titleCollaborationServiceInit")]
    initialising,

      [LangDescription("titleCollaborationServiceRunning")]
    idle,

      [LangDescription("titleCollaborationServiceShutdown")]
    shuttingdown,

      [LangDescription("titleCollaborationServiceNoActiveDirectoryConnection")]
    noActiveDirectoryConnection
  }
}
