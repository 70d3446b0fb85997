using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Reflection;

using VALTETIA.MsiUtilities ;
using VALTETIA.Common ;
using VALTETIA.Languages.Properties ;
using Galdevia.Collaboration.WCF.Server;
using Galdevia.Collaboration.COM.Server;
using Galdevia.Collaboration.BusinessLogic ;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.IM.Provider;
using log4net;

namespace Galdevia.Collaboration.Service
{
    public class InstallMainService
    {

        private InstallUtils installUtils ;
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        internal Configuration configuration;

        private ApplicationConfigurationManager appConfig = ApplicationConfigurationManager.Instance;
        public InstallMainService()
        {
            installUtils = new InstallUtils();
        }

        private void SetEnableCustomIMProviders(string enableCustomIMProvidersParam)
        {
            bool? isCustomIMProvidersEnabled = Configuration.EnableCustomIMProviders;

            
            // Precedence: a non-empty installer flag wins over the configuration value, and with
            // neither present the option stays false.
            string enableCustomIMProviders = enableCustomIMProvidersParam.Trim(new char[] { ' ', '\\' }); // For some reason in the custom action data. There are backslashes after the value. So trimming them.

            bool isEnabled = false;
            if (!string.IsNullOrEmpty(enableCustomIMProviders))
            {
                // Convert.ToBoolean accepts only "True"/"False" in any case. Other text throws
                // FormatException, which the catch below does not handle.
                isEnabled = Convert.ToBoolean( enableCustomIMProviders);
                logger.InfoFormat("Reading value of EnableCustomIMProviders from Installation flag , the value is = {0}" ,isEnabled) ;
            }
            else if (isCustomIMProvidersEnabled.HasValue)
            {
                
               isEnabled = isCustomIMProvidersEnabled.Value;
               logger.InfoFormat("Reading value of EnableCustomIMProviders from msi flag, the value = {0}" , isEnabled ) ;
            }

            // Only InvalidOperationException is caught here. Any other failure from the setter
            // reaches the caller.
            try
            {
                installUtils.EnableCustomIMProviders = isEnabled;
            }
            catch (InvalidOperationException exception)
            {
                logger.Error("Error while setting the EnableCustomIMProviders in registry" , exception);
            }
         
        }


        private void SetUseLDAPConfigFromRegistry(string useLDAPConfigFromRegistryParam)
        {
            // A null or empty flag means false, but a non-boolean string throws
            // FormatException, and nothing here catches it.
            installUtils.UseLDAPConfigFromRegistry = !string.IsNullOrEmpty(useLDAPConfigFromRegistryParam) && Convert.ToBoolean(useLDAPConfigFromRegistryParam);

        }

        private void CheckMultiUserEnv(string IsMultiUserEnv)
        {
            // Every exception is swallowed. After a bad flag, IsMultiUserEnv and the Citrix
            // setting keep whatever values they had before.
            try
            {
                bool isMultiuserEnv = false;
                if (!string.IsNullOrEmpty(IsMultiUserEnv))
                {
                    isMultiuserEnv = Convert.ToBoolean(IsMultiUserEnv);
                }
                installUtils.IsMultiUserEnv = isMultiuserEnv;
                // The multi-user choice is written both to the install helper, where it picks the
                // URL reservation mode, and to the shared application data.
                ApplicationData.IsCitrixEnvironmentEnabled = isMultiuserEnv;
                logger.DebugFormat("IsCitrixEnvironmentEnabled = {0}" , isMultiuserEnv ) ;
            }
            catch (Exception exception)
            {
                logger.Error("Could not get the 'ISCITRIX' flag due to following error, Error: ", exception);
            }

        }

        /// <summary>
        /// Loaded lazily from the configuration manager on first read. The setter lets a different
        /// Configuration be supplied in its place.
        /// </summary>
        internal Configuration Configuration
        {
            get
            {
                if (configuration == null)
                {
                    configuration = ApplicationConfigurationManager.Instance.Configuration;
                }
                return configuration;
            }
            set
            {
                configuration = value;
            }
        }

        /// <summary>
        /// Call this to install the application. 
        /// </summary>
        /// <param name="targetLocation"></param>
        public void InstallAddin(string targetLocation,
            string acainstallLog, string acaconfigfrom, string uiLevel, string srcdir,
            string silentShowOpenApps, string IsMultiUserEnv, string enableCustomIMProviders,string useLDAPConfigFromRegistry)
        {
            // A fresh state dictionary is created for each call, so whatever Install saves in it
            // lives only as long as this call.
            Dictionary<string, string> stateSaver = new Dictionary<string, string>();
            LoggingConfiguration.ConfigureLoggingFromSrcDir(acainstallLog, srcdir);
            // Install must run before Commit. It sets the multi-user mode and the custom IM flag
            // that URL reservation and saving the default IM provider depend on.
            Install( IsMultiUserEnv,enableCustomIMProviders,useLDAPConfigFromRegistry , stateSaver);
            Commit(enableCustomIMProviders,useLDAPConfigFromRegistry);
        }

        /// <summary>
        /// Called by msi for commit step
        /// </summary>
        private void Commit(string enableCustomIMProviders, string useLDAPConfigFromRegistry)
        {

            logger.Info("enter commit");
            // The flag is applied again so that the registry write in installUtils.Commit uses the
            // same value Install used.
            SetEnableCustomIMProviders(enableCustomIMProviders);
            SetUseLDAPConfigFromRegistry(useLDAPConfigFromRegistry);
            installUtils.Commit();
            logger.Info("exit commit");
        }

        /// <summary>
        /// This is called during the install phase of the setup. 
        /// </summary>
        private void Install(string IsMultiUserEnv, string enableCustomIMProviders,string useLDAPConfigFromRegistry, Dictionary<string, string> stateSaver)
        {
            logger.Info("enter install");
            // This must come before installUtils.Install, because ReserveUrl chooses between a
            // port range and a single port from this value.
            CheckMultiUserEnv(IsMultiUserEnv);
            // This must come before installUtils.Install, because SaveDefaultIMProvider does
            // nothing unless this flag is true.
            SetEnableCustomIMProviders(enableCustomIMProviders);
            installUtils.Install(stateSaver);
            logger.Info("exit install");
        }


        /// <summary>
        /// Use this to uninstall.
        /// </summary>
        public void UnInstallAddin(string acaInstallLog, string IsMultiUserEnv)
        {
            Dictionary<string, string> stateSaver = new Dictionary<string, string>();
            InstallerUtilities.ConfigureLogging(acaInstallLog);
            // This must run before Uninstall so that URL reservations are removed in the same mode
            // they were created.
            CheckMultiUserEnv(IsMultiUserEnv);
            // The IM provider is removed when Commit registered it. No earlier provider is
            // restored, as the install's saved state was not kept.
            installUtils.EnableCustomIMProviders = ApplicationData.EnableCustomIMProviders;
            installUtils.Uninstall(stateSaver);
        }

        /// <summary>
        /// Called by msi to check process is running during Uninstall
        /// </summary>
        public void CheckRunningProcesses(string uiLevel , string silentShowOpenApps)
        {
            RunningProcess.CheckConflictingProcessNotRunning(uiLevel, silentShowOpenApps);
        }
    }
}
