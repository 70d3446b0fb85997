/*
 * Covers the help system: choosing the help folder for the UI culture, unpacking and removing help
 * zips at setup, and parsing the help viewer's command line. HelpPageTests belongs to the UI
 * culture collection because it changes the current UI culture. HelpInstallTests builds real zip
 * archives in fresh folders and drives DocumentationInstall through an InstallContext whose ui
 * parameter decides whether a bad zip stops setup.
 */
using System.Collections;
using System.Configuration.Install;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Documentation;
using VALTETIA.CommandLine;
using VALTETIA.HelpLauncher;
using VALTETIA.Languages;
using Xunit;

namespace Foundation.Tests
{
    [Collection("UI culture")]
    public class HelpPageTests : CultureTest
    {
        [Fact]
        public void HelpPageFallsBackFromCultureToLanguageToNeutral()
        {
            var help = Path.Combine(Programs.NewFolder(), "Help");
            Directory.CreateDirectory(help);
            // For de-AT the path is traced three times: with no subfolders it is help/default,
            // with only "de" it is help/de/default, and with "de-AT" it is help/de-AT/default.
            LangUtils.CurrentUICulture = new CultureInfo("de-AT");

            Assert.Equal(Path.Combine(help, "default"), Launcher.BuildPathFromLocale(help));

            Directory.CreateDirectory(Path.Combine(help, "de"));
            Assert.Equal(Path.Combine(help, "de", "default"), Launcher.BuildPathFromLocale(help));

            Directory.CreateDirectory(Path.Combine(help, "de-AT"));
            Assert.Equal(Path.Combine(help, "de-AT", "default"), Launcher.BuildPathFromLocale(help));
        }
    }

    public class HelpInstallTests
    {
        private static void WriteHelpZip(string zipFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zipFile));
            // The stylesheet entry sits in a subfolder, so unpacking must recreate nested paths.
            using (var zip = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
            {
                using (var page = new StreamWriter(zip.CreateEntry("index.html").Open()))
                {
                    page.Write("<html><link rel=\"stylesheet\" href=\"styles/help.css\"></html>");
                }

                using (var style = new StreamWriter(zip.CreateEntry("styles/help.css").Open()))
                {
                    style.Write("body { }");
                }
            }
        }

        private static DocumentationInstall Installer(string target, string uiLevel)
        {
            return new DocumentationInstall
            {
                Context = new InstallContext(null, new[] { "targ=" + target, "acainstalllog=" + target, "ui=" + uiLevel })
            };
        }

        [Fact]
        public void HelpZipsAreUnpackedIntoTheirFoldersAndRemovedAgain()
        {
            var target = Programs.NewFolder();
            var help = Path.Combine(target, HelpInstall.InstallFolder);
            WriteHelpZip(Path.Combine(help, "default.zip"));
            WriteHelpZip(Path.Combine(help, "de", "default.zip"));

            // Each default.zip is unpacked into a sibling default folder, at the top level and
            // under "de".
            Installer(target, "5").Install(new Hashtable());

            Assert.True(File.Exists(Path.Combine(help, "default", "index.html")));
            Assert.True(File.Exists(Path.Combine(help, "default", "styles", "help.css")));
            Assert.True(File.Exists(Path.Combine(help, "de", "default", "styles", "help.css")));

            // Uninstall removes the unpacked folders but leaves the zips, which the next step
            // relies on.
            Installer(target, "5").Uninstall(new Hashtable());

            Assert.False(Directory.Exists(Path.Combine(help, "default")));
            Assert.False(Directory.Exists(Path.Combine(help, "de", "default")));
            Assert.True(File.Exists(Path.Combine(help, "de", "default.zip")));

            // Unpacks the help again from the zips that uninstall left in place.
            new InstallDocumentation().InstallDocuments(target, target, null);

            Assert.True(File.Exists(Path.Combine(help, "de", "default", "index.html")));
        }

        [Fact]
        public void BrokenHelpZipStopsSetupUnlessSilent()
        {
            var target = Programs.NewFolder();
            Directory.CreateDirectory(Path.Combine(target, HelpInstall.InstallFolder));
            File.WriteAllText(Path.Combine(target, HelpInstall.InstallFolder, "default.zip"), "not a zip");

            // An unreadable zip makes Install throw at ui level 5.
            Assert.Throws<InstallException>(() => Installer(target, "5").Install(new Hashtable()));
            // At ui level 2 the same install returns without throwing.
            Installer(target, "2").Install(new Hashtable());
        }

        [Fact]
        public void MissingHelpFolderIsNothingToUnpack()
        {
            var target = Programs.NewFolder();

            // Without a Help folder, install and uninstall create nothing, as the empty target
            // shows.
            HelpInstall.Install(target);
            HelpInstall.Uninstall(target);

            Assert.Empty(Directory.GetFileSystemEntries(target));
        }
    }

    public class HelpCommandLineTests
    {
        [Fact]
        public void SwitchesAreParsedAfterTheProgramPath()
        {
            var commands = new LauncherCommands();

            // The quoted path with spaces counts as a single argument, and the switch after it
            // sets NoLocalisation.
            Assert.True(new CommandLineParser("\"C:\\Program Files\\Help Viewer.exe\" /nolocalisation", commands).Parse());
            Assert.True(commands.NoLocalisation);

            commands = new LauncherCommands();
            // A program path alone parses, with nothing set.
            Assert.True(new CommandLineParser("/opt/help/VALTETIA.HelpViewer.exe", commands).Parse());
            Assert.False(commands.NoLocalisation);
        }

        [Fact]
        public void UnknownSwitchFailsTheParseAndSetsNothing()
        {
            var commands = new LauncherCommands();

            // A dash-prefixed switch together with an unknown /Verbose fails the parse and leaves
            // NoLocalisation unset.
            Assert.False(new CommandLineParser("viewer.exe -NoLocalisation /Verbose", commands).Parse());
            Assert.False(commands.NoLocalisation);
            // A bare extra argument also fails.
            Assert.False(new CommandLineParser("viewer.exe extra", commands).Parse());
        }

        [Fact]
        public void HelpViewerEndsWithoutAWindowOnABadCommandLine()
        {
            using (var viewer = Programs.Start("VALTETIA.HelpViewer.exe", "/NoSuchSwitch"))
            {
                // An unknown switch must end the viewer within 30 s.
                Assert.True(viewer.WaitForExit(30000));
            }
        }
    }
}
