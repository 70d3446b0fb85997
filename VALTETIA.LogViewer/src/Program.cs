/*
 * Creates the user application data folder if it is missing, then opens it in Windows Explorer.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace VALTETIA.LogViewer {
    class Program {

        static void Main(string[] args) {
            var folder = VALTETIA.Common.SystemUtilities.UserApplicationDataDirectory;
            if (!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }

            // Any launch failure is swallowed, so the program ends quietly without showing an
            // error.
            try {
                Process.Start("explorer.exe", folder);
            } catch (Exception) {
            }
        }
    }
}
