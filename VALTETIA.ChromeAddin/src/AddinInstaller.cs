/*
 * Windows Installer custom action. Install sets up logging and checks for conflicting running
 * processes, and leaves the file and registry work to Commit. Uninstall removes the native
 * messaging manifest. Commit and Uninstall both take the install directory from the "targ" context
 * parameter and pass it to InstallChromeAddin or EnterpriseExtension.
 */
using VALTETIA.MsiUtilities;
using log4net;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using IO = System.IO;

namespace VALTETIA.ChromeAddin
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling find this class and run it as a custom action.
    /// </summary>
    [RunInstaller(true)]
    public class AddinInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;

        static readonly List<string> ChromeProcesses = new List<string> { "chrome" };

        private static readonly ILog logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            LoggingConfiguration.ConfigureLoggingFromSrcDir(Context);
            logger.Info("Chrome add-in installation started");
            // This runs after base.Install, so a conflicting process stops the install before
            // Commit writes any files or registry values.
            RunningProcess.CheckConflictingProcessNotRunning(Context);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);

            // For "C:\App\setup.exe" this yields "C:\App". If "targ" is missing, GetDirectoryName
            // returns null and the later Path.Combine calls throw.
            var workingDirectory = IO.Path.GetDirectoryName(Context.Parameters["targ"]);

            logger.InfoFormat("the working directory is {0}", workingDirectory);
            InstallChromeAddin.AddRegistryAndCreateInstallFiles(workingDirectory);

            logger.Info("Chrome add-in installation completed");
        }

        public override void Uninstall(IDictionary savedState)
        {
            LoggingConfiguration.ConfigureLogging(Context);

            // As in Commit, the directory of "targ" holds the installed files.
            string workingDirectory = IO.Path.GetDirectoryName(Context.Parameters["targ"]);
            logger.InfoFormat("Install directory is {0}", workingDirectory);

            RunningProcess.CheckConflictingProcessNotRunning(Context);
            // The manifest file and its registry value are removed before base.Uninstall runs.
            EnterpriseExtension.RemoveNativeManifest(workingDirectory);
            base.Uninstall(savedState);
            logger.Info("Chrome add-in uninstallation completed");
        }
    }
}
