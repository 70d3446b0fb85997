using System.Reflection;

using VALTETIA.MsiUtilities;

using log4net;

namespace VALTETIA.BrowserAddin
{
  /// <summary>
  /// Class performs Setup of Browser Addin
  /// </summary>
  public class InstallBrowserAddin
  {
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public InstallBrowserAddin()
    { }

    /// <summary>
    /// Perform of addition of new addin during Setup
    /// </summary>
    /// <param name="targetLocation">Target location Folder</param>
    /// <param name="acainstallLog">Log directory</param>
    /// <param name="acaconfigfrom">acaconfigfrom location</param>
    /// <param name="uiLevel">UI Level</param>
    /// <param name="srcdir">Source directory</param>
    /// <param name="silentShowOpenApps">Shows the Application conflicts</param>
    public void InstallAddin(string targetLocation, string acainstallLog, string acaconfigfrom, string uiLevel, string srcdir, string silentShowOpenApps)
    {
      logger.Info("Install of browser add-in started");
      LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);
      // Runs before registration. If it throws, nothing is registered.
      RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
      AddinInstaller.Register();
      logger.Info("Install of browser add-in completed");
    }

    /// <summary>
    /// Perform of removal of addin during Setup
    /// </summary>
    /// <param name="targetLocation">Target location Folder</param>
    /// <param name="acainstallLog">Log directory</param>
    /// <param name="acaconfigfrom">acaconfigfrom location</param>
    /// <param name="uiLevel">UI Level</param>
    /// <param name="srcdir">Source directory</param>
    /// <param name="silentShowOpenApps">Shows the Application conflicts</param>
    public void UnInstallAddin(string targetLocation, string acainstallLog, string acaconfigfrom, string uiLevel, string srcdir, string silentShowOpenApps)
    {
      // Logging is configured before the first message is written.
      LoggingConfiguration.ConfigureLogging(acainstallLog);
      logger.Info("Uninstall of Browser add-in started");
      RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
      // Unregister failures are logged and swallowed, so the completion message is always written
      // once the process check has passed.
      try
      {
        string installDir = VALTETIA.Common.ApplicationData.InstallDirectory;
        AddinInstaller.Unregister();
      }
      catch (System.Exception e)
      {
        logger.Error(e);
      }

      logger.Info("Uninstall of browser add-in completed");
    }
  }
}
