using System;
using System.Configuration.Install;
using VALTETIA.Common;
using VALTETIA.UserControls;

namespace VALTETIA.MsiUtilities
{
    /// <summary>
    /// Stops setup while programs that hold the suite's add-ins run. In silent mode nobody could
    /// close them, so they are not checked.
    /// </summary>
    public static class RunningProcess
    {
        public static void CheckConflictingProcessNotRunning(InstallContext context)
        {
            if (!InstallMode.IsSilentMode(context))
            {
                CheckNotRunning();
            }
        }

        public static void CheckConflictingProcessNotRunning(string uiLevel, string silentShowOpenApps)
        {
            if (!InstallMode.IsSilentMode(uiLevel, silentShowOpenApps))
            {
                CheckNotRunning();
            }
        }

        private static void CheckNotRunning()
        {
            if (RunningProcessForm.ProcessesRunning(ApplicationData.ProcessesToClose))
            {
                throw new InstallException("Processes are still running." + Environment.NewLine + "The installation will be canceled.");
            }
        }
    }
}
