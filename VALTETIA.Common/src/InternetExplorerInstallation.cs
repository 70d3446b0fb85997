using System;

namespace VALTETIA.Common
{
    public static class InternetExplorerInstallation
    {
        private const string InternetExplorerKey = @"SOFTWARE\Microsoft\Internet Explorer";

        /// <summary>
        /// The installed Internet Explorer's major version, or 0 when none is installed. From
        /// version 10 on the real version is in svcVersion; Version then reads 9.x.
        /// </summary>
        public static int GetIEMajorVersion()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(InternetExplorerKey))
            {
                if (key == null)
                {
                    return 0;
                }

                var version = key.GetValue("svcVersion") as string ?? key.GetValue("Version") as string;
                Version parsed;
                return Version.TryParse(version, out parsed) ? parsed.Major : 0;
            }
        }
    }
}
