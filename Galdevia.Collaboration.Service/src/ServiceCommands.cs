/*
 * Declares the switches that Program parses from the command line. Install and Uninstall are bound
 * through CommandLineSwitch attributes and stay false when absent.
 */
using VALTETIA.CommandLine;


namespace Galdevia.Collaboration.Service
{
	public class ServiceCommands
	{
		#region Service install

        #region Install
        /// <summary>
        /// Installs the application 

        /// </summary>
        [CommandLineSwitch("Install", "Installs the application")]
        public bool Install { get; set; }
        #endregion

        #region Uninstall
        /// <summary>
        /// Uninstalls the applciation 

        /// </summary>
        [CommandLineSwitch("Uninstall", "Uninstalls the applciation")]
        public bool Uninstall { get; set; }
        #endregion

		#endregion
	}
}
