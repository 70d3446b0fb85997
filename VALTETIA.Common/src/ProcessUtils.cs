using System.ComponentModel;
using System.Diagnostics;

namespace VALTETIA.Common
{
    public class ProcessUtils
    {
        /// <summary>
        /// Runs a command without a window, waits for it and returns its exit code; a command that
        /// cannot be started, such as a Windows tool on another system, gives -1.
        /// </summary>
        public int RunCommand(string cmd, string args)
        {
            var startInfo = new ProcessStartInfo(cmd, args)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Win32Exception)
            {
                return -1;
            }
        }
    }
}
