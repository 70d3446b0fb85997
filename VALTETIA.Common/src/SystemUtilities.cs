using System;
using System.IO;

namespace VALTETIA.Common
{
    /// <summary>
    /// The per-user folders the suite keeps its settings and logs in.
    /// </summary>
    public class SystemUtilities
    {
        public const string OneXcDirServerXMLFileName = "sysdata.xml";
        public const string CCEDirServerXMLFileName = "sysdata.xml";

        /// <summary>
        /// The client's folder under <see cref="UserApplicationDataRoamingDirectory"/>.
        /// </summary>
        public static readonly string OneXcAppDataFolderName = Path.Combine("Contoso", "Contoso one-X Communicator");

        /// <summary>
        /// The suite's folder in the user's local application data, without a trailing separator;
        /// each program logs to a sub-folder of it.
        /// </summary>
        public static string UserApplicationDataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galdevia", "Collaboration"); }
        }

        /// <summary>
        /// The user's roaming application data folder.
        /// </summary>
        public static string UserApplicationDataRoamingDirectory
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
        }

        /// <summary>
        /// True on Windows Vista and later, where URL reservations and elevation apply.
        /// </summary>
        public bool VistaOrAbove()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
        }
    }
}
