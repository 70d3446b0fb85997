/*
 * Writes the per-version Office "User Settings" instruction keys under HKEY_LOCAL_MACHINE that
 * describe the add-in for Outlook. Under each version's add-in subkey, a CREATE subtree mirrors
 * the Outlook add-in key and the VSTO inclusion entry, and a DELETE subtree names the same paths
 * for removal. A Count value beside them is bumped whenever register or unregister changes them.
 * Registering loads the deployment manifest to copy its public key and URL into the inclusion
 * entry. It then deletes stray default values from the CREATE key, HKEY_CURRENT_USER and each
 * HKEY_USERS hive. Commit only forwards the reminder-window flag to ApplicationData.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.Security;
using System.Xml;
using log4net;
using Microsoft.Win32;
using VALTETIA.Common;
using Constants = VALTETIA.OfficeAddinCommon.Constants;

namespace VALTETIA.OfficeAddinInstall
{
    internal class OutlookRegistration
    {
        /// <summary>
        /// Roots for Office 12, 14, 15 and 16; each is opened or created under HKEY_LOCAL_MACHINE.
        /// </summary>
        internal static readonly string UserSettingsLocationOffice12 = @"Software\Microsoft\Office\12.0\User Settings";
        internal static readonly string UserSettingsLocationOffice14 = @"Software\Microsoft\Office\14.0\User Settings";
        internal static readonly string UserSettingsLocationOffice15 = @"Software\Microsoft\Office\15.0\User Settings";
        internal static readonly string UserSettingsLocationOffice16 = @"Software\Microsoft\Office\16.0\User Settings";

        /// <summary>
        /// Expands to CREATE\Software\Microsoft\Office\Outlook\Addins\\VALTETIA.OutlookAddin; the
        /// path constant already ends in a backslash, so the result holds a doubled separator.
        /// </summary>
        private static string CreateAddinInstruction = string.Format(@"CREATE\{0}\{1}", OutlookApplciationPath, "VALTETIA.OutlookAddin");
        /// <summary>
        /// Relative path that UnregisterUserSettings creates as an empty key, naming the add-in key
        /// to remove.
        /// </summary>
        private static string DeleteAddinInstruction = string.Format(@"DELETE\{0}\{1}", OutlookApplciationPath, "VALTETIA.OutlookAddin");

        /// <summary>
        /// Element path searched in order by FindNode to reach the manifest's public key text.
        /// </summary>
        private static string[] ManifestTags = {"Signature", "KeyInfo", "KeyValue"};

        /// <summary>
        /// Paths for the VSTO inclusion entry: the CREATE form gets PublicKey and Url values, and
        /// the DELETE form is an empty marker.
        /// </summary>
        private static string CreateVstoInclusionInstruction = string.Format(@"CREATE\{0}", UserVstoInclusion);
        private static string DeleteVstoInclusionInstruction = string.Format(@"DELETE\{0}", UserVstoInclusion);

        private const string OutlookApplciationPath = @"Software\Microsoft\Office\Outlook\Addins\";
        /// <summary>
        /// The empty name addresses a key's unnamed default value in the registry API.
        /// </summary>
        private const string RegistryDefaultValueKey = "";
        private const string UserVstoInclusion = @"Software\Microsoft\VSTO\Security\Inclusion\5cd56eae-a758-4d13-a3dc-d5d753459152";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Virtual, so a derived class can supply the value that SetDisableCCEReminderWindow reads.
        /// </summary>
        public virtual bool DisableCCEReminderWindow { get; set; }

        public OutlookRegistration() { }


        /// <summary>
        /// Any failure, from the registry or from loading the manifest, is rethrown as
        /// InstallException carrying only the message text. The success log line is written only
        /// after registration completes.
        /// </summary>
        public void RegisterLocationOffice(string userSettingsLocationOffice, string firendlyName, string description,
                                            string manifest)
        {
            try
            {
                Register(userSettingsLocationOffice, firendlyName, description, manifest);
                logger.InfoFormat("Performing outlook registration for manifest file {0} for key {1}", manifest,
                                   userSettingsLocationOffice);
            }
            catch (Exception exception)
            {
                throw new InstallException("Internal error: Unable to create Outlook registry keys. Message=" +
                                            exception.Message);
            }
        }

        /// <summary>
        /// Removes any pending DELETE instructions first, so an earlier uninstall's removal marker
        /// does not sit beside the new CREATE one. It then writes CREATE and bumps Count so the
        /// change is marked.
        /// </summary>
        private void Register(string userSettingsLocation, string firendlyName, string description, string manifest)
        {
            // CreateSubKey opens the key if it exists and creates it if not, so repeated installs
            // reuse the same keys.
            using (RegistryKey baseKey = Registry.LocalMachine.CreateSubKey(userSettingsLocation))
            {
                using (RegistryKey key = baseKey.CreateSubKey(Constants.OutlookAddinVersionedName))
                {
                    try
                    {
                        // DeleteSubKeyTree throws ArgumentException when the subkey is missing,
                        // which is the normal case on a first install.
                        key.DeleteSubKeyTree("DELETE");
                    }
                    catch (ArgumentException)
                    {
                        // ignore
                    }

                    CreateOutlookCreateInstruction(key, firendlyName, description, manifest);
                    IncrementCounter(key);
                }
            }
        }

        /// <summary>
        /// Versions are handled in order 16, 15, 14, then 12; the first failure stops the remaining
        /// ones and is wrapped in InstallException.
        /// </summary>
        public void Unregister(bool unregisterOffice2007 = true)
        {
            try
            {
                Unregister(UserSettingsLocationOffice16);
                Unregister(UserSettingsLocationOffice15);
                Unregister(UserSettingsLocationOffice14);
                if (unregisterOffice2007)
                {
                    Unregister(UserSettingsLocationOffice12);
                }
            }
            catch (Exception exception)
            {
                throw new InstallException("Internal error: Unable to delete Outlook registry keys. Message=" +
                                            exception.Message);
            }
        }

        /// <summary>
        /// Works in the 64-bit registry view and removes both instruction subtrees without adding
        /// DELETE markers or touching Count. Errors are logged in full before being wrapped.
        /// </summary>
        public void UnregisterVsto2010_X64()
        {
            try
            {
                logger.Info("Unregistering Office16...");
                UnregisterX64(UserSettingsLocationOffice16);
                logger.Info("Unregistering Office15...");
                UnregisterX64(UserSettingsLocationOffice15);
                logger.Info("Unregistering Office14...");
                UnregisterX64(UserSettingsLocationOffice14);
            }
            catch (Exception exception)
            {
                logger.Info(exception.ToString());
                throw new InstallException("Internal error: Unable to delete Outlook registry keys. Message=" +
                                            exception.Message);
            }
        }

        /// <summary>
        /// Same as the x64 variant but in the default registry view; errors are logged in full,
        /// then wrapped.
        /// </summary>
        public void ClearVsto2010Entries_X86()
        {
            try
            {
                logger.Info("Clearing entries for Office16...");
                Clear(UserSettingsLocationOffice16);
                logger.Info("Clearing entries for Office15...");
                Clear(UserSettingsLocationOffice15);
                logger.Info("Clearing entries for Office14...");
                Clear(UserSettingsLocationOffice14);
            }
            catch (Exception exception)
            {
                logger.Info(exception.ToString());
                throw new InstallException("Internal error: Unable to delete Outlook registry keys. Message=" +
                                            exception.Message);
            }
        }

        /// <summary>
        /// Deletes both instruction subtrees and leaves Count unchanged.
        /// </summary>
        private void Clear(string userSettingsLocation)
        {
            using (RegistryKey baseKey = Registry.LocalMachine.CreateSubKey(userSettingsLocation))
            {
                using (RegistryKey key = baseKey.CreateSubKey(Constants.OutlookAddinVersionedName))
                {
                    RemoveSubKeyTree(key, "DELETE");
                    RemoveSubKeyTree(key, "CREATE");
                }
            }
        }

        /// <summary>
        /// A missing subtree raises ArgumentException, which is logged at Info and otherwise
        /// ignored.
        /// </summary>
        private void RemoveSubKeyTree(RegistryKey instructionKey, string subKeyTree)
        {
            try
            {
                instructionKey.DeleteSubKeyTree(subKeyTree);
            }
            catch (ArgumentException exception)
            {
                logger.Info(exception.ToString());
            }
        }

        /// <summary>
        /// Creates the version and add-in keys if they are absent, so removal instructions are
        /// written even for versions where nothing was registered.
        /// </summary>
        private void Unregister(string userSettingsLocation)
        {
            using (RegistryKey baseKey = Registry.LocalMachine.CreateSubKey(userSettingsLocation))
            {
                using (RegistryKey key = baseKey.CreateSubKey(Constants.OutlookAddinVersionedName))
                {
                    UnregisterUserSettings(key);
                }
            }
        }

        /// <summary>
        /// Always drops the CREATE subtree. Only when createDeleteInstructions is true does it add
        /// the two empty DELETE keys and bump Count; the x64 path passes false.
        /// </summary>
        private void UnregisterUserSettings(RegistryKey instructionKey, bool createDeleteInstructions = true)
        {
            try
            {
                instructionKey.DeleteSubKeyTree("CREATE");
            }
            catch (ArgumentException exception)
            {
                logger.Info(exception.ToString());
            }

            if (createDeleteInstructions)
            {
                // The returned keys are disposed at once; only the existence of these empty paths
                // matters.
                using (instructionKey.CreateSubKey(DeleteAddinInstruction))
                {
                }

                using (instructionKey.CreateSubKey(DeleteVstoInclusionInstruction))
                {
                }

                IncrementCounter(instructionKey);
            }
        }

        private void UnregisterX64(string userSettingsLocation)
        {
            // Explicitly opens the 64-bit view, which differs from Registry.LocalMachine when the
            // process runs as 32-bit on 64-bit Windows.
            using (
                RegistryKey baseKey =
                    RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(
                        userSettingsLocation))
            {
                using (RegistryKey key = baseKey.CreateSubKey(Constants.OutlookAddinVersionedName))
                {
                    try
                    {
                        key.DeleteSubKeyTree("DELETE");
                    }
                    catch (ArgumentException)
                    {
                        // ignore
                    }

                    // DELETE was already removed above and CREATE goes here, leaving this
                    // version's add-in key with no instructions.
                    UnregisterUserSettings(key, false);
                }
            }
        }

        /// <summary>
        /// Opens CREATE writable and deletes its default value if one is set. A missing CREATE key
        /// or a failed delete is only logged as a warning.
        /// </summary>
        private static void ClearDefaultValueForCreateKey(RegistryKey createKeyParent)
        {
            using (RegistryKey createKey = createKeyParent.OpenSubKey("CREATE", true))
            {
                if (createKey != null)
                {
                    if (createKey.GetValue(RegistryDefaultValueKey) != null)
                    {
                        logger.Warn(string.Format("READ {0}", createKey.GetValue(RegistryDefaultValueKey)));
                        try
                        {
                            createKey.DeleteValue(RegistryDefaultValueKey);
                            logger.Warn(
                                "default value in CREATE key of Current user is removed");
                        }

                        catch (Exception ex)
                        {
                            logger.Warn(string.Format("Default value of CREATE is not deleted. Exception: {0}", ex.ToString()));
                        }
                    }
                }
                else
                {
                    logger.Warn("CREATE key is null");
                }
            }
        }


        /// <summary>
        /// Same default-value cleanup applied to the root of HKEY_CURRENT_USER; a failed delete is
        /// logged and ignored.
        /// </summary>
        private static void ClearDefaultValueForCurrentUser()
        {
            using (RegistryKey userKey = Registry.CurrentUser)
            {
                if (userKey.GetValue(RegistryDefaultValueKey) != null)
                {
                    try
                    {

                        userKey.DeleteValue(RegistryDefaultValueKey);
                        logger.Warn(
                            "Default value of Current user is deleted");
                    }

                    catch (Exception ex)
                    {
                        logger.Warn(string.Format("Default value of Current user is not deleted. Exception: {0}", ex.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Visits every loaded hive under HKEY_USERS. Any failure opening or cleaning one hive is
        /// logged and the loop moves on to the next.
        /// </summary>
        private static void ClearDefaultValueForUsers()
        {
            using (RegistryKey usersKey = Registry.Users)
            {
                string[] keyNames = usersKey.GetSubKeyNames();
                foreach (var userKeyName in keyNames)
                {
                    try
                    {
                        // Opened writable because DeleteValue needs write access.
                        using (var userKey = usersKey.OpenSubKey(userKeyName, true))
                        {
                            if (userKey.GetValue(RegistryDefaultValueKey) != null)
                            {
                                try
                                {
                                    userKey.DeleteValue(RegistryDefaultValueKey);
                                    logger.Warn(
                                        string.Format("default value of key: {0} is deleted", userKeyName));
                                }

                                catch (Exception ex)
                                {
                                    logger.Warn(string.Format("default value of key: {0} wasn't deleted with ex: {1}", userKeyName, ex.ToString()));
                                }
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        logger.Warn(string.Format("Exception when try to open sub key {0}, {1}", userKeyName, ex.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the add-in values and the inclusion entry under CREATE, then runs the three
        /// default-value cleanups. A manifest that cannot be loaded throws before the inclusion
        /// values are written, while the add-in values have already been saved.
        /// </summary>
        private static void CreateOutlookCreateInstruction(RegistryKey key, string firendlyName, string description,
                                                            string manifest)
        {
            using (RegistryKey instructionKey = key.CreateSubKey(CreateAddinInstruction))
            {
                instructionKey.SetValue("FriendlyName", firendlyName);
                instructionKey.SetValue("Description", description);
                // Passing an int stores a DWORD.
                instructionKey.SetValue("LoadBehavior", 3);
                instructionKey.SetValue("Description", description);
                instructionKey.SetValue("Manifest", manifest);
            }

            using (RegistryKey instructionKey = key.CreateSubKey(CreateVstoInclusionInstruction))
            {
                // The stored Manifest value may carry a "|vstolocal" suffix; it is stripped to get
                // a loadable file path. For example "C:\App\Addin.vsto|vstolocal" becomes
                // "C:\App\Addin.vsto".
                string deploymentManifest = manifest.Replace("|vstolocal", string.Empty);
                var xValidator = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external resources such as DTDs
                // while loading.
                xValidator.XmlResolver = null;
                xValidator.Load(deploymentManifest);

                // Yields an empty string when the manifest lacks the Signature/KeyInfo/KeyValue
                // path, and that empty value is still written.
                string publickey = FindNode(xValidator.DocumentElement, ManifestTags);

                instructionKey.SetValue("PublicKey", publickey);
                instructionKey.SetValue("Url", new Uri(deploymentManifest).AbsoluteUri);
            }

            //Clear default value
            ClearDefaultValueForCreateKey(key);
            ClearDefaultValueForCurrentUser();
            ClearDefaultValueForUsers();
        }

        /// <summary>
        /// Recursive descent: at depth i it takes the first child whose Name equals keys[i] and
        /// continues into it. For
        /// &lt;root&gt;&lt;Signature&gt;&lt;KeyInfo&gt;&lt;KeyValue&gt;K&lt;/KeyValue&gt;...
        /// starting at root, it returns "K", the inner XML of the last match. A missing step, or
        /// running out of children, yields an empty string.
        /// </summary>
        private static string FindNode(XmlNode node, string[] keys, int i = 0)
        {
            string result = string.Empty;
            // Stops on a null key list, a depth past the end, or an empty key, returning an empty
            // string.
            if (keys == null || i >= keys.Length || String.IsNullOrEmpty(keys[i]))
            {
                return result;
            }
            // Only direct children are compared, so Signature must sit directly under the document
            // element.
            foreach (XmlNode cn in node)
            {
                if (cn.Name == keys[i])
                {
                    // At the last key, the matched node's inner XML is the result; deeper levels
                    // are not searched.
                    if (i == keys.Length - 1)
                    {
                        result = cn.InnerXml;
                        break;
                    }
                    result = FindNode(cn, keys, i + 1);
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// An absent Count becomes 1 and an existing value becomes value + 1, e.g. 5 becomes 6. At
        /// int.MaxValue it restarts at 1 instead of overflowing. A stored value that is not a DWORD
        /// fails the int cast.
        /// </summary>
        private static void IncrementCounter(RegistryKey instructionKey)
        {
            int counter = 1;
            var value = instructionKey.GetValue("Count");
            if (value != null)
            {
                var currentCount = (int)value;
                if (currentCount != int.MaxValue)
                {
                    counter = currentCount + 1;
                }
            }
            instructionKey.SetValue("Count", counter);
        }

        /// <summary>
        /// Applies only the reminder-window flag, so DisableCCEReminderWindow must be set before
        /// this is called.
        /// </summary>
        public void Commit()
        {
            SetDisableCCEReminderWindow();
        }

        /// <summary>
        /// Writes the flag through ApplicationData whether it is true or false, so an earlier true
        /// value is overwritten on reinstall.
        /// </summary>
        internal virtual void SetDisableCCEReminderWindow()
        {
            if (DisableCCEReminderWindow)
            {
                logger.Info("Setting the DisableCCEReminderWindow in registry");
                ApplicationData.DisableCCEReminderWindow = true;
                logger.Info("Sucessfully set DisableCCEReminderWindow to true in registry");
            }
            else
            {
                logger.Info("Setting the DisableCCEReminderWindow in registry");
                ApplicationData.DisableCCEReminderWindow = false;
                logger.Info("Sucessfully set DisableCCEReminderWindow to false in registry");
            }
        }
    }
}
