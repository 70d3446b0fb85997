/*
 * Starts a program that sits beside the test assembly, optionally with its own PATH and data
 * folder, and makes fresh temporary folders for such runs.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Foundation.Tests
{
    /// <summary>
    /// Starts a program built beside the tests, under Mono when the tests run there.
    /// </summary>
    internal static class Programs
    {
        public static Process Start(string exeName, string arguments, string path = null, string dataHome = null)
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(Programs).Assembly.Location), exeName);
            var onMono = Type.GetType("Mono.Runtime") != null;
            // Under Mono the launcher is started instead, with the program's path quoted ahead of
            // the arguments so a folder with spaces stays one argument.
            var startInfo = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            if (path != null)
            {
                startInfo.EnvironmentVariables["PATH"] = path;
            }

            if (dataHome != null)
            {
                // Both data variables point at the same folder, so the program lands there
                // whichever of the two it reads.
                startInfo.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
                startInfo.EnvironmentVariables["LOCALAPPDATA"] = dataHome;
            }

            return Process.Start(startInfo);
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "foundation-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
