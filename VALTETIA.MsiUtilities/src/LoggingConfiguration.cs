using System.Configuration.Install;
using System.IO;
using VALTETIA.Logging;

namespace VALTETIA.MsiUtilities
{
    /// <summary>
    /// Sends a setup step's log to the setup log file, Logger.DefaultLogFile, in the log folder
    /// setup passes as "acainstalllog"; without one the log goes to the temporary folder.
    /// </summary>
    public class LoggingConfiguration
    {
        private const string LogFolderParameter = "acainstalllog";
        private const string SourceFolderParameter = "srcdir";

        protected LoggingConfiguration()
        {
        }

        public static void ConfigureLogging(string acainstallLog)
        {
            var folder = string.IsNullOrEmpty(acainstallLog) ? Path.GetTempPath() : acainstallLog;
            Logger.ConfigureBasicLogging(Path.Combine(folder, Logger.DefaultLogFile));
        }

        public static void ConfigureLogging(InstallContext context)
        {
            ConfigureLogging(context.Parameters[LogFolderParameter]);
        }

        /// <summary>
        /// As ConfigureLogging, but a log folder given relative to the setup's source folder,
        /// srcdir, is taken from there.
        /// </summary>
        public static void ConfigureLoggingFromSrcDir(string acainstallLog, string srcdir)
        {
            ConfigureLogging(string.IsNullOrEmpty(acainstallLog) ? acainstallLog : Path.Combine(srcdir ?? string.Empty, acainstallLog));
        }

        public static void ConfigureLoggingFromSrcDir(InstallContext context)
        {
            ConfigureLoggingFromSrcDir(context.Parameters[LogFolderParameter], context.Parameters[SourceFolderParameter]);
        }
    }

    /// <summary>
    /// The name the service's setup steps configure their logging by.
    /// </summary>
    public class InstallerUtilities : LoggingConfiguration
    {
    }
}
