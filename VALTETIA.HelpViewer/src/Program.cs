/*
 * Starts the help launcher, passing it the folder that holds the running assembly.
 */
using System;
using System.IO;
using System.Reflection;

using VALTETIA.HelpLauncher;

namespace VALTETIA.HelpViewer
{
    internal class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Taken from the assembly's location, not the working directory, so it holds wherever
            // the program is started from.
            string currDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            Launcher.Run(currDir);
        }
    }
}
