/*
 * Does the machine-level setup and teardown for the collaboration service, and is called both by
 * the installer class and by the command line. Install reserves HTTP URL ACLs and, if custom IM
 * providers are enabled, records the current default IM provider in the installer's state
 * dictionary. Commit re-registers the COM assembly, writes the two registry flags and may register
 * the IM provider. Rollback and Uninstall remove the URL reservations and restore the saved
 * provider, and Uninstall also unregisters COM. IsMultiUserEnv, EnableCustomIMProviders and
 * UseLDAPConfigFromRegistry must be set before these calls, because each step branches on them.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using VALTETIA.Common;

using Galdevia.Collaboration.WCF.Server;
using Galdevia.Collaboration.BusinessLogic;
using Galdevia.Collaboration.COM.Server;
using Galdevia.Collaboration.IM.Provider;

using VALTETIA.Languages;
using System.Configuration.Install;



using log4net;
using Galdevia.Collaboration.ApplicationConfiguration;


namespace Galdevia.Collaboration.Service
{
    public class InstallUtils
    {
        /// <summary>
        /// Formats the regasm arguments. The assembly path is quoted so that a path with spaces
        /// stays one argument, for example a path P becomes "P" /unregister.
        /// </summary>
        private const string unregister = "\"{0}\" /unregister";
        private const string register = "\"{0}\"";
        /// <summary>
        /// regasm is taken from the directory of the runtime this process runs on, so registration
        /// is done by that runtime's tool.
        /// </summary>
        private static string regasm = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "regasm.exe");
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Key shared by SaveDefaultIMProvider and RestoreDefaultIMProvider. It links the value
        /// saved during Install to Rollback and Uninstall through the installer's state dictionary.
        /// </summary>
        private const string defaultIMProviderBeforeCCEInstallKey = "DefaultIMProvider";
        private SystemUtilities systemUtilities;
        private UrlUtilities urlUtilities;
        /// <summary>
        /// When true, URL reservation covers every port from BeginHttpPortRange to
        /// EndHttpPortRange; otherwise it covers only the configured ServicePort.
        /// </summary>
        public bool IsMultiUserEnv { get; set; }

        /// <summary>
        /// Read by SaveDefaultIMProvider, RestoreDefaultIMProvider, SetEnableCustomIMProviders and
        /// Uninstall, so it must be set before those run.
        /// </summary>
        public virtual bool EnableCustomIMProviders { get; set; }
        public virtual bool UseLDAPConfigFromRegistry { get; set; }

        public InstallUtils() : this(new SystemUtilities(), new UrlUtilities())
        {

        }
        /// <summary>
        /// Supplies the port range, the single service port and the WCF server path used for the
        /// URL reservations.
        /// </summary>
        private ApplicationConfigurationManager AppConfig = ApplicationConfigurationManager.Instance;
        /// <summary>
        /// Takes the utility objects as parameters; the public constructor passes fresh instances.
        /// </summary>
        internal InstallUtils(SystemUtilities vistaUtilities, UrlUtilities urlUtilities)
        {
            this.systemUtilities = vistaUtilities;
            this.urlUtilities = urlUtilities;
        }
        /// <summary>
        /// Run a windows console command programmatically - Example def: https://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=2293865&SiteID=1
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="args"></param>
        public static int RunCommand(string cmd, string args)
        {
            ProcessUtils processUtils = new ProcessUtils();
            return processUtils.RunCommand(cmd, args);
        }

        /// <summary>
        /// ReserveUrl runs first and throws InstallException when a reservation fails, so in that
        /// case the default IM provider is not saved.
        /// </summary>
        public void Install(IDictionary stateSaver)
        {
            logger.Info("enter");
            ReserveUrl();
            SaveDefaultIMProvider(stateSaver);
        }
        /// <summary>
        /// Undoes Install: deletes the URL reservations and restores the saved default IM provider.
        /// COM is left alone because Commit registers it.
        /// </summary>
        public void Rollback(IDictionary savedState)
        {
            DeleteReserveUrl();
            RestoreDefaultIMProvider(savedState);
        }
        /// <summary>
        /// Commit is the step that registers COM, writes both registry flags and, when the IM flag
        /// is true, registers the IM provider.
        /// </summary>
        public void Commit()
        {
            RegisterCOM();
            SetEnableCustomIMProviders();
            SetUseLDAPConfigFromRegistry();
        }

        /// <summary>
        /// Writes the flag in both branches, so a value of true left by an earlier install is
        /// overwritten with false when the property is false.
        /// </summary>
        internal virtual void SetUseLDAPConfigFromRegistry()
        {
            if (UseLDAPConfigFromRegistry)
            {
                logger.Info("Setting the UseLDAPConfigFromRegistry in registry");
                ApplicationData.UseLDAPConfigFromRegistry = true;
                logger.Info("Sucessfully set UseLDAPConfigFromRegistry to true in registry");
            }
            else
            {
                logger.Info("Setting the UseLDAPConfigFromRegistry in registry");
                ApplicationData.UseLDAPConfigFromRegistry = false;
                logger.Info("Sucessfully set UseLDAPConfigFromRegistry to false in registry");
            }
        }

        internal virtual void SetEnableCustomIMProviders()
        {
            if (EnableCustomIMProviders)
            {
                logger.Info("Setting the EnableCustomIMProviders in registry");
                ApplicationData.EnableCustomIMProviders = true;
                logger.Info("Sucessfully set EnableCustomIMProviders to true in registry");
                // Only the true branch registers this executable's file name as an IM provider,
                // under a fixed GUID.
                IMProvider.Install(Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().Location), new Guid("C849D132-E849-43FE-AAC0-7FD56AE4735B"));
            }
            else
            {
                logger.Info("Setting the EnableCustomIMProviders in registry");
                ApplicationData.EnableCustomIMProviders = false;
                logger.Info("Sucessfully set EnableCustomIMProviders to false in registry");
            }
        }

        /// <summary>
        /// Returns early when EnableCustomIMProviders is false. Otherwise it stores the current
        /// default provider only when that value is non-empty, so an empty result leaves the key
        /// absent.
        /// </summary>
        private void SaveDefaultIMProvider(IDictionary stateSaver)
        {
            if (!EnableCustomIMProviders)
            {
                logger.InfoFormat("The EnableCustomIMProviders is set, the DefaultIMApp before CCE Installation will not be saved");
                return;
            }
            string defaultIMProviderBeforeCCEInstall = IMProvider.GetDefaultIMProvider();
            logger.InfoFormat("The DefaultIMApp before CCE Installation is {0}", defaultIMProviderBeforeCCEInstall);
            if (!string.IsNullOrEmpty(defaultIMProviderBeforeCCEInstall))
            {
                stateSaver[defaultIMProviderBeforeCCEInstallKey] = defaultIMProviderBeforeCCEInstall;
                logger.InfoFormat("Saved {0} as DefaultIMAppProvider", stateSaver[defaultIMProviderBeforeCCEInstallKey].ToString());
            }
        }

        /// <summary>
        /// Restores only when the flag is true, the key is present and the value is non-null and
        /// has non-empty text; each missing condition just logs and returns.
        /// </summary>
        private void RestoreDefaultIMProvider(IDictionary savedState)
        {
            if (!EnableCustomIMProviders)
            {
                logger.InfoFormat("The EnableCustomIMProviders is set, the restore of DefaultIMApp is not required");
                return;
            }
            bool containsBeforeCCEInstallKey = savedState.Contains(defaultIMProviderBeforeCCEInstallKey);
            if (!containsBeforeCCEInstallKey)
            {
                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;
            }
            object ccebeforeInstallValue = savedState[defaultIMProviderBeforeCCEInstallKey];
            if (ccebeforeInstallValue == null)
            {

                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;
            }
            string ccebeforeInstallValueAsString = ccebeforeInstallValue.ToString();
            if (string.IsNullOrEmpty(ccebeforeInstallValueAsString))
            {
                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;

            }
            logger.InfoFormat("Attempting to set {0} as the DefaultIMApp value", ccebeforeInstallValue.ToString());
            IMProvider.SetDefaultIMProvider(ccebeforeInstallValue.ToString());
            // Reads the provider back after setting it, so the log shows the value actually in
            // effect.
            logger.InfoFormat("Sucessfully set {0} as the DefaultIMApp", IMProvider.GetDefaultIMProvider());
        }
        public void Uninstall(IDictionary savedState)
        {
            Uninstall();
            RestoreDefaultIMProvider(savedState);
        }
        /// <summary>
        /// Used by the command-line uninstall. There is no saved state here, so the default IM
        /// provider is not restored.
        /// </summary>
        public void Uninstall()
        {
            DeleteReserveUrl();
            DeleteCOM();
            // The IM provider is removed only when the flag is true, which matches the case where
            // Commit installed it.
            if (EnableCustomIMProviders)
            {
                logger.Info("EnableCustomIMProviders is set, IMProvider uninstall is not required");
                IMProvider.Uninstall();

            }
        }

        /// <summary>
        /// Unregisters before registering so that an earlier registration of the assembly is
        /// cleared. A failure of either regasm run is only logged, so the local-server registration
        /// below still runs.
        /// </summary>
        private void RegisterCOM()
        {
            string name = Assembly.GetAssembly(typeof(GaldeviaOfficeIntegration)).Location;
            string strCommand1 = string.Format(unregister, name);
            string strCommand2 = string.Format(register, name);
            //Unregister
            int rc = InstallUtils.RunCommand(InstallUtils.regasm, strCommand1);
            if (rc != 0)
            {
                logger.Error(regasm + " " + strCommand1 + " Failed with rc: " + rc);
            }
            //register
            rc = InstallUtils.RunCommand(InstallUtils.regasm, strCommand2);
            if (rc != 0)
            {
                logger.Error(regasm + " " + strCommand2 + " Failed with rc: " + rc);
            }

            //  Also Register as a local server with Windows Certified Program            
            COMHelper.RegasmRegisterLocalServer(typeof(GaldeviaOfficeIntegration), new Guid("21FF0D42-9D0E-46C1-A604-98B86ADF694E"), VALTETIA.Languages.Properties.Resources.CollaborationApplicationName, Assembly.GetExecutingAssembly().Location);

        }

        /// <summary>
        /// Mirrors RegisterCOM. It unregisters the assembly with regasm, then removes the
        /// local-server registration under the same GUID.
        /// </summary>
        private void DeleteCOM()
        {
            string assemblylocation = Assembly.GetAssembly(typeof(GaldeviaOfficeIntegration)).Location;
            string strCommand = string.Format(unregister, assemblylocation);
            int rc = InstallUtils.RunCommand(InstallUtils.regasm, strCommand);
            if (rc != 0)
            {
                logger.Error(regasm + " " + strCommand + " Failed with rc: " + rc);
            }
            COMHelper.RegasmUnregisterLocalServer(typeof(GaldeviaOfficeIntegration), new Guid("21FF0D42-9D0E-46C1-A604-98B86ADF694E"));

        }
        /// <summary>
        /// Does nothing before Vista. Each reservation is deleted before it is added, so running
        /// install again replaces it. The port range is inclusive: a range of 5000 to 5002 reserves
        /// three URLs. The first failed Add throws InstallException, and reservations already made
        /// for earlier ports in the loop stay in place.
        /// </summary>
        private void ReserveUrl()
        {
            logger.Info("enter");
            if (systemUtilities.VistaOrAbove())
            {
                if (IsMultiUserEnv)
                {
                    logger.Info("Creating urlacls for multi user Environment");
                    for (int i = AppConfig.BeginHttpPortRange; i <= AppConfig.EndHttpPortRange; i++)
                    {
                        ReserveUrlUtil.Delete(i, AppConfig.WCFServerPath);
                        if (!ReserveUrlUtil.Add(i, AppConfig.WCFServerPath))
                        {
                            logger.ErrorFormat("There was an error while reserving the port {0} and url {1}", i, AppConfig.WCFServerPath);
                            throw new InstallException("Unable to reserve URL for non-administrator users");
                        }
                    }
                }
                else
                {
                    logger.Info("Creating urlacls for single user Environment");
                    // int.Parse throws FormatException if the configured ServicePort is not a
                    // whole number.
                    int servicePort = int.Parse(AppConfig.Configuration.ServicePort);
                    ReserveUrlUtil.Delete(servicePort,AppConfig.WCFServerPath);
                    if (!ReserveUrlUtil.Add(servicePort, AppConfig.WCFServerPath))
                    {
                        logger.ErrorFormat("There was an error while reserving the port {0} and url {1}", servicePort, AppConfig.WCFServerPath);
                        throw new InstallException("Unable to reserve URL for non-administrator users");
                    }
                }
            }
            logger.Info("exit");
        }

        /// <summary>
        /// Uses the same Vista check and the same range-or-single-port choice as ReserveUrl. The
        /// results of the deletes are not checked.
        /// </summary>
        private void DeleteReserveUrl()
        {
            if (systemUtilities.VistaOrAbove())
            {
                if (IsMultiUserEnv)
                {
                    logger.Info("Deleting urlacls for multi user Environment");
                    for (int i = AppConfig.BeginHttpPortRange; i <= AppConfig.EndHttpPortRange; i++)
                    {
                        ReserveUrlUtil.Delete(i,AppConfig.WCFServerPath);
                    }
                }
                else
                {
                    logger.Info("Deleting urlacls for single user Environment");
                    ReserveUrlUtil.Delete(int.Parse(AppConfig.Configuration.ServicePort), AppConfig.WCFServerPath);
                }   
            }
        }
    }
}
