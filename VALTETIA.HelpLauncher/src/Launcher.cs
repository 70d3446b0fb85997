/*
 * Opens the help pages in a HelpForm. Run drives the standalone case: it parses the command line,
 * then picks the folder that best matches the UI culture. It then runs the form in its own message
 * loop and shows any exception in a message box. ShowHelp serves callers that already have a
 * message loop. It keeps at most one modeless form open through a shared static field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using VALTETIA.CommandLine;
using VALTETIA.Common;
using VALTETIA.Languages;
using VALTETIA.UserControls;

namespace VALTETIA.HelpLauncher {
    public static class Launcher {
        /// <summary>
        /// Cleared by OnHelpFormClosed, so a closed form is never shown again and the next ShowHelp
        /// call creates a new one.
        /// </summary>
        private static HelpForm helpForm;

        private static void RunHelp(string path, bool localised) {
            Application.Run(new HelpForm(PathToUri(path), localised));
        }

        /// <summary>
        /// Unlike Run, helpDir is used as given, with no locale folder chosen.
        /// </summary>
        public static void ShowHelp(string helpDir, bool localised = true) {
            if (helpForm == null) {
                helpForm = new HelpForm(PathToUri(helpDir), localised);
                helpForm.FormClosed += OnHelpFormClosed;
            }

            helpForm.Show();
        }

        private static void OnHelpFormClosed(object sender, FormClosedEventArgs e) {
            helpForm = null;
        }

        private static Uri PathToUri(string path) {
            // A leading double backslash is kept for UNC paths, and other doubled backslashes are
            // collapsed. For example, \\srv\help\\de becomes \\srv\help\de\index.html. A relative
            // path makes the absolute Uri constructor throw.
            var combined = Path.Combine(path.Trim(), "index.html");
            var prefix = combined.StartsWith(@"\\") ? @"\\" : string.Empty;
            return new Uri(prefix + combined.Substring(prefix.Length).Replace(@"\\", @"\"), UriKind.Absolute);
        }

        /// <summary>
        /// With culture de-CH, this tries path\de-CH and then path\de, falling back to path itself.
        /// "default" is then appended, as in Help\de-CH\default.
        /// </summary>
        public static string BuildPathFromLocale(string path) {
            LangUtils.SetupLanguagePack();
            CultureInfo culture = LangUtils.CurrentUICulture;
            var cultureSpecificPath = Path.Combine(path, culture.Name);
            var languageNeutralPath = Path.Combine(path, culture.TwoLetterISOLanguageName);
            var tmpPath = path;

            if (Directory.Exists(cultureSpecificPath)) {
                tmpPath = cultureSpecificPath;
            } else if (Directory.Exists(languageNeutralPath)) {
                tmpPath = languageNeutralPath;
            }
            
            return Path.Combine(tmpPath, HelpConfiguration.Default);
        }

        public static void Run(string workingDir) {
            var path = Path.Combine(workingDir, HelpInstall.InstallFolder);
            try {
                var commands = new LauncherCommands();
                var parser = new CommandLineParser(Environment.CommandLine, commands);
                
                // If parsing returns false, nothing is shown.
                if (!parser.Parse()) {
                    return;
                }

                var helpPath = BuildPathFromLocale(path);
                // Both calls come before any form is created, as Windows Forms requires for
                // SetCompatibleTextRenderingDefault.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                RunHelp(helpPath, !commands.NoLocalisation);
            } catch (Exception e) {
                MessageBox.Show(e.ToString());
            }
        }
    }
}
