/*
 * Checks the service program's registration two ways: by running its executable with command-line
 * switches, and by driving its installer class's install, commit and uninstall steps in-process.
 * Both read the COM local server entry under HKLM to see what was registered. The installer test
 * also checks the IM provider key and that the previous default IM provider comes back on
 * uninstall.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Galdevia.Collaboration.IM.Provider;
using Galdevia.Collaboration.Service;
using Microsoft.Win32;
using VALTETIA.Common;
using Xunit;

namespace Service.Tests
{
    public class InstallTests
    {
        private const string LocalServerKey = @"Software\Classes\CLSID\{c849d132-e849-43fe-aac0-7fd56ae4735b}\LocalServer32";
        private const string IMProviderKey = @"SOFTWARE\IM Providers\CollaborationService";

        /// <summary>
        /// The program COM starts for the Office integration class, or null when none is registered.
        /// </summary>
        private static string LocalServer()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LocalServerKey))
            {
                // A missing key reads as null; otherwise the key's default value is the registered
                // program path.
                return key == null ? null : (string)key.GetValue(string.Empty);
            }
        }

        /// <summary>
        /// Runs the service's program built beside the tests, under Mono when the tests run there.
        /// </summary>
        private static int Run(string exe, string arguments, out string errors)
        {
            bool onMono = Type.GetType("Mono.Runtime") != null;
            var startInfo = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(startInfo))
            {
                // Standard error is read to the end before waiting, so a full pipe cannot stall
                // the child while the test waits for it to exit.
                errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void TheSwitchesPickInstallUninstallOrTheApp()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(InstallTests).Assembly.Location), "Galdevia.Collaboration.Service.exe");
            string errors;

            Assert.Equal(0, Run(exe, "/Install", out errors));
            Assert.Equal(exe, LocalServer());
            // Both /Install and /uninstall are accepted, though their case differs.
            Assert.Equal(0, Run(exe, "/uninstall", out errors));
            Assert.Null(LocalServer());

            // Without a switch the single-instance manager runs to start the App, which stops here
            // where WPF would load; nothing is registered.
            Assert.NotEqual(0, Run(exe, string.Empty, out errors));
            // The run is identified by the method name it writes to standard error.
            Assert.Contains("WindowsFormsApplicationBase.Run", errors);
            Assert.Null(LocalServer());
        }

        [Fact]
        public void TheInstallerStepsWriteAndRemoveWhatTheyRegister()
        {
            var installer = new ServiceInstall { Context = new InstallContext() };
            installer.ContextParameters = new StringDictionary { { "EnableCustomIMProvider", "true" } };
            IDictionary state = new Hashtable();
            // A different default provider is set first so that uninstall can be seen to restore
            // it.
            IMProvider.SetDefaultIMProvider("OtherMessenger");
            try
            {
                installer.Install(state);
                installer.Commit(state);
                Assert.Equal(typeof(ServiceInstall).Assembly.Location, LocalServer());
                Assert.True(ApplicationData.EnableCustomIMProviders);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IMProviderKey))
                {
                    Assert.Equal("Galdevia.Collaboration.Service.exe", key.GetValue("ProcessName"));
                }

                // The running service makes itself the default IM provider; setup uninstalls later,
                // from a new installer.
                IMProvider.SetDefaultIMProvider("CollaborationService");
                // The fresh installer shares nothing with the first but the state dictionary, yet
                // the earlier default must come back.
                new ServiceInstall { Context = new InstallContext() }.Uninstall(state);
                Assert.Null(LocalServer());
                Assert.Null(Registry.LocalMachine.OpenSubKey(IMProviderKey));
                Assert.Equal("OtherMessenger", IMProvider.GetDefaultIMProvider());
            }
            finally
            {
                // The setting that install turned on is turned off whether or not the test passed.
                ApplicationData.EnableCustomIMProviders = false;
            }
        }
    }
}
