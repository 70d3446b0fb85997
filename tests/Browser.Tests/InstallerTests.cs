/*
 * Runs the Internet Explorer registration functions, the Chrome and Firefox installers and their
 * direct setup classes against the machine's registry and temporary folders. Each test then checks
 * what was written and that uninstalling removes it again. The installer tests hand one state
 * Hashtable to Install, Commit and Uninstall in that order, so whatever Install records is there
 * when uninstalling. Registry values are read under HKEY_LOCAL_MACHINE and class registrations
 * under HKEY_CLASSES_ROOT.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.IO.Compression;
using Galdevia.Collaboration.ApplicationConfiguration;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using VALTETIA.BrowserAddin;
using VALTETIA.ChromeAddin;
using VALTETIA.FirefoxAddin;
using Xunit;

namespace Browser.Tests
{
    /// <summary>
    /// The browser add-ins' installers, run as setup runs them: silently, on a folder holding
    /// the installed files.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Ends in a backslash so a braced GUID can be appended to it directly to form the helper's
        /// own key.
        /// </summary>
        private const string InternetExplorerHelpersKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\";
        /// <summary>
        /// Holds one value per toolbar, named by the toolbar's braced GUID.
        /// </summary>
        private const string InternetExplorerToolbarsKey = @"SOFTWARE\Microsoft\Internet Explorer\Toolbar";
        /// <summary>
        /// The default value of this key, read with an empty value name, is the path of the native
        /// host manifest.
        /// </summary>
        private const string ChromeHostKey = @"SOFTWARE\Google\Chrome\NativeMessagingHosts\com.galdevia.cce";
        private const string FirefoxExtensionsKey = @"SOFTWARE\Mozilla\Firefox\Extensions";
        /// <summary>
        /// Used both as the value name under the extensions key and as the name of the folder the
        /// extension is unpacked into.
        /// </summary>
        private const string FirefoxExtensionId = "valtetia.firefox.addin@galdevia.com";

        private static string NewFolder(string name)
        {
            // The "N" format gives 32 hex digits with no dashes, so each call gets a fresh folder
            // and tests do not see each other's files.
            string folder = Path.Combine(Path.GetTempPath(), "Browser.Tests", name, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// What setup hands an installer: the install folder, and a user interface level below
        /// full, so no running-program check stops it.
        /// </summary>
        private static InstallContext Setup(string target)
        {
            var context = new InstallContext();
            context.Parameters["targ"] = target;
            context.Parameters["ui"] = "2";
            return context;
        }

        private static object Value(string key, string name)
        {
            using (RegistryKey opened = Registry.LocalMachine.OpenSubKey(key))
            {
                // Gives null both when the key is missing and when the value is missing, so one
                // Assert.Null after uninstalling covers either case.
                return opened == null ? null : opened.GetValue(name);
            }
        }

        /// <summary>
        /// A Chrome install folder with the update manifest that ships with the add-in.
        /// </summary>
        private static string ChromeFolder()
        {
            string folder = NewFolder("chrome");
            // The manifest is copied from beside the test assembly, so the installer has a file to
            // rewrite and the Chrome test can check its codebase.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location), "accs_crx_update_manifest.xml"), Path.Combine(folder, "accs_crx_update_manifest.xml"));
            return folder;
        }

        /// <summary>
        /// Through the COM registration functions, which RegAsm calls as setup registers the
        /// assembly (the Mono runtime has no RegAsm of its own).
        /// </summary>
        [Fact]
        public void InternetExplorerRegistrationWritesTheHelperAndToolbarKeysAndRemovesThem()
        {
            // "B" gives the GUID in braces with dashes, the form used in the registry key names
            // below.
            string helper = typeof(AddinBho).GUID.ToString("B");
            string toolbar = typeof(AddinToolbar).GUID.ToString("B");

            // Called directly with the type, as RegAsm passes it when it registers the assembly.
            AddinBho.Register(typeof(AddinBho));
            AddinToolbar.Register(typeof(AddinToolbar));
            Assert.Equal(typeof(AddinBho).FullName, Registry.ClassesRoot.OpenSubKey(@"CLSID\" + helper + @"\InprocServer32").GetValue("Class"));
            Assert.NotNull(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + toolbar + @"\Implemented Categories\{59fb2056-d625-48d0-a944-1a85b5ab2640}"));
            // The registry returns a DWORD boxed as an int, so it compares equal to the literal 1.
            Assert.Equal(1, Value(InternetExplorerHelpersKey + helper, "NoExplorer"));
            Assert.NotNull(Value(InternetExplorerToolbarsKey, toolbar));

            AddinBho.Unregister(typeof(AddinBho));
            AddinToolbar.Unregister(typeof(AddinToolbar));
            // After unregistering, the whole CLSID key is gone, not only its subkeys.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + helper));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + toolbar));
            Assert.Null(Registry.LocalMachine.OpenSubKey(InternetExplorerHelpersKey + helper));
            Assert.Null(Value(InternetExplorerToolbarsKey, toolbar));
        }

        [Fact]
        public void ChromeSetupWritesTheNativeHostManifestAndItsRegistryValueAndRemovesThem()
        {
            string folder = ChromeFolder();
            // The target is given with a trailing directory separator, as setup passes it; the
            // expected paths below are built from the folder without one.
            var installer = new VALTETIA.ChromeAddin.AddinInstaller { Context = Setup(folder + Path.DirectorySeparatorChar) };
            var state = new Hashtable();

            installer.Install(state);
            installer.Commit(state);
            string manifest = Path.Combine(folder, "manifest.json");
            JObject host = JObject.Parse(File.ReadAllText(manifest));
            Assert.Equal("com.galdevia.cce", (string)host["name"]);
            Assert.Equal(Path.Combine(folder, "Galdevia.ChromeExtension.Host.exe"), (string)host["path"]);
            // The origin is compared exactly, trailing slash included.
            Assert.Equal("chrome-extension://ildhoddlaaaneelljhohbndmjbjbfgcl/", (string)host["allowed_origins"][0]);
            Assert.Equal(manifest, Value(ChromeHostKey, string.Empty));
            // The expected codebase is the file URI text of the package that matches the operating
            // system's bitness: accsx64.crx on a 64-bit system, accsx86.crx otherwise.
            Assert.Contains("codebase=\"" + new Uri(Path.Combine(folder, Environment.Is64BitOperatingSystem ? "accsx64.crx" : "accsx86.crx")), File.ReadAllText(Path.Combine(folder, "accs_crx_update_manifest.xml")));

            installer.Uninstall(state);
            Assert.False(File.Exists(manifest));
            Assert.Null(Value(ChromeHostKey, string.Empty));
        }

        [Fact]
        public void ChromeDirectUninstallRemovesTheManifestTheInstallWrote()
        {
            // The direct setup is given the add-in DLL's path inside the install folder, whereas
            // the Firefox direct setup below takes the folder itself.
            string target = Path.Combine(ChromeFolder(), "VALTETIA.ChromeAddin.dll");
            var setup = new InstallChromeAddin();

            setup.InstallAddin(target, null, null, "2", null);
            // The manifest path is taken from the registry, so the test does not assume where the
            // install put the file.
            string manifest = (string)Value(ChromeHostKey, string.Empty);
            Assert.True(File.Exists(manifest));

            setup.UnInstallAddin(target, null, null, "2", null);
            Assert.False(File.Exists(manifest));
            Assert.Null(Value(ChromeHostKey, string.Empty));
        }

        [Fact]
        public void FirefoxSetupUnpacksTheExtensionWithItsPortRegistersItAndRemovesIt()
        {
            string folder = NewFolder("firefox");
            Directory.CreateDirectory(Path.Combine(folder, "XPI"));
            // A minimal package holding an empty install.rdf and the config directory entry,
            // ending in a slash, into which the installer writes its preconfig file.
            using (ZipArchive xpi = ZipFile.Open(Path.Combine(folder, "XPI", "firefox.xpi"), ZipArchiveMode.Create))
            {
                xpi.CreateEntry("install.rdf");
                xpi.CreateEntry("chrome/content/config/");
            }

            var installer = new VALTETIA.FirefoxAddin.AddinInstaller { Context = Setup(folder) };
            var state = new Hashtable();

            installer.Install(state);
            installer.Commit(state);
            string extension = Path.Combine(folder, "XPI", FirefoxExtensionId);
            Assert.True(File.Exists(Path.Combine(extension, "install.rdf")));
            // The file must match this JSON exactly, with the configured port as a string; a port
            // of 8080 gives {"preconfig":{"serverport":"8080"}}.
            Assert.Equal(
                "{\"preconfig\":{\"serverport\":\"" + ApplicationConfigurationManager.Instance.Configuration.ServicePort + "\"}}",
                File.ReadAllText(Path.Combine(extension, "chrome", "content", "config", "preconfig.json")));
            // The registry value names the unpacked extension folder.
            Assert.Equal(extension, Value(FirefoxExtensionsKey, FirefoxExtensionId));

            installer.Uninstall(state);
            Assert.False(Directory.Exists(extension));
            Assert.Null(Value(FirefoxExtensionsKey, FirefoxExtensionId));
        }

        [Fact]
        public void FirefoxDirectInstallRegistersThePackageAndUninstallRemovesIt()
        {
            string folder = NewFolder("firefox");
            var setup = new InstallFirefoxAddin();

            setup.InstallAddin(folder, null, "2", null);
            // The direct install registers the path of the packaged xpi under XPI, not an unpacked
            // folder.
            Assert.Equal(Path.Combine(folder, "XPI", "galdevia_collaboration_services-fx-windows.xpi"), Value(FirefoxExtensionsKey, FirefoxExtensionId));

            setup.UnInstallAddin(folder, null, "2", null);
            Assert.Null(Value(FirefoxExtensionsKey, FirefoxExtensionId));
        }
    }
}
