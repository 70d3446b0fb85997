/*
 * Installer class that the .NET installer infrastructure runs. It maps the installation's context
 * parameters onto an InstallUtils instance and then hands each phase to it. Install reads
 * IsMultiUserEnv and the IM flag before reserving URLs and saving state. Commit reads the IM and
 * LDAP flags again before registering. Uninstall takes the IM flag from the value Commit stored in
 * ApplicationData. ContextParameters and Configuration are filled lazily from Context and the
 * configuration singleton, and both can be replaced.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.Security.Permissions;

using VALTETIA.Common;
using VALTETIA.MsiUtilities;

using log4net;

using Galdevia.Collaboration.ApplicationConfiguration;


namespace Galdevia.Collaboration.Service
{
    /// <summary>
    /// Marks the class so that installer tools that scan the assembly create it and run its phases.
    /// </summary>
    [RunInstaller(true)]
    public class ServiceInstall : Installer
    {
        private IContainer components;
        private InstallUtils installUtils;

        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            components = new Container();
        }
        
        private ApplicationConfigurationManager appConfig = ApplicationConfigurationManager.Instance;
        internal StringDictionary contextParameters;
        internal Configuration configuration;

        public ServiceInstall() : this(new InstallUtils())
        {
            
        }
        
        /// <summary>
        /// Takes the InstallUtils to drive; the public constructor creates a new one.
        /// </summary>
        internal ServiceInstall(InstallUtils installUtils)
        {
            this.installUtils = installUtils;
            InitializeComponent();
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            VALTETIA.MsiUtilities.LoggingConfiguration.ConfigureLoggingFromSrcDir(this.Context);
            logger.Info("enter");
            // Both flags are set before installUtils.Install because ReserveUrl and
            // SaveDefaultIMProvider read them.
            CheckMultiUserEnv();
            SetEnableCustomIMProviders();
            installUtils.Install(stateSaver);
            logger.Info("exit");
        }

        /// <summary>
        /// Precedence runs from the EnableCustomIMProvider context parameter, to the
        /// configuration's nullable value, to false. For example, a parameter of "False" with a
        /// configuration value of true gives false. Non-boolean parameter text makes
        /// Convert.ToBoolean throw FormatException, and the catch below does not cover it.
        /// </summary>
        internal void SetEnableCustomIMProviders()
        {
            bool? enableFromMSI = this.Configuration.EnableCustomIMProviders;
            string enableFromCmdLine = this.ContextParameters["EnableCustomIMProvider"];
            bool enableCustomIMProvider = false;
            if (!string.IsNullOrEmpty(enableFromCmdLine))
            {
                enableCustomIMProvider = Convert.ToBoolean(enableFromCmdLine);
                logger.InfoFormat("Reading value of EnableCustomIMProviders from Installation flag , the value is = {0}", enableCustomIMProvider);
            }
            else if (enableFromMSI.HasValue)
            {
                enableCustomIMProvider = enableFromMSI.Value;
                logger.InfoFormat("Reading value of EnableCustomIMProviders from msi flag, the value = {0}", enableCustomIMProvider);
            }
            try
            {
                installUtils.EnableCustomIMProviders = enableCustomIMProvider;
            }
            catch(InvalidOperationException e)
            {
                logger.Error("Error while setting the EnableCustomIMProviders in registry", e);
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            logger.Info("enter");
            // The flags are read from the context again rather than relying on Install, and then
            // installUtils.Commit writes them to the registry.
            SetEnableCustomIMProviders();
            SetUseLDAPConfigFromRegistry();
            installUtils.Commit();
            logger.Info("exit");
        }

        private void SetUseLDAPConfigFromRegistry()
        {
            string useLDAPConfigFromRegistry = Context.Parameters["useLDAPConfigFromRegistry"];
            // A missing or empty parameter means false. Non-boolean text throws.
            installUtils.UseLDAPConfigFromRegistry = !string.IsNullOrEmpty(useLDAPConfigFromRegistry) && Convert.ToBoolean(useLDAPConfigFromRegistry);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Rollback(IDictionary savedState)
        {
            // Reads no parameters, so installUtils uses whatever flags it already holds.
            base.Rollback(savedState);
            installUtils.Rollback(savedState);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            InstallerUtilities.ConfigureLogging(Context);
            // Needed so that DeleteReserveUrl removes either the whole port range or the single
            // port.
            CheckMultiUserEnv();
            // The IM provider is removed, and the earlier one restored, when Commit registered it.
            installUtils.EnableCustomIMProviders = ApplicationData.EnableCustomIMProviders;
            installUtils.Uninstall(savedState);
        }

        /// <summary>
        /// A missing parameter means false. A conversion error is logged and swallowed, which
        /// leaves installUtils.IsMultiUserEnv and ApplicationData unchanged. The value is also
        /// stored as IsCitrixEnvironmentEnabled.
        /// </summary>
        private void CheckMultiUserEnv()
        {
            try
            {
                bool isMultiUserEnv = false; //default
                string customprop = Context.Parameters["IsMultiUserEnv"];
                if (!string.IsNullOrEmpty(customprop))
                {
                    isMultiUserEnv = Convert.ToBoolean(customprop);
                }
                installUtils.IsMultiUserEnv = isMultiUserEnv;
                ApplicationData.IsCitrixEnvironmentEnabled = isMultiUserEnv;
                logger.DebugFormat("IsCitrixEnvironmentEnabled = {0}", isMultiUserEnv);
            }
            catch (Exception ex)
            {
                logger.Error("Could not get the 'ISCITRIX' flag due to following error, Error: ", ex);
            }
        }

        /// <summary>
        /// Falls back to Context.Parameters on first read. Setting it supplies a different
        /// dictionary instead.
        /// </summary>
        internal StringDictionary ContextParameters
        {
            get
            {
                if (contextParameters == null)
                {
                    contextParameters = Context.Parameters;
                }
                return contextParameters;
            }
            set
            {
                contextParameters = value;
            }
        }

        /// <summary>
        /// Filled from the ApplicationConfigurationManager singleton on first read, unless a value
        /// was set first.
        /// </summary>
        internal Configuration Configuration
        {
            get
            {
                if(this.configuration == null)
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
    }
}
