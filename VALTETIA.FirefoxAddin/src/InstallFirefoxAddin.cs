/*
 * Registers and unregisters the browser add-in from settings passed as plain strings instead of an
 * installer context. InstallAddin checks that no listed process blocks the change, a check skipped
 * in silent mode. It then writes the extension value under the HKLM extensions key in both the
 * 32-bit and 64-bit registry views. UnInstallAddin repeats the check, deletes the extension-id
 * folder under the target's XPI folder while ignoring failures, and removes the value from both
 * views. Both throw InstallException when blocked, before anything is changed.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Text;
using Galdevia.Collaboration.ApplicationConfiguration;
using VALTETIA.Common;
using VALTETIA.UserControls;
using Microsoft.Win32;

namespace VALTETIA.FirefoxAddin
{
    public class InstallFirefoxAddin
    {
        private const String FirefoxXPIFileName = "galdevia_collaboration_services-fx-windows.xpi";
        private static readonly List<String> FirefoxProcesses = new List<string>(new[]
                                                                                     {
                                                                                         "firefox"
                                                                                     });
        private static readonly String FirefoxExtensionRegPath = "SOFTWARE\\Mozilla\\Firefox\\Extensions";
        private static readonly String FirefoxExtensionId = "valtetia.firefox.addin@galdevia.com";
        private static readonly String FirefoxConfigFile = "chrome\\content\\config\\preconfig.json";
    
        public InstallFirefoxAddin()
        {
        }

        /// <summary>
        /// Follows the same rule as the installer-context version but works on passed strings. It
        /// is true only for a uiLevel below 3 with silentShowOpenApps not true. Null strings
        /// convert to 0 and false and count as silent. An unparsable uiLevel gives false, and an
        /// unparsable flag after a valid level leaves the result true.
        /// </summary>
        private bool RunningInSilentMode(String uiLevel, String silentShowOpenApps)
        {
            var result = false;
            try
            {
                result = Convert.ToInt32(uiLevel) < 3;
                result = result && !Convert.ToBoolean(silentShowOpenApps);
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            return result;
        }

        /// <summary>
        /// Each view is cleared separately, mirroring the two writes in AddRegistry. Either key may
        /// be absent (null), and the value is deleted only where it exists, since DeleteValue
        /// throws on a missing name.
        /// </summary>
        private static void DeleteRegistry()
        {
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                                        .OpenSubKey(FirefoxExtensionRegPath, true))
            {
                var val = key == null ? null : key.GetValue(FirefoxExtensionId);
                if (val != null)
                {
                    key.DeleteValue(FirefoxExtensionId);
                }
            }
            // On 64-bit Windows the 64-bit view is a distinct key. On a 32-bit system both views
            // map to the same key, so this second pass finds nothing left to delete.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                        .OpenSubKey(FirefoxExtensionRegPath, true))
            {
                var val = key == null ? null : key.GetValue(FirefoxExtensionId);
                if (val != null)
                {
                    key.DeleteValue(FirefoxExtensionId);
                }
            }
        }

        private static void AddRegistry(String workingDirectory)
        {
            // Create/open the sub key for machine-wide curAssembly preferences.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                                        .CreateSubKey(FirefoxExtensionRegPath))
            {
                // This points at the .xpi path, for example
                // C:\App\XPI\galdevia_collaboration_services-fx-windows.xpi. It is written to both
                // views so a browser of either bitness finds it.
                key.SetValue(FirefoxExtensionId, Path.Combine(workingDirectory, FirefoxXPIFileName),
                             RegistryValueKind.String);
            }
            // Create/open the sub key for machine-wide curAssembly preferences.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                        .CreateSubKey(FirefoxExtensionRegPath))
            {
                key.SetValue(FirefoxExtensionId, Path.Combine(workingDirectory, FirefoxXPIFileName),
                             RegistryValueKind.String);
            }
        }

        private static void ExtractZip(String workingDirectory)
        {
            var zipFile = Path.Combine(workingDirectory, FirefoxXPIFileName);
            var destinationFolder = Path.Combine(workingDirectory, FirefoxExtensionId);
            using (var zip = ZipStorer.Open(zipFile, FileAccess.Read))
            {
                zip.Unzip(destinationFolder);
                zip.Close();
            }
        }

        private static void DeleteExtractedZip(String workingDirectory)
        {
            try
            {
                // A missing folder throws DirectoryNotFoundException, which is an IOException, so
                // uninstalling still works when nothing was extracted; access and path errors are
                // ignored the same way.
                Directory.Delete(Path.Combine(workingDirectory, FirefoxExtensionId), true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// This runs first in both entry points, so nothing is changed while listed processes are
        /// running; in silent mode it never throws.
        /// </summary>
        private void CheckFirefoxNotRunning(String uiLevel, String silentShowOpenApps)
        {
            if (!RunningInSilentMode(uiLevel, silentShowOpenApps) &&
                RunningProcessForm.ProcessesRunning(ApplicationData.ProcessesToClose))
            {
                throw new InstallException("Processes are still running." + Environment.NewLine +
                                           "The installation will be canceled.");
            }
        }

        private static void CreateConfigFile(String workingDirectory)
        {
            using (var file = File.Create(Path.Combine(workingDirectory, FirefoxExtensionId, FirefoxConfigFile)))
            {
                var configText = ConfigText();

                file.Write(configText, 0, configText.Length);
            }
        }

        private static byte[] ConfigText()
        {
            var text = "{\"preconfig\":{\"serverport\":\""
                       + ApplicationConfigurationManager.Instance.Configuration.ServicePort + "\"}}";

            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Unlike the installer class, nothing is unpacked here. The registry value names the .xpi
        /// file under the target's XPI folder, and whether that file exists is not checked.
        /// </summary>
        public void InstallAddin(String targetLocation, String acainstallLog, String uiLevel, String silentShowOpenApps)
        {
            CheckFirefoxNotRunning(uiLevel, silentShowOpenApps);
            var workingDirectory = Path.Combine(targetLocation, "XPI");
            AddRegistry(workingDirectory);
        }

        /// <summary>
        /// The order is the process check, then folder removal under the target's XPI folder, then
        /// registry cleanup in both views; a failed delete does not stop the registry step.
        /// </summary>
        public void UnInstallAddin(String targetLocation, String acainstallLog, String uiLevel, String silentShowOpenApps)
        {
            CheckFirefoxNotRunning(uiLevel, silentShowOpenApps);
            DeleteExtractedZip(Path.Combine(targetLocation, "XPI"));
            DeleteRegistry();
        }
    }
}
