namespace Galdevia.Collaboration.IM.Provider
{
    using System;
    using Galdevia.Collaboration.Framework;
    using Galdevia.Collaboration.SystemWrappers;
    using Microsoft.Win32;
    using VALTETIA.Languages.Properties;

    /// <summary>
    /// The IM Provider registers itself and its capabilities with Collaboration service.
    /// </summary>
    public class IMProvider : IBootableComponent
    {
        /// <summary>
        /// The name under which a collaboration provider appears.
        /// </summary>
        internal const string ProviderName = "CollaborationService";

        /// <summary>
        /// The registry key location that holds the IM providers.
        /// </summary>
        internal readonly static string CollaborationProviderKey = string.Format(@"{0}\{1}", ProvidersKey, ProviderName);

        /// <summary>
        /// The name of the registry for all registered IM providers.
        /// 
        /// Think very carefully before modifying this location. Other providers will use this location to
        /// store information about themselves so the IM office application has a common way of knowing about
        /// available providers.
        /// </summary>
        internal const string ProvidersKey = @"SOFTWARE\IM Providers";

        /// <summary>
        /// The underlying component.
        /// </summary>
        private IBootableComponent comServer;

        /// <summary>
        /// logger
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// the registry wrapper
        /// </summary>
        private static IRegistry registry;

        /// <summary>
        /// Create a new instance of IMProvider, allowing Collaboration Framework to manage its life cycle.
        /// </summary>
        /// <param name="comServer">The underlaying provider interface.</param>
        public IMProvider(IBootableComponent comServer)
            : this(comServer, new RegistryWrap())
        {
        }

        /// <summary>
        /// Instance of object to provide registry handler functionality
        /// </summary>
        internal static IRegistry Registry
        {
            get
            {
                // A null wrapper, whether never set or set to null, is replaced on first read, so
                // callers never receive null from this property.
                if (registry == null)
                {
                    registry = new RegistryWrap();
                }

                return registry;
            }

            set
            {
                registry = value;
            }
        }

        /// <summary>
        /// Create a new instance of IMProvider, allowing Collaboration Framework to manage its life cycle.
        /// </summary>
        /// <param name="comServer">The underlaying provider interface.</param>
        /// <param name="registryParameter">Concrete Implementation of Registry handler.</param>
        public IMProvider(IBootableComponent comServer, IRegistry registryParameter)
        {
            if (comServer == null)
            {
                throw new ArgumentNullException("comServer");
            }

            this.comServer = comServer;
            // The registry wrapper is static, so this assignment also changes what the static
            // Install, Uninstall and default-provider methods use, and the last constructed
            // instance wins. A null argument is accepted here, and the getter then falls back to a
            // new RegistryWrap.
            Registry = registryParameter;
        }        

        /// <summary>
        /// Initialises the IM Provider. Iniialises the underlaying provider interface, following by registering the provider 
        /// in the system registry.
        /// </summary>
        public bool Initialise()
        {
            bool result = false;

            if (this.comServer.Initialise())
            {
                // The current user's default provider is claimed before any state is written. If
                // that fails, no Starting state is recorded.
                result = SetDefaultIMProvider(IMProvider.ProviderName);
                if (!result)
                {
                    return result;
                }

                // Opening the shared providers key and then its child reaches the same key as
                // CollaborationProviderKey, creating either level if it is missing.
                using (IRegistryKey key = Registry.CurrentUser.CreateSubKey(ProvidersKey))
                {
                    using (IRegistryKey myKey = key.CreateSubKey(ProviderName))
                    {
                        if (myKey != null)
                        {
                            // The value name comes from the enum member's name, so renaming a
                            // ProviderRegistryKey member renames the registry value that other
                            // readers look up. Starting is stored as DWORD 1.
                            myKey.SetValue(ProviderRegistryKey.UpAndRunning.ToString(), UpAndRunning.Starting, RegistryValueKind.DWord);
                            result = true;
                        }
                        else
                        {
                            logger.Error(string.Format("Failed to create the {0} key for the current user.", IMProvider.CollaborationProviderKey));
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Start the IM Provider.
        /// </summary>
        public bool Start()
        {
            bool result = false;
            // The state only moves to Running (DWORD 2) when the underlying server starts. On
            // failure, whatever state was stored before is left in place.
            if (this.comServer.Start())
            {
                using (IRegistryKey key = Registry.CurrentUser.CreateSubKey(IMProvider.CollaborationProviderKey))
                {
                    if (key != null)
                    {
                        key.SetValue(ProviderRegistryKey.UpAndRunning.ToString(), UpAndRunning.Running, RegistryValueKind.DWord);
                        result = true;
                    }
                    else
                    {
                        logger.Error(string.Format("Failed to create the {0} key for the current user.", IMProvider.CollaborationProviderKey));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stop the IM Provider.
        /// </summary>
        public void Shutdown()
        {
            // The underlying server is shut down first. NotRunning (DWORD 0) is then written
            // regardless of how that shutdown went, and the key is created if it was missing.
            this.comServer.Shutdown();
            using (IRegistryKey key = Registry.CurrentUser.CreateSubKey(IMProvider.CollaborationProviderKey))
            {
                if (key != null)
                {
                    key.SetValue(ProviderRegistryKey.UpAndRunning.ToString(), UpAndRunning.NotRunning, RegistryValueKind.DWord);
                }
                else
                {
                    logger.Error(string.Format("Failed to create the {0} key for the current user.", IMProvider.CollaborationProviderKey));
                }
            }
        }

        /// <summary>
        /// Install the collaboration provider COM object into the system registry. The COM object registered under the same
        /// guid will be instantied by any system software that supports this provider.
        /// </summary>
        /// <param name="processName">The name of the process hosting the provider (i.e Collaboration.exe).</param>
        /// <param name="clsid">The class ID of the provider.</param>
        public static bool Install(string processName, Guid clsid)
        {
            bool result = false;
            // An empty process name is rejected with the same exception as a null one.
            if (string.IsNullOrEmpty(processName))
            {
                throw new ArgumentNullException("processName");
            }

            // This writes under the local machine hive, so it applies to every user and needs
            // machine-wide write access.
            using (IRegistryKey key = Registry.LocalMachine.CreateSubKey(IMProvider.CollaborationProviderKey))
            {
                if (key == null)
                {
                    logger.Error(string.Format("Failed to create the {0} key.", IMProvider.CollaborationProviderKey));
                }
                else
                {
                    key.SetValue(ProviderRegistryKey.FriendlyName.ToString(), Resources.CollaborationApplicationName, RegistryValueKind.String);
                    // The "B" format writes the class ID in braces with hyphens.
                    key.SetValue(ProviderRegistryKey.GUID.ToString(), clsid.ToString("B"), RegistryValueKind.String);
                    key.SetValue(ProviderRegistryKey.ProcessName.ToString(), processName, RegistryValueKind.String);

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Uninstall the Collaboration Provider.
        /// </summary>
        public static void Uninstall()
        {
            try
            {
                // Only this provider's subtree is removed; the shared providers key stays for
                // other providers.
                Registry.LocalMachine.DeleteSubKeyTree(IMProvider.CollaborationProviderKey);
            }
            catch (ArgumentException)
            {
                // A missing key surfaces as ArgumentException and is treated as nothing to
                // uninstall.
                logger.Info("No IM Provider to uninstall.");
            }
        }

        /// <summary>
        /// Gets the name of the default IM provider.
        /// </summary>
        public static string GetDefaultIMProvider()
        {
            string name = string.Empty;

            // Opened read-only and never created, so a missing key yields an empty name.
            using (IRegistryKey key = Registry.CurrentUser.OpenSubKey(IMProvider.ProvidersKey))
            {
                if (key == null)
                {
                    logger.Error(string.Format("Failed to open the {0} key for the current user.", IMProvider.ProvidersKey));
                }
                else
                {
                    // A missing value yields the empty default. A value stored as a non-string
                    // type yields null through the cast.
                    name = key.GetValue(ProviderRegistryKey.DefaultIMApp.ToString(), string.Empty) as string;
                }
            }

            return name;
        }

        /// <summary>
        /// Set the default IM provider.
        /// </summary>
        /// <param name="providerName">Provider Name.</param>
        public static bool SetDefaultIMProvider(string providerName)
        {
            bool result = false;
            if (string.IsNullOrEmpty(providerName))
            {
                throw new ArgumentNullException("providername cannot be null");
            }

            using (IRegistryKey key = Registry.CurrentUser.CreateSubKey(IMProvider.ProvidersKey))
            {
                if (key == null)
                {
                    logger.Error(string.Format("Failed to create the {0} key for the current user.", IMProvider.ProvidersKey));
                }
                else
                {
                    // This overwrites whichever provider was the current user's default.
                    key.SetValue(ProviderRegistryKey.DefaultIMApp.ToString(), providerName, RegistryValueKind.String);
                    result = true;
                }
            }

            return result;
        }
    }
}
