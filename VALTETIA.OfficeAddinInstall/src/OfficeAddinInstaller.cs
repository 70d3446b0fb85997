/*
 * Registers an Outlook add-in manifest and a smart tag when setup runs, and removes both on
 * uninstall; the RunInstaller attribute lets the .NET installer infrastructure find and run this
 * class. Install configures logging, checks for a conflicting running process and prepares the
 * language pack. It then writes the registration for each detected Outlook version and
 * re-registers the smart tag. Commit hands the disableCCEReminderWindow setup parameter to the
 * same OutlookRegistration instance that Install used, then commits it. Uninstall unregisters the
 * add-in and then the smart tag.
 */
using VALTETIA.Languages;
using VALTETIA.MsiUtilities;
using VALTETIA.OfficeSmartTag;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace VALTETIA.OfficeAddinInstall
{
    [RunInstaller(true)]
    public class OfficeAddinInstaller : Installer
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);      
        private IContainer components = null;
        private OutlookRegistration outlookRegistration;

        /// <summary>
        /// The installer infrastructure uses this parameterless constructor, which creates a
        /// default OutlookRegistration; the internal overload lets code in the same assembly supply
        /// its own instance.
        /// </summary>
        public OfficeAddinInstaller() : this(new OutlookRegistration())
        {
        }

        internal OfficeAddinInstaller(OutlookRegistration outlookRegistration)
        {
            this.outlookRegistration = outlookRegistration;
            InitializeComponent();
        }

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
            components = new System.ComponentModel.Container();
        }
       
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            
            // This null check runs only after base.Install has already been called with the
            // dictionary.
            if (stateSaver == null)
            {
                throw new ArgumentNullException("stateSaver");
            }

            LoggingConfiguration.ConfigureLoggingFromSrcDir(Context);
            logger.Info("Office add-in installation started");
            foreach (string key in Context.Parameters.Keys)
            {
                logger.Info("Install Parameter - key = " + Context.Parameters[key]);
            }
            
            // Called before any registry or smart tag change, so whatever it does here comes ahead
            // of all registration steps.
            RunningProcess.CheckConflictingProcessNotRunning(Context);
         
            LangUtils.SetupLanguagePack();           
           
            RegisterOfficeLocations(Context.Parameters["manifest2007"], Context.Parameters["manifest2010"]);

            //smart tag installation section
            try
            {
                logger.Info("Installing SamrtTag");

                // Don't care about an error in unregistering a smart tag that is not registered.
                try
                {
                    // Unregistering first gives Register a clean starting point; any failure here
                    // is ignored, for example when no smart tag was registered yet.
                    SmartTagRegistration.Unregister();
                }
                catch
                {
                }
                SmartTagRegistration.Register();
            }
            catch (Exception e)
            {
                logger.Info("Error while installing SamrtTag", e);
            }
            logger.Info("Office add-in installation completed");
        }

        //For 2013 and 2016, we will:
        //Register in 2013, 2016 and 2010 location to ensure it works for all users - 2010, 2013 and 2016
        private void RegisterOfficeLocations(string manifestFile2007, string manifestFile2010)
        {
            // Outlook 2007 gets only the Office12 location and the 2007 manifest. If 2010, 2013 or
            // 2016 is detected, the 2010 manifest is written to all three of the Office14, 15 and
            // 16 locations, whichever version was found. If no version is detected, nothing is
            // registered, but completion is still logged.
            if (OutlookInstallation.IsOutlook2007Installed())
            {
                outlookRegistration.RegisterLocationOffice(OutlookRegistration.UserSettingsLocationOffice12, 
                    "Galdevia Collaboration Services", VALTETIA.Languages.Properties.Resources.descriptionOfficeAddin, manifestFile2007);
            }
            else if (OutlookInstallation.IsOutlook2010Installed() || OutlookInstallation.IsOutlook2013Installed() || OutlookInstallation.IsOutlook2016Installed())
            {
                var officeLocations = new List<string>
                {
                        OutlookRegistration.UserSettingsLocationOffice14,
                        OutlookRegistration.UserSettingsLocationOffice15,
                        OutlookRegistration.UserSettingsLocationOffice16
                    };

                officeLocations.ForEach(officeLocation =>
                {
                    outlookRegistration.RegisterLocationOffice(officeLocation, "Galdevia Collaboration Services",
                        VALTETIA.Languages.Properties.Resources.descriptionOfficeAddin, manifestFile2010);
                });
            }
            logger.InfoFormat("Completed outlook registration for manifest files");
        }

        public override void Rollback(IDictionary savedState)
        {
            try
            {
                base.Rollback(savedState);

            }
            //rollback should not throw exceptions.
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            logger.Info("enter");
            // Runs before outlookRegistration.Commit, so the flag is already set when that call
            // happens.
            SetDisableCCEReminderWindow();

            outlookRegistration.Commit();
            logger.Info("exit");
        }

        private void SetDisableCCEReminderWindow()
        {
            var disableCCEReminderWindowStr = Context.Parameters["disableCCEReminderWindow"];
            // A missing or empty parameter counts as false.
            if (string.IsNullOrEmpty(disableCCEReminderWindowStr))
            {
                disableCCEReminderWindowStr = "false";
            }

            // Convert.ToBoolean accepts "true" or "false" in any letter case, so "True" gives
            // true; other text such as "1" throws FormatException and stops Commit.
            var disableCCEReminderWindow = Convert.ToBoolean(disableCCEReminderWindowStr);
            outlookRegistration.DisableCCEReminderWindow = disableCCEReminderWindow;
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            
            // Uses ConfigureLogging, whereas Install uses ConfigureLoggingFromSrcDir.
            LoggingConfiguration.ConfigureLogging(Context);
            logger.Info("Office add-in uninstallation started");

            RunningProcess.CheckConflictingProcessNotRunning(Context);

            //always clean
            outlookRegistration.Unregister(true);
            // Only smart tag errors are caught here; an exception from
            // outlookRegistration.Unregister above still propagates out of Uninstall.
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
