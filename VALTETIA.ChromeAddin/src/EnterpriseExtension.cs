/*
 * Registers a Chrome native messaging host for a given extension. It writes manifest.json into the
 * install directory and stores that file's path under an HKLM registry key, and it undoes both
 * steps on removal. Registry access goes through one lazily created, replaceable IRegistry shared
 * by all static members. Instances carry only an ExtensionID and compare by it without regard to
 * case.
 */
using Galdevia.Collaboration.SystemWrappers;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VALTETIA.ChromeAddin
{
    public class EnterpriseExtension : IEquatable<EnterpriseExtension>
    {
        internal static string nativeManifestRegistryKey = @"SOFTWARE\Google\Chrome\NativeMessagingHosts\com.galdevia.cce";
        private static readonly ILog logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static IRegistry registry;
        public string ExtensionID { get; set; }

        public bool Equals(EnterpriseExtension other)
        {
            if (other == null) return false;
            // The comparison ignores case, so "ABC" equals "abc". Two null IDs also compare equal,
            // because String.Compare treats two nulls as equal.
            if (String.Compare(other.ExtensionID, this.ExtensionID, StringComparison.InvariantCultureIgnoreCase) == 0)
                return true;
            else
                return false;
        }

        public override bool Equals(object obj)
        {
            if(obj == null) return false;
            EnterpriseExtension objectAsExtension = obj as EnterpriseExtension;
            if (objectAsExtension == null) return false;
            else return Equals(objectAsExtension);
        }

        public override int GetHashCode()
        {
            // The hash uses the same case-insensitive comparer as Equals, so equal IDs give equal
            // hashes. A null ID maps to 0, matching the null-equals-null case.
            if (this.ExtensionID == null) return 0;
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.ExtensionID);
        }

        internal static IRegistry Registry
        {
            get
            {

                // Created on first use. Assigning null through the setter makes the next get
                // create a fresh RegistryWrap.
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

        static private void AddValue(string keyName, string valueName, string value)
        {
            // The LocalMachine key is disposed after each single write or delete.
            using (IRegistryKey localMachine = Registry.LocalMachine)
            {
                Common.RegistryIO.WriteValue(valueName, localMachine, keyName, value);
            }
        }

        static private void RemoveValue(string valueName, string keyName)
        {
            using (IRegistryKey localMachine = Registry.LocalMachine)
            {
                Common.RegistryIO.DeleteValue(valueName, localMachine, keyName);
            }
        }

        static void AddNativeManifestInfo(string manifestPath)
        {
            // Passes an empty value name, which the Windows registry treats as the key's default
            // value.
            AddValue(nativeManifestRegistryKey, string.Empty, manifestPath);
        }

        static public void AddNativeManifest(string extensionId, string workingDirectory)
        {
            List<string> allowdOrigins = new List<string>();
            allowdOrigins.Add("chrome-extension://" + extensionId + "/");
            string executablePath = Path.Combine(workingDirectory, "Galdevia.ChromeExtension.Host.exe");
            string manifestPath = Path.Combine(workingDirectory, "manifest.json");

            var manifestFile = new
            {
                name = "com.galdevia.cce",
                description = "CCE",
                path = executablePath,
                type = "stdio",
                allowed_origins = allowdOrigins.ToArray()
            };
            string jsonStr = JsonConvert.SerializeObject(manifestFile);
            // Overwrites any existing manifest.json. With Encoding.UTF8 the writer emits a byte
            // order mark.
            using (StreamWriter file = new StreamWriter(manifestPath, false, Encoding.UTF8))
            {
                file.Write(jsonStr);
            }
            // The registry is updated only if the file write succeeded; an exception above skips
            // this step.
            AddNativeManifestInfo(manifestPath);
        }

        static private void RemoveNativeManifestInfo()
        {
            RemoveValue(string.Empty, nativeManifestRegistryKey);
        }

        static public void RemoveNativeManifest(string workingDirectory)
        {
            string manifestPath = Path.Combine(workingDirectory, "manifest.json");
            // A missing file is skipped, and the registry value is removed either way.
            if (File.Exists(manifestPath))
            {
                File.Delete(manifestPath);
            }
            RemoveNativeManifestInfo();
        }
    }
}
