/*
 * Sets up the add-in from explicit arguments instead of an installer context. It configures
 * logging and checks for conflicting processes. It then stamps the update manifest and writes the
 * native messaging manifest into the target's directory. AddinInstaller.Commit shares the same
 * AddRegistryAndCreateInstallFiles step.
 */
using VALTETIA.MsiUtilities;
using log4net;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace VALTETIA.ChromeAddin
{
    public class InstallChromeAddin
    {
        static readonly List<string> ChromeProcesses = new List<string> { "chrome" };

        private static readonly ILog logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void InstallAddin(string targetLocation, string acainstallLog, string srcdir, string uiLevel, string silentShowOpenApps)
        {
            LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);
            logger.Info("Chrome add-in installation started");
            RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
            var workingDirectory = Path.GetDirectoryName(targetLocation);

            logger.InfoFormat("the working directory is {0}", workingDirectory);
            // Nothing on disk changes if the process check above throws.
            AddRegistryAndCreateInstallFiles(workingDirectory);

            logger.Info("Chrome add-in installation completed");
        }

        internal static void AddRegistryAndCreateInstallFiles(string workingDirectory)
        {
            // The XML update manifest is rewritten first. If that fails, the native manifest and
            // its registry value are not created.
            UpdateManifestFile(workingDirectory);
            string extensionId = "ildhoddlaaaneelljhohbndmjbjbfgcl";
            EnterpriseExtension.AddNativeManifest(extensionId, workingDirectory);
        }

        private static void UpdateManifestFile(string workingDirectory)
        {
            string chromeAddinVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            UpdateManifest.SetCodeBaseAndVersion(workingDirectory, chromeAddinVersion);
        }

        public void UnInstallAddin(string targetLocation, string acainstallLog, string srcdir, string uiLevel, string silentShowOpenApps)
        {
            // As on install, the directory of targetLocation holds the installed files.
            string workingDirectory = Path.GetDirectoryName(targetLocation);
            // Unlike InstallAddin, this does no logging setup and no process check; it only
            // removes the native manifest file and its registry value.
            EnterpriseExtension.RemoveNativeManifest(workingDirectory);
        }
    }
}
