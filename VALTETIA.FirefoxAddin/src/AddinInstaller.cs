/*
 * Places the browser add-in when setup commits and removes it on uninstall. Install and Uninstall
 * call CheckFirefoxNotRunning, which cancels with InstallException unless silent mode is on or no
 * listed process is running. Commit works in the "targ" parameter's XPI folder. It unpacks
 * firefox.xpi into a folder named after the extension id, writes a config file inside that folder,
 * and registers the folder under the 32-bit HKLM extensions key. Uninstall deletes the folder and
 * the registry value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Text;
using Galdevia.Collaboration.ApplicationConfiguration;
using VALTETIA.Common;
using VALTETIA.UserControls;
using Microsoft.Win32;
namespace VALTETIA.FirefoxAddin
{
    [RunInstaller(true)]
    public class AddinInstaller : Installer
    {
        private const String FirefoxXPIFileName = "firefox.xpi";
        private IContainer components;
        private static readonly List<String> FirefoxProcesses = new List<string>(new[]
                                                                                     {
                                                                                         "firefox"
                                                                                     });
        private static readonly String FirefoxExtensionRegPath = "SOFTWARE\\Mozilla\\Firefox\\Extensions";
        private static readonly String FirefoxExtensionId = "valtetia.firefox.addin@galdevia.com";
        /// <summary>
        /// This path is resolved inside the folder that ExtractZip fills, so its directory must
        /// come from the unpacked archive.
        /// </summary>
        private static readonly String FirefoxConfigFile = "chrome\\content\\config\\preconfig.json";
    

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ReSharper disable UnusedMember.Local
        private void InitializeComponent()
        // ReSharper restore UnusedMember.Local
        {
            components = new Container();
        }

        /// <summary>
        /// The base step runs before the process check, so a thrown InstallException fails the
        /// install and it is rolled back.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            CheckFirefoxNotRunning();
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);

            var workingDirectory = Path.Combine(Context.Parameters["targ"], "XPI");

            // Order matters: CreateConfigFile writes into the unpacked folder and AddRegistry
            // points at it, so both depend on extraction having succeeded.
            ExtractZip(workingDirectory);

            CreateConfigFile(workingDirectory);

            AddRegistry(workingDirectory);
        }

        public override void Uninstall(IDictionary savedState)
        {
            CheckFirefoxNotRunning();
            // Files are removed before the registry value, and a failed delete is ignored, so the
            // value is still cleared.
            DeleteExtractedZip(Path.Combine(Context.Parameters["targ"], "XPI"));
            DeleteRegistry();

            base.Uninstall(savedState);
        }

        /// <summary>
        /// Returns true only when "ui" parses to a number below 3 and silent_show_open_apps is not
        /// true. Missing parameters come back null and convert to 0 and false, so they count as
        /// silent. A "ui" of "abc" throws and leaves the result false. If "ui" is "2" but the flag
        /// is "yes", the throw skips the second assignment and the result stays true.
        /// </summary>
        private bool RunningInSilentMode()
        {
            var result = false;
            try
            {
                result = Convert.ToInt32(Context.Parameters["ui"]) < 3;
                result = result && !Convert.ToBoolean(Context.Parameters["silent_show_open_apps"]);
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            return result;
        }

        private static void DeleteRegistry()
        {
            // Only the 32-bit view is touched. A missing key yields null, and the value is deleted
            // only when present because DeleteValue throws for an absent name.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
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
                // The value names the extracted folder, not the .xpi file: C:\App\XPI with the
                // extension id as its last segment.
                key.SetValue(FirefoxExtensionId, Path.Combine(workingDirectory, FirefoxExtensionId),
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
                // The folder is deleted recursively. A missing folder raises
                // DirectoryNotFoundException, which is an IOException, so it is ignored just like
                // access and path errors.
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

        private void CheckFirefoxNotRunning()
        {
            if (!RunningInSilentMode() &&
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
            // Example: a ServicePort of 8080 produces {"preconfig":{"serverport":"8080"}}, with
            // the port quoted as a string; it is written as ASCII bytes with no BOM.
            var text = "{\"preconfig\":{\"serverport\":\""
                       + ApplicationConfigurationManager.Instance.Configuration.ServicePort + "\"}}";

            return Encoding.ASCII.GetBytes(text);
        }
    }
}
