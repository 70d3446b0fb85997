/*
 * Sets up and removes the system state the service needs at install time: HTTP URL reservations
 * for the WCF endpoint, COM registration of the assembly holding GaldeviaOfficeIntegration, and
 * registry flags for custom IM providers and LDAP configuration. Install reserves URLs and records
 * the current default IM provider in a state dictionary, Commit registers COM and writes the
 * flags, and Rollback or Uninstall undo this work using that same dictionary. The IsMultiUserEnv,
 * EnableCustomIMProviders and UseLDAPConfigFromRegistry properties choose which branches run, so
 * callers set them before calling these methods. URL reservation and removal happen only when the
 * system is Vista or above.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Collections;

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
    public class InstallUtils
    {
        /// <summary>
        /// Both formats quote the assembly path so a path with spaces stays one argument; for
        /// example, the path C:\My App\a.dll becomes "C:\My App\a.dll" /unregister.
        /// </summary>
        private const string unregister = "\"{0}\" /unregister";
        private const string register = "\"{0}\"";

        private SystemUtilities systemUtilities;
        private UrlUtilities urlUtilities;

        public bool IsMultiUserEnv { get; set; }

        public virtual bool EnableCustomIMProviders { get; set; }

        public virtual bool UseLDAPConfigFromRegistry { get; set; }
        /// <summary>
        /// Resolved once, from the directory of the runtime executing this code, when the type is
        /// initialized.
        /// </summary>
        private static string regasm = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "regasm.exe");
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public InstallUtils() : this(new SystemUtilities(), new UrlUtilities()) { }


        private ApplicationConfigurationManager AppConfig = ApplicationConfigurationManager.Instance;
        /// <summary>
        /// Lets callers pass their own SystemUtilities and UrlUtilities; the public constructor
        /// supplies new instances.
        /// </summary>
        internal InstallUtils(SystemUtilities vistaUtilities, UrlUtilities urlUtilities)
        {
            this.systemUtilities = vistaUtilities;
            this.urlUtilities = urlUtilities;
        }

        /// <summary>
        /// Call this to run a command and this method runs the given command and returns the result of the executed command.
        /// </summary>
        /// <param name="cmd">the command to run</param>
        /// <param name="args">the argument list for the command</param>
        /// <returns>the return code of the executed command</returns>
        public static int RunCommand(string cmd, string args)
        {
            // Returns the process exit code; RegisterCOM and DeleteCOM treat any nonzero code as
            // failure but only log it and carry on.
            return new ProcessUtils().RunCommand(cmd, args);
        }

        /// <summary>
        /// Call this to reserve the service urls and save the default IM provider.
        /// </summary>
        /// <param name="stateSaver">A stateSaver to save data for the rollback.</param>
        public void Install(IDictionary stateSaver)
        {
            logger.Info("enter");
            // ReserveUrl throws InstallException if a reservation fails, and then the default IM
            // provider is never saved.
            ReserveUrl();
            // Writes to stateSaver only when EnableCustomIMProviders is true and the current
            // default provider is non-empty.
            SaveDefaultIMProvider(stateSaver);
        }

        /// <summary>
        /// Called to reverse what was done in the Install
        /// </summary>
        /// <param name="savedState">the IDictionary state that was saved in the Install method</param>
        public void Rollback(IDictionary savedState)
        {
            // Uses the dictionary Install filled; if it lacks the provider key, only the URL
            // reservations are removed.
            DeleteReserveUrl();
            RestoreDefaultIMProvider(savedState);
        }

        /// <summary>
        /// Registers the COM dll for the application.
        /// </summary>
        public void Commit()
        {
            // COM is registered before either registry flag is written.
            RegisterCOM();
            SetEnableCustomIMProviders();
            SetUseLDAPConfigFromRegistry();
        }

        /// <summary>
        /// Both branches write the flag, so the stored value always matches the property, whether
        /// true or false.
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
                // Only the file-name part of the executable path is passed; with an
                // InstallDirectory of C:\App\ and a service name of Svc, the argument is Svc.exe.
                IMProvider.Install(Path.GetFileName(ApplicationData.InstallDirectory + ApplicationData.GaldeviaCollaborationServiceName + ".exe") , new Guid("C849D132-E849-43FE-AAC0-7FD56AE4735B"));


            }
            else
            {
                logger.Info("Setting the EnableCustomIMProviders in registry");
                ApplicationData.EnableCustomIMProviders = false;
                logger.Info("Sucessfully set EnableCustomIMProviders to false in registry");

            }
        }

        private const string defaultIMProviderBeforeCCEInstallKey = "DefaultIMProvider";
        /// <summary>
        /// Saving is skipped entirely unless EnableCustomIMProviders is true, so
        /// RestoreDefaultIMProvider finds nothing for installs without it.
        /// </summary>
        private void SaveDefaultIMProvider(IDictionary stateSaver)
        {
            if (!EnableCustomIMProviders)
            {
                logger.InfoFormat("The EnableCustomIMProviders is set, the DefaultIMApp before CCE Installation will not be saved");
                return;
            }
            string defaultIMProvider = IMProvider.GetDefaultIMProvider();
            logger.InfoFormat("The DefaultIMApp before CCE Installation is {0}", defaultIMProvider);
            if (!string.IsNullOrEmpty(defaultIMProvider))
            {
                stateSaver[defaultIMProviderBeforeCCEInstallKey] = defaultIMProvider;
                logger.InfoFormat("Saved {0} as DefaultIMAppProvider", stateSaver[defaultIMProviderBeforeCCEInstallKey].ToString());
            }
        }

        private void RestoreDefaultIMProvider(IDictionary savedState)
        {
            if (!EnableCustomIMProviders)
            {
                logger.InfoFormat("The EnableCustomIMProviders is set, the restore of DefaultIMApp is not required");
                return;
            }            
            // A missing key, a null value and an empty string each end the restore with only a log
            // entry, leaving the current default provider as it is.
            bool isProviderBeforeInstallationStored = savedState.Contains(defaultIMProviderBeforeCCEInstallKey);
            if (!isProviderBeforeInstallationStored)
            {
                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;
            }
            object oObjectState = savedState[defaultIMProviderBeforeCCEInstallKey];
            if (oObjectState == null)
            {
                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;
            }
            string savedProvider = oObjectState.ToString();
            if (string.IsNullOrEmpty(savedProvider))
            {
                logger.InfoFormat("No DefaultIMApp value stored at CCE Installation, nothing to restore");
                return;
            }
            logger.InfoFormat("Attempting to set {0} as the DefaultIMApp value", oObjectState.ToString());

            IMProvider.SetDefaultIMProvider(oObjectState.ToString());
            logger.InfoFormat("Sucessfully set {0} as the DefaultIMApp", IMProvider.GetDefaultIMProvider());
        }

        /// <summary>
        /// Called to uninstall the applications dll features.
        /// </summary>
        public void Uninstall(IDictionary savedState)
        {
            // URL reservations, COM and the IM provider are removed before any restore; the
            // restore needs savedState to hold the provider key.
            Uninstall();
            RestoreDefaultIMProvider(savedState);
        }

        /// <summary>
        /// Called to uninstall the applications dll features.
        /// </summary>
        public void Uninstall()
        {
            // The IsMultiUserEnv value must match the one used at install, or the wrong set of
            // ports is cleared.
            DeleteReserveUrl();
            DeleteCOM();
            if (EnableCustomIMProviders)
            {
                logger.Info("EnableCustomIMProviders is set, IMProvider uninstall is not required");
                // The custom IM provider is uninstalled only when the flag is true.
                IMProvider.Uninstall();
            }
        }

        #region helper methods
        /// <summary>
        /// Call this to register the COM dll.
        /// </summary>
        private void RegisterCOM()
        {
            string loc = Assembly.GetAssembly(typeof(GaldeviaOfficeIntegration)).Location;
            string unregCmd = String.Format(unregister, loc);
            string regCmd = String.Format(register, loc);
            //unregister
            int rc = RunCommand(regasm, unregCmd);
            if (rc != 0)
            {
                logger.Error(regasm + " " + unregCmd + " Failed with rc: " + rc );
            }
            //register
            rc = RunCommand(regasm, regCmd);
            if (rc != 0)
            {
                logger.Error(regasm + " " + regCmd + " Failed with rc: " + rc);
            }

            // Besides the regasm registration, the type is also registered as a local server
            // pointing at the service executable in the install directory.
            COMHelper.RegasmRegisterLocalServer(typeof(GaldeviaOfficeIntegration), new Guid("21FF0D42-9D0E-46C1-A604-98B86ADF694E"), VALTETIA.Languages.Properties.Resources.CollaborationApplicationName, ApplicationData.InstallDirectory + ApplicationData.GaldeviaCollaborationServiceName + ".exe");

        }
        /// <summary>
        /// Call this to delete COM dll.
        /// </summary>
        private void DeleteCOM()
        {
            // Uses the same assembly location and unregister arguments as RegisterCOM, so both act
            // on the same file.
            string loc = Assembly.GetAssembly(typeof(GaldeviaOfficeIntegration)).Location;
            string unregCmd = String.Format(unregister, loc);
            int rc = RunCommand(regasm, unregCmd);
            if (rc != 0)
            {
                logger.Error(regasm + " " + unregCmd + " Failed with rc: " + rc );
            }

            // Removes the local-server registration made at the end of RegisterCOM, using the same
            // GUID.
            COMHelper.RegasmUnregisterLocalServer(typeof(GaldeviaOfficeIntegration), new Guid("21FF0D42-9D0E-46C1-A604-98B86ADF694E"));
        }

        /// <summary>
        /// Call this to reserve a Url.
        /// </summary>
        private void ReserveUrl()
        {
            logger.Info("enter");
            // On systems older than Vista no URL is reserved at all.
            if (systemUtilities.VistaOrAbove())
            {
                if (IsMultiUserEnv)
                {
                    logger.Info("Creating urlacls for multi user Environment");
                    // The range is inclusive; a range of 8000 to 8002 reserves three ports. Each
                    // port's existing reservation is deleted before adding, so a reinstall starts
                    // from no reservation for that port.
                    for (int port = this.AppConfig.BeginHttpPortRange; port <= this.AppConfig.EndHttpPortRange; port++)
                    {
                        ReserveUrlUtil.Delete(port, this.AppConfig.WCFServerPath);
                        if (!ReserveUrlUtil.Add(port, this.AppConfig.WCFServerPath))
                        {
                            logger.ErrorFormat("There was an error while reserving the port {0} and url {1}", port, this.AppConfig.WCFServerPath);
                            // The first port that fails ends the loop; ports earlier in the range
                            // stay reserved.
                            throw new InstallException("Unable to reserve URL for non-administrator users");
                        }
                    }
                }
                else
                {
                    logger.Info("Creating urlacls for single user Environment");
                    // Int32.Parse throws FormatException if ServicePort is not a number, and the
                    // exception leaves this method.
                    int port = Int32.Parse(this.AppConfig.Configuration.ServicePort);
                    ReserveUrlUtil.Delete(port, this.AppConfig.WCFServerPath);
                    if (!ReserveUrlUtil.Add(port, this.AppConfig.WCFServerPath))
                    {
                        logger.ErrorFormat("There was an error while reserving the port {0} and url {1}", port, this.AppConfig.WCFServerPath);
                        throw new InstallException("Unable to reserve URL for non-administrator users");
                    }
                }
            }
            logger.Info("exit");
        }

        /// <summary>
        /// Call this to unreserve a Url.
        /// </summary>
        private void DeleteReserveUrl()
        {
            if (systemUtilities.VistaOrAbove())
            {

                if (IsMultiUserEnv)
                {
                    logger.Info("Deleting urlacls for multi user Environment");

                    // Walks the same inclusive range as ReserveUrl, so every port it reserved is
                    // deleted.
                    for (int port = this.AppConfig.BeginHttpPortRange; port <= this.AppConfig.EndHttpPortRange; port++)
                    {
                        ReserveUrlUtil.Delete(port, this.AppConfig.WCFServerPath);
                    }
                }
                else
                {
                    logger.Info("Deleting urlacls for single user Environment");

                    // Parses ServicePort the same way as ReserveUrl, so a non-numeric value throws
                    // here too.
                    ReserveUrlUtil.Delete(Int32.Parse(this.AppConfig.Configuration.ServicePort), this.AppConfig.WCFServerPath);
                }
            }
        }
        #endregion
    }
}
