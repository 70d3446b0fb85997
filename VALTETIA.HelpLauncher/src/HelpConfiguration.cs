/*
 * Holds help subfolder names; BuildPathFromLocale appends Default to whichever language folder it
 * chooses.
 */
namespace VALTETIA.HelpLauncher {
    public static class HelpConfiguration {
        public const string Default = "default";
        public const string Salesforce = "sfdc";
        public const string Dynamics = "dynamics";
    }
}
