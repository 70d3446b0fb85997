using System.Diagnostics;

namespace VALTETIA.Common
{
    public class ProcessUtils
    {
        /// <summary>
        /// Runs a command without a window, waits for it and returns its exit code.
        /// </summary>
        public int RunCommand(string cmd, string args)
        {
            var startInfo = new ProcessStartInfo(cmd, args)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
