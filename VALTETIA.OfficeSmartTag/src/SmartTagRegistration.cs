namespace VALTETIA.OfficeSmartTag
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using log4net;
    using Microsoft.Win32;

    /// <summary>
    /// The registration.
    /// </summary>
    public static class SmartTagRegistration
    {
        #region Constants

        /// <summary>
        /// The smart tag action key.
        /// </summary>
        private static readonly string SmartTagActionKey = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\Actions\{0}";

        /// <summary>
        /// The smart tag reconizer key.
        /// </summary>
        private static readonly string SmartTagReconizerKey = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\Recognizers\{0}";

        /// <summary>
        /// The root cls iid key.
        /// </summary>
        private static readonly string RootCLSIidKey = "CLSID";

        /// <summary>
        /// The root cls id back slash key.
        /// </summary>
        private static readonly string RootCLSIidBackSlashKey = "CLSID\\";

        /// <summary>
        /// The software cls id key.
        /// </summary>
        private static readonly string SoftwareCLSIdKey = @"Software\Classes\CLSID";

        /// <summary>
        /// The software cls id back slash key.
        /// </summary>
        private static readonly string SoftwareCLSIdBackSlashKey = @"Software\Classes\CLSID\";

        /// <summary>
        /// The implementd categories key.
        /// </summary>
        private static readonly string ImplementdCategoriesKey = "\\Implemented Categories";

        /// <summary>
        /// INPROC Server 32 Registry Key.
        /// </summary>
        private static readonly string InprocServerKey = "\\InprocServer32";

        /// <summary>
        /// The prog id key.
        /// </summary>
        private static readonly string ProgIdKey = "ProgId";

        /// <summary>
        /// The dot net implemented category guid.
        /// </summary>
        private static readonly string DotNetImplementedCategoryGuid = "\\{62C8FE65-4EBB-45e7-B440-6E39B2CDBF29}";

        /// <summary>
        /// The back slash.
        /// </summary>
        private static readonly string BackSlash = "\\";

        #endregion

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Public Methods and Operators

        /// <summary>
        /// Registers the smart tag action and recognizer for the current platform.
        /// </summary>
        public static void Register()
        {
            // Pointer size 8 means a 64-bit process, so the X64 classes with their own GUIDs are
            // registered; registration must run in a process of the same bitness as the office
            // programs it targets.
            if (IntPtr.Size == 8)
            {
                logger.Info("Installing SmartTag for x64.");
                Register(SmartTagActionKey, typeof(SmartTagActionX64));
                Register(SmartTagReconizerKey, typeof(SmartTagRecognizerX64));
            }
            else
            {
                logger.Info("Installing SmartTag for x86.");
                Register(SmartTagActionKey, typeof(SmartTagAction));
                Register(SmartTagReconizerKey, typeof(SmartTagRecognizer));
            }
        }

        /// <summary>
        /// The un register.
        /// </summary>
        public static void Unregister()
        {
            // Uses the same bitness test as Register, so uninstall must run with the same bitness
            // as install or the other pair of classes is looked up.
            if (IntPtr.Size == 8)
            {
                Unregister(SmartTagActionKey, typeof(SmartTagActionX64));
                Unregister(SmartTagReconizerKey, typeof(SmartTagRecognizerX64));
            }
            else
            {
                Unregister(SmartTagActionKey, typeof(SmartTagAction));
                Unregister(SmartTagReconizerKey, typeof(SmartTagRecognizer));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The register.
        /// </summary>
        /// <param name="keyFormat">
        /// The key format.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        private static void Register(string keyFormat, Type objectType)
        {
            // The "B" format gives the braced form, for example
            // {6DBCD34B-55B5-46A8-B976-F317EFF8117D}, which is how CLSID key names are written.
            string guidString = objectType.GUID.ToString("B");
            string progId = Marshal.GenerateProgIdForType(objectType);

            // The key format has one placeholder, so the result is the Actions or Recognizers key
            // named after the class GUID.
            string KeyPath = string.Format(keyFormat, guidString);
            logger.Info(string.Format("Register({0}, {1}, {2})", KeyPath, guidString, progId));
            // An empty key is enough: its presence under the Smart Tag list is what makes the
            // class known, so no values are written.
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(KeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // Class registration is written to both HKEY_CLASSES_ROOT and
            // HKEY_LOCAL_MACHINE\Software\Classes so the COM class can be found from either view.
            RegisterHKCR(guidString, progId, objectType);
            RegisterHKLM(guidString, progId, objectType);
        }

        /// <summary>
        /// The register hkcr.
        /// </summary>
        /// <param name="guid">
        /// The guid.
        /// </param>
        /// <param name="progId">
        /// The prog id.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        private static void RegisterHKCR(string guid, string progId, Type objectType)
        {
            Assembly Asm = Assembly.GetExecutingAssembly();

            // Create the root keys HKCR as HKEY_CLASSES_ROOT
            using (RegistryKey ProgIdRootKey = Registry.ClassesRoot.CreateSubKey(progId))
            {
                // The default value of the ProgId key is set to the ProgId itself.
                ProgIdRootKey.SetValue(null, progId);
            }

            ////HKEY_CLASSES_ROOT\<Managed Type Name>\CLSID
            using (RegistryKey rk = Registry.ClassesRoot.CreateSubKey(progId + BackSlash + RootCLSIidKey))
            {
                // Maps the ProgId back to the class GUID so the object can be created by name.
                rk.SetValue(null, guid);
            }

            ////HKEY_CLASSES_ROOT\CLSID\<GUID>
            using (RegistryKey rk = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid))
            {
                rk.SetValue(null, objectType.FullName);
            }

            ////HKEY_CLASSES_ROOT\CLSID\<GUID>\Implemented Category
            using (Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + ImplementdCategoriesKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // The .NET implemented category GUID marks the class as a managed component.
            using (Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + ImplementdCategoriesKey + DotNetImplementedCategoryGuid, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // Create the needed values on the GUID Key
            SetRegistryValues(guid, objectType, Asm);

            ////HKEY_CLASSES_ROOT\CLSID\<GUID>\ProgId
            using (RegistryKey rk = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + BackSlash + ProgIdKey))
            {
                // The ProgId under the CLSID key is regenerated from the type, giving the same
                // value as the progId parameter.
                rk.SetValue(null, Marshal.GenerateProgIdForType(objectType));
            }
        }

        /// <summary>
        /// The set registry values.
        /// </summary>
        /// <param name="guid">
        /// The guid.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        /// <param name="assem">
        /// The assem.
        /// </param>
        private static void SetRegistryValues(string guid, Type objectType, Assembly assem)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(RootCLSIidBackSlashKey + guid + InprocServerKey))
            {
                // mscoree.dll is the in-process server so the runtime loads the managed assembly;
                // Class, Assembly, RuntimeVersion and CodeBase tell it which type to create and
                // where the file lives.
                key.SetValue(null, "mscoree.dll");
                // "Both" lets the object be created in either apartment model of the host.
                key.SetValue("ThreadingModel", "Both");
                key.SetValue("Class", objectType.FullName);
                key.SetValue("Assembly", assem.FullName);
                key.SetValue("RuntimeVersion", assem.ImageRuntimeVersion);
                key.SetValue("CodeBase", assem.CodeBase);
            }

            using (
                RegistryKey key =
                    Registry.ClassesRoot.CreateSubKey(
                        RootCLSIidBackSlashKey + guid + InprocServerKey + BackSlash + assem.GetName().Version.ToString()))
            {
                key.SetValue("Class", objectType.FullName);
                key.SetValue("Assembly", assem.FullName);
                key.SetValue("RuntimeVersion", assem.ImageRuntimeVersion);
                key.SetValue("CodeBase", assem.CodeBase);
            }
        }

        /// <summary>
        /// The register hklm.
        /// </summary>
        /// <param name="guid">
        /// The guid.
        /// </param>
        /// <param name="progId">
        /// The prog id.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        private static void RegisterHKLM(string guid, string progId, Type objectType)
        {
            // Mirrors RegisterHKCR step for step under HKEY_LOCAL_MACHINE, so a change to one
            // should be made to the other.
            Assembly Asm = Assembly.GetExecutingAssembly();

            ////HKEY_LOCAL_MACHINE\Software\Classes\CLSID\<GUID>
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid))
            {
                rk.SetValue(null, objectType.FullName);
            }

            ////HKEY_LOCAL_MACHINE\Software\Classes\CLSID\<GUID>\Implemented Category
            using (Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + ImplementdCategoriesKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
            }

            // Unlike the HKCR version, this key is created without an explicit permission check
            // argument.
            using (Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + ImplementdCategoriesKey + DotNetImplementedCategoryGuid))
            {
            }

            // Create the needed values on the GUID Key
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + InprocServerKey))
            {
                key.SetValue(null, "mscoree.dll");
                key.SetValue("ThreadingModel", "Both");
                key.SetValue("Class", objectType.FullName);
                key.SetValue("Assembly", Asm.FullName);
                key.SetValue("RuntimeVersion", Asm.ImageRuntimeVersion);
                key.SetValue("CodeBase", Asm.CodeBase);
            }

            using (
                RegistryKey key =
                    Registry.LocalMachine.CreateSubKey(
                        SoftwareCLSIdBackSlashKey + guid + InprocServerKey + BackSlash + Asm.GetName().Version.ToString()))
            {
                key.SetValue("Class", objectType.FullName);
                key.SetValue("Assembly", Asm.FullName);
                key.SetValue("RuntimeVersion", Asm.ImageRuntimeVersion);
                key.SetValue("CodeBase", Asm.CodeBase);
            }

            ////HKEY_LOCAL_MACHINE\Software\Classes\CLSID\<GUID>\ProgId
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(SoftwareCLSIdBackSlashKey + guid + BackSlash + ProgIdKey))
            {
                rk.SetValue(null, Marshal.GenerateProgIdForType(objectType));
            }
        }

        /// <summary>
        /// The unregister.
        /// </summary>
        /// <param name="keyFormat">
        /// The key format.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        private static void Unregister(string keyFormat, Type objectType)
        {
            string guidString = objectType.GUID.ToString("B");
            string progId = Marshal.GenerateProgIdForType(objectType);

            // Delete the key instead of trying to delete and sub keys.
            // This is easier than trying to delete the subkeys.
            string KeyPath = string.Format(keyFormat, guidString);
            // The false argument means a missing key is not an error, so uninstall can run twice.
            Registry.LocalMachine.DeleteSubKey(KeyPath, false);

            // Each tree is deleted only after checking it exists, because DeleteSubKeyTree throws
            // on a missing key.
            using (RegistryKey rk = Registry.ClassesRoot)
            {
                if (rk != null && rk.OpenSubKey(progId, true) != null)
                {
                    rk.DeleteSubKeyTree(progId);
                }
            }

            using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(RootCLSIidKey, true))
            {
                if (rk != null && rk.OpenSubKey(guidString, true) != null)
                {
                    rk.DeleteSubKeyTree(guidString);
                }
            }

            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(SoftwareCLSIdKey, true))
            {
                if (rk != null && rk.OpenSubKey(guidString, true) != null)
                {
                    rk.DeleteSubKeyTree(guidString);
                }
            }

            // Tries to remove a key named by the GUID directly under each user hive; false makes a
            // missing key a no-op.
            foreach (string s in Registry.Users.GetSubKeyNames())
            {
                Registry.Users.DeleteSubKey(s + BackSlash + guidString, false);
            }
        }

        #endregion
    }
}
