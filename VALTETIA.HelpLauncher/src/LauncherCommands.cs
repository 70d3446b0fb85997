/*
 * Holds the switches CommandLineParser fills; Run inverts NoLocalisation into HelpForm's localised
 * flag.
 */
using VALTETIA.CommandLine;

namespace VALTETIA.HelpLauncher {
    public class LauncherCommands {
        [CommandLineSwitch("NoLocalisation", "To set that there should be no Localisation")]
        public bool NoLocalisation { get; set; }
    }
}
