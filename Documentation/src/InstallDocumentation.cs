/*
 * Offers the same help-content install and removal as the installer class, but as plain methods
 * that take the target directory, log path and source directory as arguments. Each method
 * configures logging, calls HelpInstall and logs the outcome. Exceptions from HelpInstall are
 * logged and never rethrown, so callers cannot tell success from failure.
 */
using System;
using log4net;
using System.Reflection;
using VALTETIA.HelpLauncher;
using VALTETIA.MsiUtilities;

namespace Documentation
{
    public class InstallDocumentation
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void InstallDocuments(string targetLocation, string acainstallLog, string srcdir)
        {
            // Called outside the try, so an exception from configuring logging reaches the caller,
            // unlike in UninstallDocuments.
            LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);

            try
            {
                logger.InfoFormat("Attempting to install help content in directory {0}", targetLocation);
                HelpInstall.Install(targetLocation);
                logger.InfoFormat("Sucessfully installed help content in directory {0}", targetLocation);
            }
            catch (Exception exception)
            {
                logger.Error("Failed to install Documentation content", exception);
            }
        }

        public void UninstallDocuments(string targetLocation, string acainstallLog, string srcdir)
        {
            try
            {
                LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);

                logger.InfoFormat("Attempting to remove help content in directory {0}", targetLocation);
                HelpInstall.Uninstall(targetLocation);

                logger.InfoFormat("Sucessfully removed help content in directory {0}", targetLocation);
            }
            catch (Exception exception)
            {
                logger.Error("There was an error during uninstall", exception);
            }
        }
    }
}
