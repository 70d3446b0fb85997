/*
 * Decides whether Outlook 2007, 2010, 2013 or 2016 is present by opening an InstallRoot key under
 * HKEY_LOCAL_MACHINE for that Office version number and requiring a non-empty Path value;
 * IsOutlookInstalled is true when any of the four checks is.
 */
namespace VALTETIA.MsiUtilities
{
    /// <summary>
    /// Which Outlook versions are installed, from the install root each one registers, for 64-bit
    /// and 32-bit Office alike.
    /// </summary>
    public static class OutlookInstallation
    {
        /// <summary>
        /// For example, node Wow6432Node\ and version 15.0 give
        /// SOFTWARE\Wow6432Node\Microsoft\Office\15.0\Outlook\InstallRoot.
        /// </summary>
        private const string InstallRootFormat = @"SOFTWARE\{0}Microsoft\Office\{1}\Outlook\InstallRoot";

        public static bool IsOutlook2007Installed()
        {
            return IsInstalled("12.0");
        }

        public static bool IsOutlook2010Installed()
        {
            return IsInstalled("14.0");
        }

        public static bool IsOutlook2013Installed()
        {
            return IsInstalled("15.0");
        }

        public static bool IsOutlook2016Installed()
        {
            return IsInstalled("16.0");
        }

        public static bool IsOutlookInstalled()
        {
            return IsOutlook2007Installed() || IsOutlook2010Installed() || IsOutlook2013Installed() || IsOutlook2016Installed();
        }

        private static bool IsInstalled(string version)
        {
            // The plain key is tried before the Wow6432Node\ branch, and a hit in either returns
            // true.
            foreach (var node in new[] { string.Empty, @"Wow6432Node\" })
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format(InstallRootFormat, node, version)))
                {
                    // A key whose Path is missing, empty or not a string does not count.
                    if (key != null && !string.IsNullOrEmpty(key.GetValue("Path") as string))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
