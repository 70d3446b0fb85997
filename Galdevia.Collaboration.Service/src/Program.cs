/*
 * Entry point of the collaboration service executable. It makes sure the per-user application data
 * folder exists, configures logging, and logs the arguments, admin status and file version. It
 * then parses the process command line into ServiceCommands. An Install or Uninstall switch runs
 * the matching InstallUtils steps and exits without starting the app, and Install wins if both are
 * given. Otherwise, or when parsing fails, the SingleInstanceManager runs with the raw arguments.
 */
using System;
using System.Reflection;
using System.Security.Principal;
using VALTETIA.CommandLine;
using log4net;
using System.Diagnostics;
using System.IO;
using VALTETIA.Common;


namespace Galdevia.Collaboration.Service
{
    /// <summary>
    /// Main Entry Point
    /// </summary>
    public static class Program
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// WPF code such as the notification balloon requires the main thread to be a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool startApp = true;
            //make sure application data folder exists
            string appDataFolder = VALTETIA.Common.SystemUtilities.UserApplicationDataDirectory;
            if (!Directory.Exists(appDataFolder))
            {
                Directory.CreateDirectory(appDataFolder);
            }

            VALTETIA.Logging.Logger.ConfigureLogging(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), VALTETIA.Common.ApplicationData.Application.CollaborationServices.ToString());
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            bool userIsAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);
            logger.Info("Starting Collaboration Services: [args=" + String.Join(",", args) + ", launched_with_admin_privileges=" + userIsAdministrator + ", " + "Version= " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion + "]");

            ServiceCommands options = new ServiceCommands();
            // The parser reads the full Environment.CommandLine rather than args.
            CommandLineParser parser = new CommandLineParser(Environment.CommandLine, options);
            if (parser.Parse())
            {
                if (options.Install)
                {
                    startApp = false;
                    // The installer's steps: Install reserves the service's URL, then Commit
                    // registers. No installer parameters exist here, so both flags are false:
                    // Commit writes false for both and registers no IM provider.
                    InstallUtils installUtils = new InstallUtils();
                    installUtils.Install(new System.Collections.Hashtable());
                    installUtils.Commit();
                }
                else if (options.Uninstall)
                {
                    startApp = false;
                    // The parameterless Uninstall restores nothing. Its IM flag is false, so no IM
                    // provider is uninstalled.
                    new InstallUtils().Uninstall();
                }
            }
            if (startApp)
            {
                var singleInstanceManager = new SingleInstanceManager();
                singleInstanceManager.Run(args);
            }
        }
    }
}
