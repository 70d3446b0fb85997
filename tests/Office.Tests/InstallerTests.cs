/*
 * Runs the Office add-in installer's install, commit and uninstall steps against the real registry
 * and checks what each leaves behind. A fake Outlook 2010 install root and a manifest holding only
 * a signing key are set up first. Install must write CREATE instructions for the add-in and its
 * VSTO inclusion under the User Settings key of Office 14.0, 15.0 and 16.0, plus the smart tag
 * action and its COM class. Uninstall must swap them for DELETE instructions and remove the smart
 * tag entries, and the finally block removes every key the test may have made, whatever point it
 * reached.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;
using VALTETIA.OfficeAddinInstall;
using VALTETIA.OfficeSmartTag;
using Xunit;

namespace Office.Tests
{
    public class InstallerTests
    {
        private const string Outlook2010 = @"SOFTWARE\Microsoft\Office\14.0\Outlook\InstallRoot";

        private static string UserSettings(string version)
        {
            return @"Software\Microsoft\Office\" + version + @"\User Settings\" + Constants.OutlookAddinVersionedName;
        }

        private static RegistryKey Open(string path)
        {
            return Registry.LocalMachine.OpenSubKey(path);
        }

        [Fact]
        public void SetupWritesTheAddInAndSmartTagEntriesAndUninstallTakesThemOut()
        {
            // The install root is created so the installer finds an Outlook 2010 path.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Outlook2010))
            {
                key.SetValue("Path", @"C:\Program Files\Microsoft Office\Office14\");
            }

            string manifest = Path.Combine(Path.GetTempPath(), "VALTETIA.OutlookAddin.vsto");
            // Only the signature's KeyValue matters: it comes back as the inclusion's PublicKey.
            File.WriteAllText(manifest, "<assembly><Signature><KeyInfo><KeyValue>PUBLICKEY</KeyValue></KeyInfo></Signature></assembly>");
            var installer = new OfficeAddinInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["manifest2010"] = manifest + "|vstolocal";
            installer.Context.Parameters["disableCCEReminderWindow"] = "true";
            installer.Context.Parameters["acainstalllog"] = Path.GetTempPath();
            var state = new Hashtable();
            // A 64-bit process, where IntPtr.Size is 8, registers the X64 action class; its GUID
            // names both the smart tag action key and the COM class.
            Type action = IntPtr.Size == 8 ? typeof(SmartTagActionX64) : typeof(SmartTagAction);
            string smartTagAction = @"SOFTWARE\Microsoft\Office\Common\Smart Tag\Actions\" + action.GUID.ToString("B");
            try
            {
                installer.Install(state);
                installer.Commit(state);

                foreach (string version in new[] { "14.0", "15.0", "16.0" })
                {
                    using (RegistryKey addIn = Open(UserSettings(version) + @"\CREATE\Software\Microsoft\Office\Outlook\Addins\VALTETIA.OutlookAddin"))
                    using (RegistryKey inclusion = Open(UserSettings(version) + @"\CREATE\Software\Microsoft\VSTO\Security\Inclusion\5cd56eae-a758-4d13-a3dc-d5d753459152"))
                    using (RegistryKey instructions = Open(UserSettings(version)))
                    {
                        Assert.Equal(manifest + "|vstolocal", addIn.GetValue("Manifest"));
                        // LoadBehavior 3 loads the add-in at startup.
                        Assert.Equal(3, addIn.GetValue("LoadBehavior"));
                        Assert.Equal("PUBLICKEY", inclusion.GetValue("PublicKey"));
                        Assert.Equal(new Uri(manifest).AbsoluteUri, inclusion.GetValue("Url"));
                        // Count goes from 1 here to 2 after uninstall, as the DELETE instructions
                        // replace CREATE.
                        Assert.Equal(1, instructions.GetValue("Count"));
                    }
                }

                Assert.NotNull(Open(smartTagAction));
                using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + action.GUID.ToString("B") + @"\InprocServer32"))
                {
                    Assert.Equal(action.FullName, server.GetValue("Class"));
                }

                // The disableCCEReminderWindow parameter set above turns this application setting
                // on.
                Assert.True(ApplicationData.DisableCCEReminderWindow);

                installer.Uninstall(state);

                foreach (string version in new[] { "14.0", "15.0", "16.0" })
                {
                    using (RegistryKey instructions = Open(UserSettings(version)))
                    {
                        Assert.Null(instructions.OpenSubKey("CREATE"));
                        Assert.NotNull(instructions.OpenSubKey(@"DELETE\Software\Microsoft\Office\Outlook\Addins\VALTETIA.OutlookAddin"));
                        Assert.Equal(2, instructions.GetValue("Count"));
                    }
                }

                Assert.Null(Open(smartTagAction));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + action.GUID.ToString("B")));
            }
            finally
            {
                ApplicationData.DisableCCEReminderWindow = false;
                // Passing false lets each deletion skip keys the test never reached.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\14.0\Outlook", false);
                foreach (string version in new[] { "12.0", "14.0", "15.0", "16.0" })
                {
                    Registry.LocalMachine.DeleteSubKeyTree(UserSettings(version), false);
                }
            }
        }
    }
}
