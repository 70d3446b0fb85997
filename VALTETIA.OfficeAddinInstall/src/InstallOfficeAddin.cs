/*
 * Entry points for installing and removing the Outlook add-in and its smart tag. InstallAddin sets
 * up logging and logs every parameter. It runs the conflicting-process check and the language pack
 * setup, then registers the add-in for whichever Outlook version is detected and re-registers the
 * smart tag. Last, it pushes the reminder-window flag through Commit. UnInstallAddin writes
 * removal instructions and unregisters the smart tag. Both paths share one OutlookRegistration,
 * whose DisableCCEReminderWindow property must be assigned before Commit reads it.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Reflection;
using log4net;
using VALTETIA.MsiUtilities;
using VALTETIA.Languages;
using VALTETIA.Languages.Properties;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OfficeSmartTag;

namespace VALTETIA.OfficeAddinInstall
{
    public class InstallOfficeAddin
    {
        /// <summary>
        /// One logger per declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Created once per installer object; RegisterOfficeLocations, SetDisableCCEReminderWindow,
        /// Commit and Unregister all act on this same instance.
        /// </summary>
        private OutlookRegistration outlookRegistration;

        public InstallOfficeAddin()
        {
            outlookRegistration = new OutlookRegistration();
        }

        /// <summary>
        /// Null or empty counts as "false". Other text goes to Convert.ToBoolean, which accepts
        /// "true"/"false" in any case and throws FormatException for anything else, such as "1" or
        /// "yes".
        /// </summary>
        private void SetDisableCCEReminderWindow(string disableCCEReminderWindowStr)
        {
            if (string.IsNullOrEmpty(disableCCEReminderWindowStr))
            {
                disableCCEReminderWindowStr = "false";
            }
            bool disableCCEReminderWindow = Convert.ToBoolean(disableCCEReminderWindowStr);
            outlookRegistration.DisableCCEReminderWindow = disableCCEReminderWindow;
        }

        /// <summary>
        /// Every option arrives as a string. The manifest names are appended directly to
        /// targetLocation, so targetLocation must carry its own trailing separator: "C:\App\" +
        /// "Addin.vsto|vstolocal" gives "C:\App\Addin.vsto|vstolocal".
        /// </summary>
        public void InstallAddin(string targetLocation, string acainstallLog, string acaconfigfrom, string disableCCEReminderWindowStr, string uiLevel, string srcdir, string silentShowOpenApps, string manifest2007, string manifest2010, string isX64Installation = "false")
        {
            LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);
            logger.Info("Office add-in installation started");
            logger.Info("Install Parameter - targetLocation = " + targetLocation);
            logger.Info("Install Parameter - acainstallLog = " + acainstallLog);
            logger.Info("Install Parameter - acaconfigfrom = " + acaconfigfrom);
            logger.Info("Install Parameter - disableCCEReminderWindowStr = " + disableCCEReminderWindowStr);
            logger.Info("Install Parameter - uiLevel = " + uiLevel);
            logger.Info("Install Parameter - srcdir = " + srcdir);
            logger.Info("Install Parameter - silentShowOpenApps = " + silentShowOpenApps);
            logger.Info("Install Parameter - manifest2007 = " + manifest2007);
            logger.Info("Install Parameter - manifest2010 = " + manifest2010);
            logger.Info("Install Parameter - isX64Installation = " + isX64Installation);
            // Runs before any registry work, so nothing has been written when this check is made.
            RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
            LangUtils.SetupLanguagePack();

            // An empty or null flag leaves the install treated as 32-bit; any other text must
            // parse as a boolean or the install stops here.
            var installationIsX64 = false;
            if (!string.IsNullOrEmpty(isX64Installation))
            {
                installationIsX64 = Convert.ToBoolean(isX64Installation);
            }

            // Registry failures come back as InstallException and are not caught here, so they
            // abort the install before the smart tag step.
            RegisterOfficeLocations(targetLocation + manifest2007, targetLocation + manifest2010, installationIsX64);
            try
            {
                logger.Info("Installing SamrtTag");
                // Removing a previous smart tag registration may fail when none exists; that is
                // ignored so Register still runs.
                try
                {
                    SmartTagRegistration.Unregister();
                }
                catch
                {
                }
                SmartTagRegistration.Register();
            }
            catch (Exception ex)
            {
                // A smart tag failure is only logged, and installation continues to the Commit
                // step.
                logger.Info("Error while installing SamrtTag", ex);
            }

            logger.Info("Office add-in installation completed");
            logger.Info("enter");

            // Must come before Commit, which reads the property this sets.
            SetDisableCCEReminderWindow(disableCCEReminderWindowStr);

            outlookRegistration.Commit();
            logger.Info("exit");
        }

        /// <summary>
        /// Only one branch runs, and Outlook 2007 takes precedence. If 2010, 2013 or 2016 is found,
        /// the 2010 manifest is written under all three version locations, whichever one was
        /// detected. If no supported version is found, nothing is registered and only the final log
        /// line is written.
        /// </summary>
        private void RegisterOfficeLocations(string manifestFile2007, string manifestFile2010, bool isX64Installation = false)
        {
            if (OutlookInstallation.IsOutlook2007Installed())
            {
                logger.Info("Outlook 2007 was detected, started registration");

                //Register Office 2007
                outlookRegistration.RegisterLocationOffice(
                    OutlookRegistration.UserSettingsLocationOffice12, 
                    "Galdevia Collaboration Services", 
                    Resources.descriptionOfficeAddin, 
                    manifestFile2007);

                logger.Info("Outlook 2007 addin registered");
                // With 2007 present, leftover entries for versions 14 to 16 are removed: from the
                // 64-bit registry view only on x64 installs, then always from the default view.
                if (isX64Installation)
                {
                    logger.Info("Installation is X64, unregister unnecessary x64 entries");
                    outlookRegistration.UnregisterVsto2010_X64();
                    logger.Info("Unnecessary x64 entries were deleted");
                }

                logger.Info("Unregister unnecessary x86 entries");
                outlookRegistration.ClearVsto2010Entries_X86();
                logger.Info("Unnecessary x86 entries were deleted");
            }
            else if (
                OutlookInstallation.IsOutlook2010Installed() ||
                OutlookInstallation.IsOutlook2013Installed() ||
                OutlookInstallation.IsOutlook2016Installed()
                )
            {
                // All three locations are written, so a later upgrade within these versions finds
                // the add-in already registered.
                var locations = new List<string>()
                                    {
                                        OutlookRegistration.UserSettingsLocationOffice14,
                                        OutlookRegistration.UserSettingsLocationOffice15,
                                        OutlookRegistration.UserSettingsLocationOffice16
                                    };

                locations.ForEach(officeLocation => outlookRegistration.RegisterLocationOffice(officeLocation, 
                                                                                               "Galdevia Collaboration Services",
                                                                                               Resources.descriptionOfficeAddin, 
                                                                                               manifestFile2010));
            }

            logger.InfoFormat("Completed outlook registration for manifest files");
        }

        /// <summary>
        /// Uses ConfigureLogging without a source directory, unlike install. Unregister failures
        /// propagate as InstallException, while smart tag failures are logged and ignored.
        /// </summary>
        public void UnInstallAddin(string acainstallLog, string uiLevel, string silentShowOpenApps)
        {
            LoggingConfiguration.ConfigureLogging(acainstallLog);
            logger.Info("Office add-in uninstallation started");
            RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
            // Writes DELETE instructions for versions 16, 15, 14 and 12.
            outlookRegistration.Unregister();
            try
            {
                SmartTagRegistration.Unregister();
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            logger.Info("Office add-in uninstallation completed");
        }
    }
}
