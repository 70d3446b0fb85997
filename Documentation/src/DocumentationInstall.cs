/*
 * Runs as an installer class during setup. On install it configures logging, reads the target
 * directory from the "targ" context parameter and passes it to HelpInstall.Install; on uninstall
 * it does the same with HelpInstall.Uninstall. Install failures go through HandleErrors, which
 * logs them and rethrows them as InstallException unless the context is in silent mode. Uninstall
 * failures are only logged. In both paths, logging is configured before the first message is
 * written.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.Reflection;
using log4net;

using VALTETIA.HelpLauncher;
using VALTETIA.MsiUtilities;

namespace Documentation
{
    [RunInstaller(true)]
    public class DocumentationInstall : System.Configuration.Install.Installer
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (  disposing
                  && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public DocumentationInstall()
        {
            InitializeComponent();
        }
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            LoggingConfiguration.ConfigureLoggingFromSrcDir(this.Context);

            // Context.Parameters returns null when "targ" was not passed, so a null location would
            // be handed to HelpInstall.
            string targetLocation = this.Context.Parameters["targ"];

            try
            {
                logger.InfoFormat("Attempting to install help content in directory {0}", targetLocation);
                HelpInstall.Install(targetLocation);
                logger.InfoFormat("Sucessfully installed help content in directory {0}", targetLocation);
            }
            catch (Exception exception)
            {
                // In non-silent mode this throws, which fails the install step; in silent mode the
                // error is only logged and setup continues.
                HandleErrors("Failed to install Documentation content", exception);
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                LoggingConfiguration.ConfigureLogging(this.Context);

                string targetLocation = this.Context.Parameters["targ"];

                logger.InfoFormat("Attempting to remove help content in directory {0}", targetLocation);
                HelpInstall.Uninstall(targetLocation);

                // Runs only after the help content has been removed; if HelpInstall.Uninstall
                // throws, the catch below logs the error and base.Uninstall is skipped.
                base.Uninstall(savedState);
                logger.InfoFormat("Sucessfully removed help content in directory {0}", targetLocation);
            }
            catch (Exception exception)
            {
                logger.Error("There was an error during uninstall", exception);
            }
        }

        private void HandleErrors(string errorMessage, Exception exception)
        {
            logger.Error(errorMessage, exception);
            if (!InstallMode.IsSilentMode(this.Context))
            {
                throw new InstallException(errorMessage, exception);
            }
        }

    }
}
