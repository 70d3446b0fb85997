using System;
using System.Collections.Generic;
using System.IO;

namespace VALTETIA.Common
{
    /// <summary>
    /// Where the suite is installed and the machine-wide settings that setup writes and the
    /// components read, kept under HKLM\SOFTWARE\Galdevia\Collaboration (a 32-bit setup on 64-bit
    /// Windows lands under Wow6432Node, which is read as well).
    /// </summary>
    public static class ApplicationData
    {
        /// <summary>
        /// The parts that configure logging; the name is the logging sub-folder.
        /// </summary>
        public enum Application
        {
            BrowserAddIn,
            Office,
            CollaborationServices
        }

        /// <summary>
        /// Sub-keys under <see cref="Collaboration.UserRegistry"/>.
        /// </summary>
        public enum UserRegistryElement
        {
            GaldeviaCollaboration
        }

        public static class Collaboration
        {
            /// <summary>
            /// The per-user key, under HKEY_CURRENT_USER.
            /// </summary>
            public const string UserRegistry = @"Software\Galdevia\Collaboration";

            /// <summary>
            /// The machine key, under HKEY_LOCAL_MACHINE.
            /// </summary>
            public const string MachineRegistry = @"SOFTWARE\Galdevia\Collaboration";

            internal const string MachineRegistryWow64 = @"SOFTWARE\Wow6432Node\Galdevia\Collaboration";
        }

        /// <summary>
        /// Base name of the collaboration service's executable.
        /// </summary>
        public const string GaldeviaCollaborationServiceName = "Galdevia.Collaboration.Service";

        private static readonly byte[] directoryPasswordEntropy = { 0x47, 0x61, 0x6c, 0x64, 0x65, 0x76, 0x69, 0x61, 0x2e, 0x44, 0x69, 0x72 };

        /// <summary>
        /// The folder the suite's assemblies are installed in, with a trailing separator.
        /// </summary>
        public static string InstallDirectory
        {
            // CodeBase is where the assembly was installed, also when the host runs a shadow copy.
            get { return Path.GetDirectoryName(new Uri(typeof(ApplicationData).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar; }
        }

        public static string ApplicationVersion
        {
            get { return typeof(ApplicationData).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Programs that hold the suite's add-ins loaded, so setup asks to close them first.
        /// </summary>
        public static List<string> ProcessesToClose
        {
            get { return new List<string> { "iexplore", "outlook", "winword", "excel", "firefox", "chrome", GaldeviaCollaborationServiceName }; }
        }

        /// <summary>
        /// The interface culture set for the whole machine, or null.
        /// </summary>
        public static string UICultureHKLM
        {
            get { return ReadMachineValue("UICulture") as string; }
        }

        /// <summary>
        /// Entropy the directory password is protected with in the registry.
        /// </summary>
        public static byte[] DirectoryPasswordEntropy
        {
            get { return (byte[])directoryPasswordEntropy.Clone(); }
        }

        public static bool UseOnlyCustomRulesForMatching
        {
            get { return ReadFlag("UseOnlyCustomRulesForMatching"); }
        }

        public static bool ShowReminderWindowOnTop
        {
            get { return ReadFlag("ShowReminderWindowOnTop"); }
        }

        public static bool DisableCCEReminderWindow
        {
            get { return ReadFlag("DisableCCEReminderWindow"); }
            set { WriteFlag("DisableCCEReminderWindow", value); }
        }

        public static bool EnableCustomIMProviders
        {
            get { return ReadFlag("EnableCustomIMProviders"); }
            set { WriteFlag("EnableCustomIMProviders", value); }
        }

        public static bool IsCitrixEnvironmentEnabled
        {
            get { return ReadFlag("IsCitrixEnvironmentEnabled"); }
            set { WriteFlag("IsCitrixEnvironmentEnabled", value); }
        }

        public static bool UseLDAPConfigFromRegistry
        {
            get { return ReadFlag("UseLDAPConfigFromRegistry"); }
            set { WriteFlag("UseLDAPConfigFromRegistry", value); }
        }

        private static object ReadMachineValue(string name)
        {
            foreach (var keyName in new[] { Collaboration.MachineRegistry, Collaboration.MachineRegistryWow64 })
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName))
                {
                    var value = key == null ? null : key.GetValue(name);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A flag is stored as "True" or "False"; a missing or unreadable one is false.
        /// </summary>
        private static bool ReadFlag(string name)
        {
            bool flag;
            return bool.TryParse(Convert.ToString(ReadMachineValue(name)), out flag) && flag;
        }

        private static void WriteFlag(string name, bool value)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Collaboration.MachineRegistry))
            {
                key.SetValue(name, value.ToString());
            }
        }
    }
}
