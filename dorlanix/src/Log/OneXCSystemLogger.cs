/*
 * Sets up a shared logger that writes a separate system log next to the main log, and offers
 * static helpers that gather product and machine details into tab-indented text blocks and write
 * them at notice level. The static LoggerInstance comes from the constructor, which configures the
 * underlying log file (append mode, no rolling, 1024 KB size limit, debug level, GENERAL category)
 * and then calls Initialize. LogSystemData joins the sections returned by the Get...Info helpers.
 * Each helper catches its own exceptions, reports them through DorlaNixLogger rather than this
 * logger, and returns an empty string, so one failing section does not stop the others.
 */
using System;
using System.IO;
using System.Windows;
using MelvaTo;
using dorlanix.Config;

namespace dorlanix.Log
{
    /// <summary>
    /// represents a logger for OneXC system
    /// </summary>
    public class OneXCSystemLogger : MelvaTo.Logger<etOneXCSystemLogCat>
    {

        /// <summary>
        /// Created when the class is first used. The constructor reads Application.Current and
        /// Application.ResourceAssembly, so first use needs a running WPF application with a
        /// resource assembly set.
        /// </summary>
        public static readonly OneXCSystemLogger LoggerInstance = new OneXCSystemLogger(etOneXCSystemLogCat.GENERAL);

        public OneXCSystemLogger(etOneXCSystemLogCat eDefaultLogCategory) : base(eDefaultLogCategory)
        {
            // The title joins the program name resource, a fixed label and the resource assembly
            // version. FindResource throws if String_ProgramName is not found in the application's
            // resources.
            LogFileInstance.ComponentTitle = Application.Current.FindResource("String_ProgramName") + " System Log " + Application.ResourceAssembly.GetName().Version;
            LogFileInstance.IsHeaderLogged = true;
            // A later assignment in this constructor replaces this value, so thread ids end up not
            // logged.
            LogFileInstance.IsThreadIdLogged = true;
            // New entries are appended to an existing file instead of replacing it, so earlier
            // runs stay in the same log.
            LogFileInstance.WriteStyle = MelvaTo.etLogWriteStyle.AppendToFile;

            // log Roll Disable
            LogFileInstance.UseLogRolling = false;
            // Set back up data for log roll
            LogFileInstance.LogRollMaximumFiles = 0;
            LogFileInstance.BackupPath = Utility.GetLogBackupPath();

            // Set few config
            LogFileInstance.IsThreadIdLogged = false;
            LogFileInstance.IsCallingMethodNameLogged = false;

            // Set File Size Limit
            LogFileInstance.FileSizeLimit = 1024; // 1MB (note: its in KBs)

            // Debug is the lowest level, so entries of every level pass this threshold.
            LogFileInstance.LogLevel = LEVEL.DEBUG;
            // For LoggerInstance, GENERAL is also the default category passed to the base
            // constructor, so default entries fall within the selected set.
            SelectedLogCategories.Add(etOneXCSystemLogCat.GENERAL);
            // The file name prefix is the assembly name with "system" appended, e.g. "dorlanix"
            // gives "dorlanixsystem". This keeps it apart from the main log in the same folder.
            LogFileInstance.FilePrefix = Application.ResourceAssembly.GetName().Name + "system";
            LogFileInstance.FilePath = Utility.GetLogPath();
            // Called only after every setting above has been assigned.
            Initialize();
        }

        public static string ComponentSystem = DiagnosticsLogManager.ComponentNames.Dorlanix;

        /// <summary>
        /// Builds one multi-line notice that lists the version, signal protocol, paths and Citrix
        /// mode, with each value in square brackets after a tab-aligned label. There is no
        /// try/catch here, so an exception from any lookup, such as reading CitrixMode.Value,
        /// reaches the caller and nothing is logged.
        /// </summary>
        public static void LogProductData()
        {
            string data = "";
            // The heading is followed by two line breaks, which leaves a blank line before the
            // first field.
            data += string.Format("Product Data...{0}{1}", Environment.NewLine, Environment.NewLine);
            data += string.Format("\t Product Version\t[{0}]{1}", MachineData.ProductVersion, Environment.NewLine);
            data += string.Format("\t Signal Protocol\t[{0}]{1}", UserConfigManager.AppData.SignalProtocol, Environment.NewLine);
            data += string.Format("\t Install Path\t\t[{0}]{1}", Utility.GetInstallationPath(), Environment.NewLine);
            data += string.Format("\t Data Path\t\t[{0}]{1}", Utility.GetDataPath(), Environment.NewLine);
            data += string.Format("\t Log Path\t\t[{0}]{1}", Utility.GetLogPath(), Environment.NewLine);
            data += string.Format("\t Log Backup Path\t[{0}]{1}", Utility.GetLogBackupPath(), Environment.NewLine);
            data += string.Format("\t Citrix Mode\t\t[{0}]{1}", dorlanix.Config.AdminConfig.InstallConfig.CitrixMode.Value, Environment.NewLine);
            LoggerInstance.LogNotice(data);
        }

        /// <summary>
        /// Sections are appended in a fixed order: computer name, CPU, memory, OS, sound devices,
        /// environment. Each helper result gets one extra line break, so a section that failed adds
        /// only that empty line.
        /// </summary>
        public static void LogSystemData()
        {
            var data = new System.Text.StringBuilder();
            var lineBr = Environment.NewLine;
            data.Append("System Data ... " + lineBr + lineBr);
            data.Append(string.Format("\t Computer Name : \t[{0}]{1}", Environment.MachineName, lineBr));
            data.Append(GetCPUInfo() + lineBr);
            data.Append(GetSystemMemoryInfo() + lineBr);
            data.Append(GetOSInfo() + lineBr);
            data.Append(GetSoundDevicesInfo() + lineBr);
            data.Append(GetEnvironmentInfo() + lineBr);
            LoggerInstance.LogNotice(data.ToString());
        }

        /// <summary>
        /// Reads SystemData.CPUInfo and writes the name, manufacturer, architecture, both clock
        /// speeds (labelled Mhz) and the core count on double-tab lines. Any exception, including a
        /// null info object, gives an empty string.
        /// </summary>
        public static string GetCPUInfo()
        {
            string retVal = string.Empty;
            try
            {
                var data = new System.Text.StringBuilder();
                var lineBr = Environment.NewLine;
                var info = SystemData.CPUInfo;
                // Unlike the other sections, this one begins with a line break, which separates it
                // from the computer name line written just before it.
                data.Append(lineBr + "\t CPU Information :  " + lineBr);
                data.Append("\t\t Name : " + info.Name + lineBr);
                data.Append("\t\t Manufacturer : " + info.Manufacturer + lineBr);
                data.Append("\t\t Architecture : " + info.Architecture + lineBr);
                data.Append("\t\t Max Clock : " + info.MaxClockSpeed + "Mhz" + lineBr);
                data.Append("\t\t Current Clock : " + info.CurrentClockSpeed + "Mhz" + lineBr);
                data.Append("\t\t Number of Cores : " + info.Cores + lineBr);
                retVal = data.ToString();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reports total and available amounts for physical and virtual memory, each labelled KB. A
        /// failure while reading or formatting gives an empty string.
        /// </summary>
        public static string GetSystemMemoryInfo()
        {
            string retVal = string.Empty;
            try
            {
                var data = new System.Text.StringBuilder();
                var lineBr = Environment.NewLine;
                var info = SystemData.SystemMemoryInfo;
                data.Append("\t Memory Information :  " + lineBr);
                data.Append("\t\t Physical Memory : " + lineBr);
                data.Append("\t\t\t Total : " + info.TotalPhysicalMemory + " KB" + lineBr);
                data.Append("\t\t\t Available : " + info.AvailablePhysicalMemory + " KB" + lineBr);
                data.Append("\t\t Virtual Memory : " + lineBr);
                data.Append("\t\t\t Total : " + info.TotalVirtualMemory + " KB" + lineBr);
                data.Append("\t\t\t Available : " + info.AvailableVirtualMemory + " KB" + lineBr);
                retVal = data.ToString();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reads SystemData.OSInfo and lists the name, language, version, architecture and service
        /// pack. Any exception, including a null info object, gives an empty string.
        /// </summary>
        public static string GetOSInfo()
        {
            string retVal = string.Empty;
            try
            {
                var data = new System.Text.StringBuilder();
                var lineBr = Environment.NewLine;
                var info = SystemData.OSInfo;
                data.Append("\t Operating System :" + lineBr);
                data.Append("\t\t Name : " + info.Name + lineBr);
                data.Append("\t\t Language : " + info.Language + lineBr);
                data.Append("\t\t Version : " + info.Version + lineBr);
                data.Append("\t\t Architecture : " + info.Architecture + lineBr);
                data.Append("\t\t Service Pack : " + info.ServicePack + lineBr);
                retVal = data.ToString();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Writes a dashed separator, then the name and manufacturer, for each non-null sound
        /// device. A null device list or null entries are skipped, so with no devices the result is
        /// a single line break.
        /// </summary>
        private static string GetSoundDevicesInfo()
        {
            string retVal = string.Empty;
            try
            {
                var data = new System.Text.StringBuilder();
                var lineBr = Environment.NewLine;
                if (SystemData.SystemDevicesInfo != null
                    && SystemData.SystemDevicesInfo.SoundDevices != null)
                    foreach (var j in SystemData.SystemDevicesInfo.SoundDevices)
                    {
                        if (j != null)
                        {
                            data.Append(lineBr + "\t\t---------------------------------------------------------------------------------------------------" + lineBr);
                            data.Append("\t\tName : " + j.Name + lineBr);
                            data.Append("\t\tManufacturer : " + j.Manufacturer + lineBr);
                        }
                    }
                data.Append(lineBr);
                retVal = data.ToString();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retVal;
        }

        /// <summary>
        /// The Environment and .NET headings are always written. If EnvironmentInfo or its
        /// DotNetVersions is null, the version list and the Outlook and browser lines are all
        /// skipped.
        /// </summary>
        private static string GetEnvironmentInfo()
        {
            string retVal = string.Empty;
            try
            {
                var data = new System.Text.StringBuilder();
                var lineBr = Environment.NewLine;
                data.Append("\t Environment : " + lineBr);
                data.Append(lineBr + "\t\t .NET Versions : " + lineBr);
                var info = SystemData.EnvironmentInfo;
                if (info != null)
                    if (info.DotNetVersions != null)
                    {
                        foreach (string i in SystemData.EnvironmentInfo.DotNetVersions)
                        {
                            data.Append("\t\t\t" + i + lineBr);
                        }
                        data.Append(lineBr);
                        data.Append("\t\t Outlook Installed : " + info.OutlookInstalled + lineBr);
                        // The version line appears only when the matching Installed flag is true.
                        // The same applies to Internet Explorer and Firefox below.
                        if (info.OutlookInstalled)
                            data.Append("\t\t Outlook Version : " + info.OutlookVersion + lineBr + lineBr);

                        data.Append("\t\t Internet Explorer Installed : " + info.IEInstalled + lineBr);
                        if (info.IEInstalled)
                            data.Append("\t\t Internet Explorer Version : " + info.IEVersion + lineBr + lineBr);

                        data.Append("\t\t Firefox Installed : " + info.FirefoxInstalled + lineBr);
                        if (info.FirefoxInstalled)
                            data.Append("\t\t Firefox Version : " + info.FirefoxVersion + lineBr);
                    }
                data.Append(lineBr);
                retVal = data.ToString();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            return retVal;
        }
    }
}
