/*
 * Collects a snapshot of the local machine through WMI queries: operating system name, language,
 * version and service pack, processor details, memory totals and free amounts, and sound devices,
 * plus installed .NET versions and mail and browser presence from Utility helpers. Each info class
 * fills its read-only properties in an Initialize method that can be rerun to refresh them, and
 * all but the devices class also run it from their constructor. SystemData holds one instance of
 * each in static properties, built on first use, and UpdateInfo refreshes them all in place in a
 * fixed order. Failed reads are logged, and several classes store a sentinel such as -1 or a fixed
 * text instead.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using System.Management;
using Unity;
using CommonServiceLocator;
using dorlanix.ViewModel;

namespace dorlanix.Config
{
    /// <summary>
    /// Operating system details read from Win32_OperatingSystem; the properties stay null when the
    /// query is skipped or returns no row.
    /// </summary>
    public class OSInfo
    {
        public string Name { get; private set; }
        public string Language { get; private set; }
        public string Architecture { get; private set; }
        public string Version { get; private set; }
        public string ServicePack { get; private set; }
        
        public OSInfo()
        {
            Initialize();
        }

        public void Initialize()
        {
            // With the install configuration's CitrixMode flag set, no WMI query runs, so every
            // property keeps its previous value, which is null on the first call from the
            // constructor.
            if(AdminConfig.InstallConfig.CitrixMode == true)
            {
                return;
            }

            ObjectQuery query = new ObjectQuery("Select * from Win32_OperatingSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            // Each pass overwrites the properties, so if the query returned more than one row, the
            // last row's values would be kept.
            foreach (ManagementObject obj in searcher.Get())
            {
                Name = obj["Caption"].ToString();
                // OSLanguage is stored as the text of the raw WMI value and is not turned into a
                // language name.
                Language = obj["OSLanguage"].ToString();

                Version = obj["Version"].ToString();

                string servicePackMajor = obj["ServicePackMajorVersion"].ToString();
                string servicePackMinor = obj["ServicePackMinorVersion"].ToString();
                // Joins major and minor in dotted form; for example, major 3 and minor 0 give
                // "3.0".
                ServicePack = String.Format("{0}.{1}", servicePackMajor, servicePackMinor);

                // Only this read is guarded: when OSArchitecture can't be read, the exception is
                // logged and the fixed text below is stored, while the other properties keep what
                // was just read.
                try
                {
                    Architecture = obj["OSArchitecture"].ToString();
                }
                catch (Exception ex)
                {
                    Log.DorlaNixLogger.LoggerInstance.LogException(ex);
                    Architecture = "Unable to determine";
                }
            }

            searcher.Dispose();
        }
    }

    /// <summary>
    /// Processor details from Win32_Processor; when there are several processor rows, the last one
    /// read is kept.
    /// </summary>
    public class CPUInfo
    {
        public string Name { get; private set; }
        public int CurrentClockSpeed { get; private set; }
        public int MaxClockSpeed { get; private set; }
        public string Architecture { get; private set; }
        public string Manufacturer { get; private set; }
        public int Cores { get; private set; }

        public CPUInfo()
        {
            Initialize();
        }

        public void Initialize()
        {
            // The outer try catches any failure, such as a missing value or a failed parse, and
            // only logs it, so properties set before the failure keep their new values and the
            // rest keep their old ones.
            try
            {
                ObjectQuery query = new ObjectQuery("Select * from Win32_Processor");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject obj in searcher.Get())
                {
                    Name = obj["Name"].ToString();
                    Manufacturer = obj["Manufacturer"].ToString();
                    CurrentClockSpeed = int.Parse(obj["CurrentClockSpeed"].ToString());
                    MaxClockSpeed = int.Parse(obj["MaxClockSpeed"].ToString());
                    // The value is unboxed straight to UInt16; if WMI holds it as another type,
                    // the cast throws and the outer catch logs it.
                    Architecture = GetProcessorArchitecture((UInt16)obj["Architecture"]);
                    try
                    {
                        Cores = int.Parse(obj["NumberOfCores"].ToString());
                    }
                    catch (Exception ex)
                    {
                        Log.DorlaNixLogger.LoggerInstance.LogException(ex);
                        // -1 marks a core count that couldn't be read, so callers can tell it
                        // apart from a real count.
                        Cores = -1;
                    }
                }
                searcher.Dispose();
            }
            catch (Exception ex)
            {
                Log.DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Maps a processor architecture code to display text; for example, 9 gives "x64", and any
        /// code not listed, such as 5, gives "Unknown".
        /// </summary>
        public static string GetProcessorArchitecture(UInt16 code)
        {
            String arch = "Unknown";
            switch (code)
            {
                case 0:
                    arch = "x86";
                    break;
                case 1:
                    arch = "MIPS";
                    break;
                case 2:
                    arch = "Alpha";
                    break;
                case 3:
                    arch = "PowerPC";
                    break;
                case 6:
                    arch = "Intel Itanium Processor Family(IPF)";
                    break;
                case 9:
                    arch = "x64";
                    break;
                default:
                    arch = "Unknown";
                    break;
            }
            return arch;
        }
    }

    /// <summary>
    /// Memory sizes from Win32_OperatingSystem, stored as the numbers WMI returns with no unit
    /// conversion.
    /// </summary>
    public class SystemMemoryInfo
    {
        public double TotalPhysicalMemory { get; private set; }
        public double TotalVirtualMemory { get; private set; }
        public double AvailablePhysicalMemory { get; private set; }
        public double AvailableVirtualMemory { get; private set; }

        public SystemMemoryInfo()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Each refresh first resets every value to -1, so a failed query leaves -1 rather than
            // the previous reading.
            TotalPhysicalMemory = -1;
            TotalVirtualMemory = -1;
            AvailablePhysicalMemory = -1;
            AvailableVirtualMemory = -1;

            try
            {
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject obj in searcher.Get())
                {
                    TotalPhysicalMemory = double.Parse(obj["TotalVisibleMemorySize"].ToString());
                    TotalVirtualMemory = double.Parse(obj["TotalVirtualMemorySize"].ToString());
                    // Free amounts are a point-in-time reading and change only when Initialize
                    // runs again.
                    AvailablePhysicalMemory = double.Parse(obj["FreePhysicalMemory"].ToString());
                    AvailableVirtualMemory = double.Parse(obj["FreeVirtualMemory"].ToString());
                }
                searcher.Dispose();
            }
            catch (Exception ex)
            {
                Log.DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Sound devices from Win32_SoundDevice, each wrapped as an audio MediaDevice.
    /// </summary>
    public class SystemDevicesInfo
    {
        public List<MediaDevice> SoundDevices { get; private set; }

        /// <summary>
        /// The constructor does no query, so SoundDevices stays null until Initialize is called,
        /// which SystemData.UpdateInfo does.
        /// </summary>
        public SystemDevicesInfo()
        {
        }

        public void Initialize()
        {
            // A new list replaces the old one on every refresh, so a caller that kept the previous
            // list still sees the old devices.
            SoundDevices = new List<MediaDevice>();
            DetectSoundDevices();
        }

        private void DetectSoundDevices()
        {
            SoundDevices.Clear();
            try
            {
                ObjectQuery query = new ObjectQuery("Select * from Win32_SoundDevice");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                // If a row lacks a product name or manufacturer, the exception ends the loop;
                // devices added before it stay in the list, and the error is logged.
                foreach (ManagementObject obj in searcher.Get())
                {
                    String name = obj["ProductName"].ToString();
                    MediaDevice md = new MediaDevice(MediaDeviceType.Audio, name, "",
                                     AudioDeviceType.TYPE.NONE);
                    md.Manufacturer = obj["Manufacturer"].ToString();
                    SoundDevices.Add(md);
                }
            }
            catch (Exception ex)
            {
                Log.DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Checks the installed .NET versions and whether Outlook, Internet Explorer and Firefox are
    /// present, with their versions, through Utility helpers.
    /// </summary>
    public class EnvironmentInfo
    {
        public const string OUTLOOK_EXE_NAME = "OUTLOOK.EXE";
        public const string IE_EXE_NAME = "IEXPLORE.EXE";

        public List<string> DotNetVersions { get; private set; }
        public bool OutlookInstalled { get; private set; }
        public bool IEInstalled { get; private set; }
        public bool FirefoxInstalled { get; private set; }
        public string OutlookVersion { get; private set; }
        public string IEVersion { get; private set; }
        public string FirefoxVersion { get; private set; }

        public EnvironmentInfo()
        {
            // The list is created once here and later only cleared and refilled, so references to
            // DotNetVersions stay valid across refreshes.
            DotNetVersions = new List<string>();
            Initialize();
        }

        public void Initialize()
        {
            DotNetVersions.Clear();
            foreach (string version in Utility.GetCurrentDotNetVersions())
            {
                DotNetVersions.Add(version);
            }

            // Flags and versions are reset before detection, so a program removed since the last
            // refresh reads as not installed with an empty version.
            OutlookInstalled = false;
            OutlookVersion = String.Empty;

            IEInstalled = false;
            IEVersion = String.Empty; 

            FirefoxInstalled = false;
            FirefoxVersion = String.Empty;

            string outlookPath = String.Empty;
            // The helper reports presence and passes back the executable path through the ref
            // argument, and the Outlook version is then read from that path.
            OutlookInstalled = Utility.IsMSApplicationInstalled(EnvironmentInfo.OUTLOOK_EXE_NAME, ref outlookPath);
            if (OutlookInstalled)
            {
                OutlookVersion = Utility.GetOutlookVersionFromPath(outlookPath);
            }

            string IEPath = String.Empty;
            IEInstalled = Utility.IsMSApplicationInstalled(EnvironmentInfo.IE_EXE_NAME, ref IEPath);
            if (IEInstalled)
            {
                // The IE version comes from a separate helper that takes no path.
                IEVersion = Utility.GetIEVersion();
            }

            FirefoxVersion = Utility.GetFirefoxVersion();
            // Firefox has no separate presence check: it counts as installed exactly when a
            // non-empty version was found.
            FirefoxInstalled = !String.IsNullOrEmpty(FirefoxVersion);
        }
    }

    /// <summary>
    /// Shared holder for one instance of each info class.
    /// </summary>
    static class SystemData
    {
        public static OSInfo OSInfo { get; private set; }
        public static CPUInfo CPUInfo { get; private set; }
        public static SystemMemoryInfo SystemMemoryInfo { get; private set; }
        public static SystemDevicesInfo SystemDevicesInfo { get; private set; }
        public static EnvironmentInfo EnvironmentInfo { get; private set; }

        /// <summary>
        /// Runs once, on first access to any SystemData member; OS, CPU, memory and environment
        /// data are queried here through their constructors, but the device list is not filled
        /// until UpdateInfo runs.
        /// </summary>
        static SystemData()
        {
            OSInfo = new OSInfo();
            CPUInfo = new CPUInfo();
            SystemMemoryInfo = new SystemMemoryInfo();
            SystemDevicesInfo = new SystemDevicesInfo();
            EnvironmentInfo = new EnvironmentInfo();
        }

        /// <summary>
        /// Reruns each Initialize on the existing instances, so references taken earlier see the
        /// new values; on a first call right after the static constructor, the OS, CPU, memory and
        /// environment queries run twice.
        /// </summary>
        public static void UpdateInfo()
        {
            OSInfo.Initialize();
            CPUInfo.Initialize();
            SystemMemoryInfo.Initialize();
            SystemDevicesInfo.Initialize();
            EnvironmentInfo.Initialize();
        }
    }
} 
