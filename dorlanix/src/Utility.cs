/*
 * A static grab-bag of desktop helpers. It resolves and caches the install, data and log folders
 * from machine configuration. It registers per-user sound scheme entries in HKCU and mirrors the
 * chosen sound files into user configuration, inspects and kills processes by querying WMI for
 * their owner, and keeps windows on the virtual screen through user32 calls. It also signals an
 * already running instance through a window handle stored in the registry, and normalizes phone,
 * IM and presence strings. Most methods log any exception through DorlaNixLogger and return a
 * neutral value (false, empty string, null or an empty list) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Galdevia.UCA.SparkManager;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls; 
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Threading;
using System.Management;
using dorlanix.Log;
using System.Windows.Interop;

using dorlanix.Info;
using dorlanix.Info.Contacts;
using Ionic.Zip;
using System.Web;
using System.Text;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Contact = dorlanix.Info.Contacts.Contact;
using Button = System.Windows.Controls.Button;

namespace dorlanix
{

   /// <summary>
   /// Holds only static members. The cached path fields are the only state that is written once and
   /// then reused; every other method reads or writes external state such as the registry, WMI, the
   /// window system or configuration on each call.
   /// </summary>
   class Utility
   {
      /// <summary>
      /// RegisterWindowMessage returns the same message id to every process that registers the same
      /// string, so a second launch can post this id to the first instance's window and both sides
      /// agree on its meaning. Evaluated once, during static initialization of the class.
      /// </summary>
      public static readonly int AppInstanceMessage = RegisterWindowMessage("dorlanix.AppInstance");
      /// <summary>
      /// HKCU key whose values map a tag to a window handle. The methods here open it with write
      /// access but none of them creates it, so writing, notifying and removing handles all quietly
      /// do nothing when the key is absent.
      /// </summary>
      private const string regWindHandleKey = "Software\\Galdevia\\Galdevia one-X Communicator";
      /// <summary>
      /// Machine-wide settings path; it is only handed out through GetReghKLMPath and is not read
      /// anywhere in this class.
      /// </summary>
      private const string reghklmpath = @"SOFTWARE\Galdevia\Galdevia one-X Communicator\Settings";
      private const string msAppPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";
      private const string firefoxRegPath = @"SOFTWARE\Mozilla\Mozilla Firefox";
      private const string ieRegPath = @"Software\Microsoft\Internet Explorer";

      /// <summary>
      /// Lazily filled path caches: the empty string means "not computed yet". Once filled, each
      /// value lasts for the life of the process, so later changes to configuration are not picked
      /// up.
      /// </summary>
      private static string installationPath = "";
      private static string dataPath = "";
      private static string logPath = "";
      private static string logBackupPath = "";
      private static string headsetLogPath = "";

      /// <summary>
      /// Value name written under the Run key by EnableAutoStart and checked by IsAutoStartEnabled;
      /// both fields are public and mutable, so changing them redirects all three autostart
      /// methods.
      /// </summary>
      public static string autoStartRegValue = "one-X Communicator";
      public static string dorlanixProcName = "dorlanix.exe";

      /// <summary>
      /// Per-user Run key; entries here make Windows start the listed program at logon.
      /// </summary>
      public static string autoStartRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

      /// <summary>
      /// Relative to the installation path, which GetInstallationPath ends with a backslash, so
      /// plain concatenation yields a full file path. Several events deliberately share the same
      /// wave file.
      /// </summary>
      private const string defaultIMSoundFile = @"waveFiles\incoming_im.wav";
      private const string defaultInternalCallAlertSoundFile = @"waveFiles\ringinside.wav";
      private const string defaultExternalCallAlertSoundFile = @"waveFiles\ringoutside.wav";
      private const string defaultBCASoundFile = @"waveFiles\ringinside.wav";
      private const string defaultTeamButtonSoundFile = @"waveFiles\ringinside.wav";
      private const string defaultCallPickupSoundFile = @"waveFiles\ringinside.wav";

      /// <summary>
      /// Only CurrentUser has an effect in DeleteRegKey; passing any other group makes that call do
      /// nothing.
      /// </summary>
      public enum RegistryGroup
      {
         CurrentUser,
         LocalMachine,
         ClassRoot,
         Users,
         CurrentConfig
      }

      public static string GetReghKLMPath()
      {
         return reghklmpath;
      }

      #region mouse events

      /// <summary>
      /// Fills the struct with the cursor position in screen coordinates; the bool result tells
      /// whether the call succeeded.
      /// </summary>
      [DllImport("user32.dll")]
      public static extern bool GetCursorPos(ref POINT point);

      /// <summary>
      /// Sequential layout keeps x before y as two 32-bit ints, matching the native POINT that
      /// GetCursorPos writes through the ref.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      public struct POINT
      {
         public int x;
         public int y;
      }

      #endregion

      #region user32 dll

      /// <summary>
      /// Queues the message and returns immediately without waiting for the target window to
      /// process it.
      /// </summary>
      [DllImport("user32.dll")]
      public static extern bool PostMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

      [DllImport("user32.dll")]
      public static extern Int32 RegisterWindowMessage(string msg);

      /// <summary>
      /// The FLASHWINFO argument must have cbSize set to the struct size before the call, as the
      /// flashing helpers below do.
      /// </summary>
      [DllImport("user32.dll")]
      public static extern Int32 FlashWindowEx(ref FLASHWINFO pfwi);

      #endregion

      #region native dll
      /// <summary>
      /// Native helper that receives the launch pad window handle; see CopySelectedTextToClipboard.
      /// </summary>
      [DllImport("nativeutility.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
      public static extern void CopyString(IntPtr mainWndHandle);

      [DllImport("nativeutility.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
      public static extern void ClearClipboard();
      #endregion

      // sound events scheme names for onexc
      public static string GetDefaultSoundFileName(string sound)
      {
         // Maps one of six sound event names to its default wave file; any other name yields an
         // empty string, which InstallSoundEvents treats as "not one of ours" and skips.
         switch (sound)
         {
            case "OneXC_IMAlert":
               return defaultIMSoundFile;

            case "OneXC_InternalCallAlert":
               return defaultInternalCallAlertSoundFile;

            case "OneXC_ExternalCallAlert":
               return defaultExternalCallAlertSoundFile;

            case "OneXC_BridgedAlert":
               return defaultBCASoundFile;

            case "OneXC_TeamAlert":
               return defaultTeamButtonSoundFile;

            case "OneXC_CallPickupAlert":
               return defaultCallPickupSoundFile;

            default:
               return string.Empty;
         }
      }

      public static string GetAliasForRingtone(string sound)
      {
         // Display labels shown for the same six event names as GetDefaultSoundFileName. Both
         // switches must stay in step, because InstallSoundEvents needs a non-empty result from
         // each.
         switch (sound)
         {
            case "OneXC_IMAlert":
               return "Incoming IM Alert";

            case "OneXC_InternalCallAlert":
               return "Internal Call Alert";

            case "OneXC_ExternalCallAlert":
               return "External Call Alert";

            case "OneXC_BridgedAlert":
               return "Bridged Call Alert";

            case "OneXC_TeamAlert":
               return "Team Button Call Alert";

            case "OneXC_CallPickupAlert":
               return "Call Pickup Alert";

            default:
               return string.Empty;
         }
      }

      private static bool IsInternalCallAlertRegKey(string sound)
      {
         // Exact, case-sensitive comparison; only this event has its label rewritten when the
         // stored label differs.
         return sound.Equals("OneXC_InternalCallAlert");
      }

      public static string GetUserApplicationDataPath()
      {
         // Per-user roaming application data folder, returned without a trailing backslash;
         // callers run it through FormatPath before appending.
         return
            Environment.GetFolderPath(
               Environment.SpecialFolder.ApplicationData);
      }

      public static string GetSearchDirectory()
      {
         string retVal = "";
         // When all five sources are enabled the single token "all" replaces the list.
         if (Configuration.Instance.MicrosoftOutlookContacts && Configuration.Instance.PPMContacts &&
            Configuration.Instance.CESContacts && Configuration.Instance.LotusNotesContacts &&
            Configuration.Instance.GaldeviaSearchDirectory)
         {
            return "all";
         }

         // Each enabled source adds its token followed by a comma, so the result keeps a trailing
         // comma, for example "PPM,CES,". With nothing enabled it is an empty string.
         if (Configuration.Instance.MicrosoftOutlookContacts)
         {
            retVal += "OUTLOOK,";
         }
         if (Configuration.Instance.PPMContacts)
         {
            retVal += "PPM,";
         }
         if (Configuration.Instance.CESContacts)
         {
            retVal += "CES,";
         }
         if (Configuration.Instance.LotusNotesContacts)
         {
            retVal += "LOTUS,";
         }
         if (Configuration.Instance.GaldeviaSearchDirectory)
         {
            retVal += "LDAP,";
         }
         return retVal;
      }

      public static string GetInstallationPath()
      {
         // Computed on first use from machine data, then cached with a guaranteed trailing
         // backslash, so callers can append file names directly.
         if (installationPath == "")
         {
            installationPath = Config.MachineData.InstallPath;
            FormatPath(ref installationPath);
         }
         return installationPath;
      }

      public static string GetDataPath()
      {
         // Joins the roaming folder and the configured extension. FormatPathExtension drops one
         // leading backslash and adds a trailing one, so a folder of C:\Data and an extension of
         // \App give C:\Data\App\ with no doubled separator.
         if (dataPath == "")
         {
            string userApplicationDataPath = GetUserApplicationDataPath();
            string dataPathExtension = Config.MachineData.DataPathExtension;
            FormatPath(ref userApplicationDataPath);
            FormatPathExtension(ref dataPathExtension);
            dataPath = userApplicationDataPath + dataPathExtension;
         }

         return dataPath;
      }

      public static string GetLogPath()
      {
         // Built on GetDataPath, so the log folder always sits under the data folder; with a data
         // path of C:\Data\App\ and an extension of Logs, the result is C:\Data\App\Logs\.
         if (logPath == "")
         {
            string curDataPath = GetDataPath();
            string logPathExtension = Config.MachineData.LogPathExtension;
            FormatPath(ref curDataPath);
            FormatPathExtension(ref logPathExtension);
            logPath = curDataPath + logPathExtension;
         }
         return logPath;
      }

      public static string GetLogBackupPath()
      {
         // Chained on GetLogPath, so the backup folder nests inside the log folder.
         if (logBackupPath == "")
         {
            string curDataPath = GetLogPath();
            string logPathBackupExtension = Config.MachineData.LogPathBackupExtension;
            FormatPath(ref curDataPath);
            FormatPathExtension(ref logPathBackupExtension);
            logBackupPath = curDataPath + logPathBackupExtension;
         }
         return logBackupPath;
      }

      public static string GetHeadsetLogPath()
      {
         // Built from the roaming folder directly rather than from GetDataPath, so
         // DataPathExtension does not affect it.
         if (headsetLogPath == "")
         {
            string userPath = GetUserApplicationDataPath();
            FormatPath(ref userPath);
            headsetLogPath = Path.Combine(userPath, @"Galdevia\Galdevia Headset Interface\Log Files");
         }
         return headsetLogPath;
      }

      public static void FormatPath(ref string path)
      {
         // Appends exactly one backslash when it is missing; a path that already ends with one is
         // left unchanged.
         if (!path.EndsWith("\\"))
         {
            path += "\\";
         }
      }

      public static void FormatPathExtension(ref string path)
      {
         // Removes only a single leading backslash, so an input of \\Logs becomes \Logs\.
         if (path.StartsWith("\\"))
         {
            path = path.Remove(0, 1);
         }
         FormatPath(ref path);
      }

      // API to see if a process is running
      public static bool IsProcessRunning(string processName)
      {
         // GetProcessesByName expects the name without the .exe extension. The loop returns on its
         // first element, so the result is true whenever at least one process with that name
         // exists, whoever owns it.
         if (string.IsNullOrEmpty(processName))
         {
            return false;
         }

         try
         {
            Process[] processList = Process.GetProcessesByName(processName);
            for (int i = 0; i < processList.Length; i++)
            {
               Process process = processList[i];
               return true;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return false;
      }

      // API to see if one instance of a process is running for user
      public static bool IsOneInstanceOfProcessRunningForUser(Process process)
      {
         // Returns true when no other process with the same name shares the given process's
         // session. A lookup failure is logged and also reads as true, which lets startup
         // continue.
         if (process == null)
         {
            return false;
         }
         try
         {
            Process[] processList = Process.GetProcessesByName(process.ProcessName);
            for (int i = 0; i < processList.Length; i++)
            {
               Process currProcess = processList[i];
               // Matching on session id rather than user name means the same program running in
               // another logon session does not count.
               if (currProcess.Id != process.Id && currProcess.SessionId == process.SessionId)
               {
                  return false;
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return true;
      }

      // API to see if a process is running for user
      public static bool IsProcessRunningForUser(string processName)
      {
         if (string.IsNullOrEmpty(processName))
         {
            return false;
         }

         // Compared with the owner name that WMI reports, which is the bare user name without its
         // domain; the comparison is ordinal and case-sensitive.
         string userName = Environment.UserName;
         try
         {
            Process[] processList = Process.GetProcessesByName(processName);
            for (int i = 0; i < processList.Length; i++)
            {
               Process process = processList[i];
               // One WMI query is made per process, so this costs more with many same-named
               // processes; an empty owner is skipped instead of being compared.
               string processUser = GetProcessUserName(process.Id);
               if (!string.IsNullOrEmpty(processUser) && processUser.Equals(userName))
               {
                  return true;
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return false;
      }

      // API to kill process with process name
      public static void KillProcessForUser(List<string> processNameList)
      {
         // Kills every process with any of the given names that is owned by the current user. A
         // null list does nothing, and an empty list finds no processes.
         if (processNameList == null)
         {
            return;
         }
         string userName = Environment.UserName;
         // Ensures the banner line is logged only once per call, before the first kill, however
         // many processes match.
         Boolean displayPopupFormat = true;
         
         try
         {
            foreach (string processName in processNameList)
            {
               Process[] processList = Process.GetProcessesByName(processName);
               for (int i = 0; i < processList.Length; i++)
               {
                  Process process = processList[i];
                  string processUser = GetProcessUserName(process.Id);
                  if (!string.IsNullOrEmpty(processUser) && processUser.Equals(userName))
                  {
                     if (displayPopupFormat)
                     {
                        DorlaNixLogger.LoggerInstance.LogDebug("\nUNWANTED PROCESSES FOUND!");
                        displayPopupFormat = false;
                     }
                     // The inner try means one process that cannot be killed is logged and the
                     // loop moves on to the next; only a failure in the lookup itself ends the
                     // whole pass.
                     try
                     {
                        DorlaNixLogger.LoggerInstance.LogDebug("Process \"{0}\" ({1}) is running for user {2}. Killing process.", processName, process.Id, userName);
                        process.Kill();
                        // Polls every 100 ms until the process reports it has exited and WMI no
                        // longer returns an owner for its id. Kill only requests termination, so
                        // without this wait the next step could race a dying process.
                        while (!process.HasExited || !string.IsNullOrEmpty(GetProcessUserName(process.Id)))
                        {
                           Thread.Sleep(100);
                        }
                        DorlaNixLogger.LoggerInstance.LogDebug("Process \"{0}\" has exited.", processName);
                     }
                     catch (Exception ex)
                     {
                        DorlaNixLogger.LoggerInstance.LogException(ex);
                     }
                     DorlaNixLogger.LoggerInstance.LogDebug("\n");
                  }
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      // Return processname user:
      public static string GetProcessUserName(int pid)
      {
         string owner = "";
         try
         {
            // WMI query for the one process with this id; when no such process exists the
            // collection is empty and the method returns an empty string.
            ObjectQuery sq = new ObjectQuery(string.Format("Select * from Win32_Process Where ProcessID = '{0}'", pid));
            ManagementObjectSearcher mos = new ManagementObjectSearcher(sq);
            if (mos.Get().Count > 0)
            {
               foreach (ManagementObject mo in mos.Get())
               {

                  String[] o = new String[2];
                  // GetOwner fills the two-element array with user and domain; only the user part
                  // is kept, which is what IsProcessRunningForUser compares with
                  // Environment.UserName.
                  mo.InvokeMethod("GetOwner", (Object[])o);
                  owner = o[0];
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return owner;
      }

      public static string GetEnvironmentVariable(string name)
      {
         // An unset variable comes back as null from the framework call; the empty string is
         // returned only when the lookup throws.
         try
         {
            string val = "";
            val = Environment.GetEnvironmentVariable(name);
            return val;
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
            return "";
         }
      }

      public static object GetLocalMachineRegistryValue(string key, string value)
      {
         try
         {
            // Opened read-only and closed once read. The result is null when either the key or the
            // value is missing, or when reading fails.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false);
            object o = null;
            if (rk != null)
            {
               o = rk.GetValue(value);
               rk.Close();
            }
            return o;
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return null;
      }

      public static void InstallSoundEvents(string sound)
      {
         // Both lookups must succeed; an event name unknown to either switch installs nothing.
         string soundFileName = GetDefaultSoundFileName(sound);
         string regAlias = GetAliasForRingtone(sound);

         if (soundFileName != string.Empty && regAlias != string.Empty)
         {
            string defaultSoundPath = GetInstallationPath() + soundFileName; // full path
            RegistryKey regKey = null;
            // create the key for alert event label
            try
            {
               // The event label key under AppEvents\EventLabels carries the display name in its
               // default value. It is created with that label only when missing.
               regKey =
                  Registry.CurrentUser.OpenSubKey(@"AppEvents\EventLabels\" + sound);
               if (regKey == null)
               {
                  regKey =
                     Registry.CurrentUser.CreateSubKey(@"AppEvents\EventLabels\" + sound);
                  regKey.SetValue(string.Empty, regAlias);
               }

               object regVal = regKey.GetValue(string.Empty);
               if (regVal != null)
               {
                  // Only the internal call alert has a stale label overwritten. CreateSubKey
                  // reopens the existing key with write access, because the key opened above is
                  // read-only.
                  if (IsInternalCallAlertRegKey(sound))
                  {
                     if (!regVal.Equals(regAlias))
                     {
                        regKey =
                           Registry.CurrentUser.CreateSubKey(@"AppEvents\EventLabels\" + sound);
                        regKey.SetValue(string.Empty, regAlias);
                     }
                  }
               }

               regKey.Close();
               regKey.Dispose();

               // create key for 1XC apps label
               regKey =
                  Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator");
               // Registers the application's node under the sound scheme Apps branch with its
               // display name, if it does not exist yet.
               if (regKey == null)
               {
                  regKey =
                     Registry.CurrentUser.CreateSubKey(
                        @"AppEvents\Schemes\Apps\Galdevia one-X Communicator");
                  regKey.SetValue(string.Empty, "Galdevia one-X® Communicator");
               }
               regKey.Close();
               regKey.Dispose();

               // create key for 1XC sound
               regKey =
                  Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" +
                                    sound + @"\.default");
               // The .default entry points at the shipped wave file under the installation path
               // and is only written when missing.
               if (regKey == null)
               {
                  regKey =
                     Registry.CurrentUser.CreateSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" +
                                       sound + @"\.default");
                  regKey.SetValue(string.Empty, defaultSoundPath);
               }
               regKey.Close();
               regKey.Dispose();

               // create key for 1XC user selected sound
               regKey =
                  Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" +
                                    sound + @"\.current", RegistryKeyPermissionCheck.ReadWriteSubTree);
               // The .current entry is the sound the user picked. It is opened writable so that a
               // path to a missing file can be reset below.
               if (regKey == null)
               {
                  regKey =
                     Registry.CurrentUser.CreateSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" +
                                       sound + @"\.current");
                  // saved sound
                  string soundForEvent = SoundForRegistryKeyFromConfig(sound);
                  // A new .current entry prefers the sound saved in user configuration, provided
                  // that file still exists; otherwise it falls back to the shipped default.
                  if (soundForEvent != string.Empty && File.Exists(soundForEvent))
                  {
                     regKey.SetValue(string.Empty, soundForEvent);
                  }
                  else
                  {
                     regKey.SetValue(string.Empty, defaultSoundPath);
                  }
               }
               else
               {
                  // An existing entry is kept unless its value is absent or names a file that no
                  // longer exists, in which case it reverts to the default sound.
                  object curKey = regKey.GetValue(string.Empty);
                  if (curKey == null || !File.Exists(curKey.ToString()))
                  {
                     regKey.SetValue(string.Empty, defaultSoundPath);
                  }
               }
               regKey.Close();
               regKey.Dispose();

               // update user config with selected ring tone
               SaveSoundForRegistryKeyToConfig(sound);
            }
            catch (System.Security.SecurityException)
            {
               // Access problems are logged as errors with guidance, rather than as raw
               // exceptions; any other failure falls through to the general handler.
               DorlaNixLogger.LoggerInstance.LogError("No " + sound + " sounds will be available because access was denied " +
                                             "while attempting to install at run-time. Write permissions for keys, " +
                                             "sub-keys and values at HKEY_CURRENT_USER\\AppEvents is required.");
            }
            catch (System.UnauthorizedAccessException)
            {
               DorlaNixLogger.LoggerInstance.LogError("No " + sound + " sounds will be available because write " +
                                             "access could not be obtained while attempting to install " +
                                             "at run-time. Verify write permissions for keys, " +
                                             "sub-keys and values at HKEY_CURRENT_USER\\AppEvents.");
            }
            catch (Exception ex)
            {
               DorlaNixLogger.LoggerInstance.LogException(ex);
            }
         }
      }

      public static void RemoveSoundEvents(string regKey)
      {
         try
         {
            // Deletes the event's whole subtree under the application's scheme node, both .default
            // and .current. A missing key throws, and that exception is logged.
            Registry.CurrentUser.DeleteSubKeyTree(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" + regKey);
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static void SaveSoundForRegistryKeyToConfig(string regKey)
      {
         try
         {
            // Upserts the event's .current sound path into the configuration list, keyed by event
            // name. Nothing changes when the key or its value is absent.
            int index = -1;  // initially

            RegistryKey rk =
               Registry.CurrentUser.OpenSubKey(@"AppEvents\Schemes\Apps\Galdevia one-X Communicator\" + regKey + @"\.current");
            if (rk != null)
            {
               object o = rk.GetValue(string.Empty);
               if (o != null)
               {
                  string soundFile = o.ToString();
                  if (Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys == null)
                  {
                     Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys = new List<Config.SoundsRegistryKeys>();
                  }
                  // FindIndex returns -1 when no entry has this key; an existing entry is updated
                  // in place, so the list never gets two entries for one event.
                  index =
                     Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys.FindIndex(
                        k => k.Key == regKey);
                  if (index != -1)
                  {
                     Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys[index].SoundFile = soundFile;
                  }
                  else
                  {
                     Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys.Add(new Config.SoundsRegistryKeys(regKey, soundFile));
                  }
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static string SoundForRegistryKeyFromConfig(string regKey)
      {
         int index = -1;  // init

         // Returns the stored sound path for the event, or an empty string when the list is null
         // or has no such key.
         if (Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys != null)
         {
            index =
               Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys.FindIndex(
                  k => k.Key == regKey);
            if (index != -1)
            {
               return Config.UserConfigManager.SoundsRegistryKeysList.RegistryKeys[index].SoundFile.ToString();
            }
         }
         return string.Empty;
      }

      public static void DeleteRegKey(string regKey, RegistryGroup grp)
      {
         if (string.IsNullOrEmpty(regKey))
         {
            return;
         }

         try
         {
            // DeleteSubKey throws when the key is missing or still has subkeys; either failure is
            // logged and nothing is deleted.
            switch (grp)
            {
               case RegistryGroup.CurrentUser:
                  Registry.CurrentUser.DeleteSubKey(regKey);
                  break;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static void GetStartupPosition(Window window, Config.Position position, WindowStartupLocation defaultStartup)
      {
         // Applies a saved position only when ValidateSavedWindowPosition accepts it; the Manual
         // startup location is needed for Left and Top to be honoured. Otherwise the caller's
         // default startup location is used.
         if (ValidateSavedWindowPosition(position))
         {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = position.Left;
            window.Top = position.Top;
         }
         else
         {
            window.WindowStartupLocation = defaultStartup;
         }
      }

      public static Config.Position CreateStartupPosition(Window window)
      {
         // Only Left and Top are filled in. A maximized window leaves the Position at its freshly
         // constructed values.
         Config.Position position = new Config.Position();
         if (window.WindowState == WindowState.Normal)
         {
            if (!double.IsNaN(window.Left) && !double.IsNaN(window.Top))
            {
               position.Left = window.Left;
               position.Top = window.Top;
            }
         }
         else if (window.WindowState == WindowState.Minimized)
         {
            // A minimized window reports its normal-state location through RestoreBounds, so that
            // is what gets saved.
            if (!double.IsNaN(window.RestoreBounds.Left) && !double.IsNaN(window.RestoreBounds.Top))
            {
               position.Left = window.RestoreBounds.Left;
               position.Top = window.RestoreBounds.Top;
            }
         }
         return position;
      }

      public static bool ValidateSavedWindowPosition(Config.Position position)
      {
         if (position == null)
         {
            return false;
         }

         // All four fields equal to -1 mark a position that was never saved.
         if (position.Left == -1 && position.Top == -1 && position.Width == -1 && position.Height == -1)
         {
            return false;
         }

         if (double.IsNaN(position.Left) || double.IsNaN(position.Top))
         {
            return false;
         }

         // Rejects a position left of or above the virtual screen origin. The right and bottom
         // edges are not checked here; ValidateWindowPosition handles overflow after the window is
         // shown.
         if (position.Left < SystemParameters.VirtualScreenLeft ||
            position.Top < SystemParameters.VirtualScreenTop)
         {
            return false;
         }

         // Not doing check for Width and Height as if user set values
         // for Top and Left from Registry on older dualscreen systems
         // settings will be discarded.

         return true;
      }

      public static void ValidateWindowPosition(Window window)
      {
         // Only a window in the Normal state is moved, since maximized or minimized windows are
         // placed by the system.
         if (window == null)
         {
            return;
         }
         // Return if window state is not normal
         if (window.WindowState != WindowState.Normal)
         {
            return;
         }
         // if window is already in screen bounds, no more check needed
         if (IsWindowInScreenBounds(window))
         {
            return;
         }
         PlaceWindowInScreenBounds(window);
      }

      private static void PlaceWindowInScreenBounds(Window window)
      {
         // The virtual screen is the bounding rectangle of all monitors, so a window sitting in a
         // gap between monitors of different sizes still counts as on screen.
         Rect screen = new Rect(SystemParameters.VirtualScreenLeft,
                              SystemParameters.VirtualScreenTop,
                              SystemParameters.VirtualScreenWidth,
                              SystemParameters.VirtualScreenHeight);


         // Each axis is corrected once, top or left first. For example, with a screen bottom of
         // 1080, Top 1000 and height 200, Top becomes 1000 - (1200 - 1080) = 880. A window taller
         // than the screen ends up with its top above the screen.
         if (window.Top < screen.Top)
         {
            window.Top = window.Top + (screen.Top - window.Top);
         }
         else if ((window.Top + window.ActualHeight) > screen.Bottom)
         {
            window.Top = window.Top - ((window.Top + window.ActualHeight) - screen.Bottom);
         }

         if (window.Left < screen.Left)
         {
            window.Left = window.Left + (screen.Left - window.Left);
         }
         else if ((window.Left + window.ActualWidth) > screen.Right)
         {
            window.Left = window.Left - ((window.Left + window.ActualWidth) - screen.Right);
         }
      }

      public static bool IsWindowInScreenBounds(Window window)
      {
         // True only when all four edges lie inside the virtual screen, using the actual rendered
         // size of the window.
         Rect screen = new Rect(SystemParameters.VirtualScreenLeft,
                              SystemParameters.VirtualScreenTop,
                              SystemParameters.VirtualScreenWidth,
                              SystemParameters.VirtualScreenHeight);

         if (window.Top < screen.Top)
         {
            return false;
         }

         if ((window.Top + window.ActualHeight) > screen.Bottom)
         {
            return false;
         }

         if (window.Left < screen.Left)
         {
            return false;
         }

         if ((window.Left + window.ActualWidth) > screen.Right)
         {
            return false;
         }

         return true;
      }

      public static bool Execute(string filePath, string verb)
      {
         // Starts the file with a shell verb such as open or print; a null or empty path or verb
         // returns false before anything is started.
         ProcessStartInfo info = new ProcessStartInfo();

         if (string.IsNullOrEmpty(filePath))
         {
            return false;
         }

         if (string.IsNullOrEmpty(verb))
         {
            return false;
         }

         try
         {
            info.FileName = filePath;
            info.Verb = verb;
            Process process = new Process { StartInfo = info };
            // Start returns false when no new process was started, for example when an existing
            // one was reused; exceptions are logged and also return false.
            return process.Start();
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
            return false;
         }
      }

      public static Point GetCurrentMousePosition()
      {
         POINT p = new POINT();
         // The result of the native call is ignored, so a failed call yields the point (0, 0).
         GetCursorPos(ref p);
         return new Point(p.x, p.y);
      }

      public static bool WriteWindowHandleToRegistry(string tag, Window window)
      {
         try
         {
            // Stores the window's handle as a DWORD value named by the tag. NotifyCurrentInstance
            // later reads the value named HwndLaunchPad back.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(regWindHandleKey, true);
            if (key != null)
            {
               // The handle is zero until the window's native source exists, so this should be
               // called after the window has been shown.
               IntPtr handle = new WindowInteropHelper(window).Handle;
               key.SetValue(tag, handle.ToInt32(), RegistryValueKind.DWord);
               key.Close();
               return true;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return false;
      }

      public static void NotifyCurrentInstance()
      {
         try
         {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(regWindHandleKey, true);
            if (key != null)
            {
               // Reads the handle of the already running launch pad and posts AppInstanceMessage
               // to it, so that instance can react to a second launch.
               object o = key.GetValue("HwndLaunchPad");
               if (o != null)
               {
                  // The stored DWORD is boxed as an int, so the cast must be to int. A zero handle
                  // posts nothing.
                  IntPtr hWnd = new IntPtr((int)o);
                  if (hWnd != IntPtr.Zero)
                  {
                     PostMessage(hWnd, AppInstanceMessage, IntPtr.Zero, IntPtr.Zero);
                  }
               }
               key.Close();
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static void RemoveWindowHandleFromRegistry(string tag)
      {
         try
         {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(regWindHandleKey, true);
            if (key != null)
            {
               // The false argument makes a missing value a no-op instead of an error.
               key.DeleteValue(tag, false);
               key.Close();
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static void LaunchEmail(string address)
      {
         if (address == "")
         {
            return;
         }

         DorlaNixLogger.LoggerInstance.LogDebug("Launch Email, address[{0}]", address);
         try
         {
            // UrlEncode percent-encodes the address, so an @ becomes %40. The subject is left
            // empty, and the shell hands the mailto link to the default mail handler.
            address = HttpUtility.UrlEncode(address);
            string url = string.Format("mailto:{0}?subject={1}", address, "");
            Process.Start(url);
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static void LaunchChat(string address)
      {
         if (address == "")
         {
            return;
         }
         DorlaNixLogger.LoggerInstance.LogDebug("Launch Chat, address[{0}]", address);
         try
         {
            // The address is passed to the shell as is, so it must be a URI with a registered
            // protocol handler.
            Process.Start(address);
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
      }

      public static bool CopySelectedTextToClipboard()
      {
         // Passes the launch pad's handle to the native copy routine; with no launch pad the
         // handle is zero. The method reports true whatever the native side does.
         IntPtr hWnd = GetLaunchpadHandle();
         CopyString(hWnd);

         return true;
      }

      public static void EmptyClipboard()
      {
         ClearClipboard();
      }

      public static IntPtr GetLaunchpadHandle()
      {
         // WindowInteropHelper gives zero until the window's native handle exists.
         if (WindowLaunchPad.GetInstance() != null)
         {
            return new WindowInteropHelper(WindowLaunchPad.GetInstance()).Handle;
         }
         return IntPtr.Zero;
      }

      public static string GetTextFromFile(string file)
      {
         string data = "";
         try
         {
            // A missing file or a read error both yield an empty string. A using block would also
            // release the reader if reading threw.
            if (File.Exists(file))
            {
               TextReader tr = new StreamReader(file);
               data = tr.ReadToEnd();
               tr.Close();
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return data;
      }

      public static string GetCustomFolderPath()
      {
         // The install folder plus custom\, with a trailing backslash, so file names can be
         // appended directly.
         string folder = GetInstallationPath() + "custom";
         FormatPath(ref folder);
         return folder;
      }

      public static string GetCustomLoginTitle()
      {
         return GetTextFromFile(GetCustomFolderPath() + "login.txt");
      }

      public static string GetCustomEmergencyCallHandlingDisclaimer()
      {
         // A disclaimer file named in machine data takes precedence over custom\disclaimer.txt.
         string disclaimer = Config.MachineData.E911DisclaimerFile;
         if (disclaimer == "")
         {
            disclaimer = GetCustomFolderPath() + "disclaimer.txt";
         }

         return GetTextFromFile(disclaimer);
      }

      public static bool EnableAutoStart()
      {
         try
         {
            RegistryKey key =
               Registry.CurrentUser.OpenSubKey(autoStartRegPath, true);
            if (key != null)
            {
               // Points the Run value at the installed executable, so Windows starts it at logon
               // for this user; an existing value is overwritten.
               key.SetValue(autoStartRegValue,
                           GetInstallationPath() + dorlanixProcName,
                           RegistryValueKind.String);
               key.Close();
               return true;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return false;
      }

      public static bool DisableAutoStart()
      {
         try
         {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(autoStartRegPath, true);
            if (key != null)
            {
               // The true argument makes a missing value throw; that exception is logged, so
               // disabling when autostart is already off returns false.
               key.DeleteValue(autoStartRegValue, true);
               key.Close();
               return true;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return false;
      }

      public static bool IsAutoStartEnabled()
      {
         try
         {
            RegistryKey key =
               Registry.CurrentUser.OpenSubKey(autoStartRegPath);
            if (key != null)
            {
               // Only the presence of the value counts; its path is not compared with the current
               // install location.
               object o = key.GetValue(autoStartRegValue);
               key.Close();
               if (o != null)
               {
                  return true;
               }
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }

         return false;
      }

      public static DateTime GetDateTime(UInt64 seconds)
      {
         try
         {
            // Treats the input as Unix seconds. The epoch value has an unspecified kind, which
            // ToLocalTime treats as UTC, so 86400 gives one day after the epoch in local time. An
            // out-of-range result is logged and DateTime.MinValue is returned.
            DateTime jan1970Date = new DateTime(1970, 1, 1, 0, 0, 0);
            return jan1970Date.AddSeconds(seconds).ToLocalTime();
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
            return new DateTime();
         }
      }

      public static TimeSpan GetTimeSpan(UInt64 seconds)
      {
         try
         {
            // A TimeSpan tick is 100 ns, so each second is 10,000,000 ticks; for example 90
            // seconds becomes 900,000,000 ticks, or 1 minute 30 seconds.
            long value = (long)seconds * 10000000;
            return new TimeSpan(value);
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
            return TimeSpan.Zero;
         }
      }

      public static bool IsNumber(string data)
      {
         // Defaults to checking the whole string and accepting a string made only of dial symbols.
         return IsNumber(data, false);
      }

      public static bool IsNumber(string data, bool firstCharOnly)
      {
         return IsNumber(data, firstCharOnly, true);
      }

      public static bool IsNumber(string data, bool firstCharOnly, bool specialSymbols)
      {
         // Treats a string as a dial string. Spaces and the symbols + - , * # ~ are removed first;
         // the pause characters p and w are removed next; what remains must parse as a double.
         if (string.IsNullOrEmpty(data)) { return false; }

         bool isNumber = false;
         try
         {
            data = data.Trim();
            data = data.Replace(" ", "");
            if (data.Equals(string.Empty))
            {
               return false;
            }
            data = data.Replace("+", "");
            data = data.Replace("-", "");
            data = data.Replace(",", "");
            data = data.Replace("*", "");
            data = data.Replace("#", "");
            data = data.Replace("~", "");
            // A string made only of those symbols, such as "*#", is a number only when
            // specialSymbols is true; otherwise it continues and ends up empty, giving false.
            if (data.Equals(string.Empty))
            {
               if (specialSymbols)
               {
                  return true;
               }
            }
            data = data.Replace("p", "");
            data = data.Replace("w", "");
            // Removing p and w is case-sensitive. A string that held only pause characters, such
            // as "p", is rejected.
            if (data.Equals(string.Empty))
            {
               return false;
            }

            double dos;
            // With firstCharOnly, "9abc" is accepted because only "9" is parsed. Because the parse
            // is as a double, "1.5" also passes, using the current culture's decimal separator.
            if (firstCharOnly)
            {
               data = data.Substring(0, 1);
               isNumber = double.TryParse(data, out dos);
            }
            else
            {
               isNumber = double.TryParse(data, out dos);
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return isNumber;
      }

      public static void ActivateOwner(Window window)
      {
         // Brings the owner forward, typically before a child window closes, so focus does not
         // jump to another application.
         if (window != null)
         {
            if (window.Owner != null)
            {
               window.Owner.Activate();
            }
         }
      }

      public static void EnableWindow(Window window, bool isEnabled)
      {
         if (window != null)
         {
            // Disabled windows are dimmed to 0.9 opacity as a visual cue, and restored to fully
            // opaque when enabled again.
            window.IsEnabled = isEnabled;
            if (isEnabled)
            {
               window.Opacity = 1.0;
            }
            else
            {
               window.Opacity = 0.9;
            }
         }
      }
      public static bool ZipDirectory(Dictionary<string, string> directoryPaths, string outputFileName)
      {
         try
         {

            // Each key is a source folder and each value is an optional folder name inside the
            // archive; a folder that does not exist is skipped without logging.
            DorlaNixLogger.LoggerInstance.LogDebug("Zipping files in [" + directoryPaths.Count + "] directories with subdirectories  to :[" + outputFileName + "]");

            using (ZipFile zip = new ZipFile())
            {
               foreach (KeyValuePair<string, string> kvp in directoryPaths)
               {
                  if (Directory.Exists(kvp.Key))
                  {
                     if (!string.IsNullOrEmpty(kvp.Value))
                     {
                        DorlaNixLogger.LoggerInstance.LogDebug("Zipping files in [" + kvp.Key + "] to [" + kvp.Value + "] in [" + outputFileName + "]");
                        // With a name, the directory's contents go under that folder in the
                        // archive; without one they go to the archive root.
                        zip.AddDirectory(kvp.Key, kvp.Value);
                     }
                     else
                     {
                        DorlaNixLogger.LoggerInstance.LogDebug("Zipping files in [" + kvp.Key + "] in [" + outputFileName + "]");
                        zip.AddDirectory(kvp.Key);
                     }
                  }
               }
               // The archive is saved even when no folders were added. Any failure, including a
               // null dictionary, is logged and returns false.
               zip.Save(outputFileName);
            }
            return true;
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
            return false;
         }
      }

      public static List<int> IndexOfAll(string haystack, string needle)
      {
         // Finds non-overlapping matches, resuming after each one; "aaaa" searched for "aa" gives
         // [0, 2]. The needle must be non-empty, because with length zero beginIndex would not
         // advance.
         List<int> retVal = new List<int>();
         int index;
         int beginIndex = 0;
         int size = needle.Length;
         while ((index = haystack.IndexOf(needle, beginIndex)) != -1)
         {
            retVal.Add(index);
            beginIndex = index + size;
         }
         return retVal;
      }

      public static string GetXMPPBaseUserId(string userId)
      {
         // Strips the resource part of a full XMPP id: "user@host/desk" becomes "user@host". Null
         // or empty input returns an empty string.
         string baseUserId = string.Empty;

         if (!string.IsNullOrEmpty(userId))
         {
            baseUserId = string.Copy(userId);
            int slash = userId.IndexOf('/');

            if (slash != -1)
            {
               baseUserId = baseUserId.Substring(0, slash);
            }
         }
         return baseUserId;
      }

      public static string GetXMPPResourceFromId(string userId)
      {
         string resource = "";
         // Returns the text after the first slash, so "user@host/desk" gives "desk". A missing
         // slash or a trailing slash gives an empty string.
         int slash = userId.IndexOf('/');
         if (slash != -1 && slash < (userId.Length - 1))
         {
            resource = userId.Substring(slash + 1);
         }
         return resource;
      }

      public static void StartFlashing(Window window)
      {
         if (window != null)
         {
            FLASHWINFO fInfo = new FLASHWINFO();
            // cbSize must hold the struct's marshalled size, or the native call rejects the
            // struct.
            fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(FLASHWINFO)));
            fInfo.hwnd = new WindowInteropHelper(window).Handle;
            // Flashes caption and taskbar button until the window reaches the foreground. A
            // dwTimeout of 0 uses the system's default cursor blink rate.
            fInfo.dwFlags = FlashWindow.FLASHW_CAPTION |
                           FlashWindow.FLASHW_TRAY |
                           FlashWindow.FLASHW_TIMERNOFG;
            fInfo.dwTimeout = 0;
            FlashWindowEx(ref fInfo);
         }
      }

      public static void StartFlashingContinuous(Window window)
      {
         if (window != null)
         {
            FLASHWINFO fInfo = new FLASHWINFO();
            fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(FLASHWINFO)));
            fInfo.hwnd = new WindowInteropHelper(window).Handle;
            // FLASHW_TIMER keeps flashing even after the window is activated, until StopFlashing
            // sends FLASHW_STOP.
            fInfo.dwFlags = FlashWindow.FLASHW_CAPTION |
                           FlashWindow.FLASHW_TRAY |
                           FlashWindow.FLASHW_TIMER;
            fInfo.dwTimeout = 0;
            FlashWindowEx(ref fInfo);
         }
      }

      public static void StopFlashing(Window window)
      {
         if (window != null)
         {
            FLASHWINFO fInfo = new FLASHWINFO();
            fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(FLASHWINFO)));
            fInfo.hwnd = new WindowInteropHelper(window).Handle;
            // FLASHW_STOP ends either flashing mode and restores the window's normal appearance.
            fInfo.dwFlags = FlashWindow.FLASHW_STOP;
            fInfo.dwTimeout = 0;
            FlashWindowEx(ref fInfo);
         }
      }

      public static string GetResourceString(string resourceId)
      {
         Application currentInstance = Application.Current;
         // FindResource throws when the key is not found; only a missing Application yields an
         // empty string.
         return currentInstance != null ? currentInstance.FindResource(resourceId).ToString() : string.Empty;
      }

      public static void ShowButtonMenu(Button button)
      {
         // Opens the button's context menu as a dropdown below it, at least as wide as the button.
         // The button must already have a ContextMenu assigned.
         button.ContextMenu.PlacementTarget = button;
         button.ContextMenu.MinWidth = button.ActualWidth;
         button.ContextMenu.Placement = PlacementMode.Bottom;
         ContextMenuService.SetPlacement(button, PlacementMode.Bottom);
         button.ContextMenu.IsOpen = true;
      }

      public static void ShowButtonMenu(ToggleButton toggleButton)
      {
         // Same dropdown placement as the Button overload, for toggle buttons.
         toggleButton.ContextMenu.PlacementTarget = toggleButton;
         toggleButton.ContextMenu.MinWidth = toggleButton.ActualWidth;
         toggleButton.ContextMenu.Placement = PlacementMode.Bottom;
         ContextMenuService.SetPlacement(toggleButton, PlacementMode.Bottom);
         toggleButton.ContextMenu.IsOpen = true;
      }

      public static List<string> GetCurrentDotNetVersions()
      {
         List<string> installedVersions = new List<string>();
         try
         {
            // Each framework version is a subkey starting with "v" under this key. If the key is
            // missing, the resulting exception is logged and an empty list is returned.
            string keyName = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
            RegistryKey localKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);

            string[] keynames = localKey.GetSubKeyNames();
            string version = string.Empty;

            foreach (string name in keynames)
            {

               if (name.StartsWith("v"))
               {
                  RegistryKey key = localKey.OpenSubKey(name);
                  if (key != null)
                  {
                     // When a Client subkey exists, it replaces the version key, and the values
                     // below are read from it.
                     RegistryKey clientKey = key.OpenSubKey("Client");
                     if (clientKey != null)
                     {
                        key.Close();
                        key = clientKey;
                     }
                     // Only versions whose Install value is "1" are listed; Version and SP fall
                     // back to "0" when absent.
                     object install = key.GetValue("Install", null);

                     if (install != null && install.ToString().Equals("1"))
                     {

                        object ver = key.GetValue("Version", "0");
                        object servpack = key.GetValue("SP", "0");

                        string dotnetVer = ver.ToString();
                        string servPackVer = servpack.ToString();

                        if (!string.IsNullOrEmpty(dotnetVer) || !string.IsNullOrEmpty(servPackVer))
                        {
                           version = String.Format("Version : {0} \t Service Pack : {1}", dotnetVer, servPackVer);
                           installedVersions.Add(version);
                        }
                     }
                     key.Close();
                  }
               }
            }
            localKey.Close();
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return installedVersions;
      }

      public static bool IsMSApplicationInstalled(string appName, ref string path)
      {
         bool retVal = false;
         try
         {
            // Looks the application up under the App Paths key, whose default value holds the full
            // path of its executable.
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(msAppPath);
            if (key != null)
            {
               RegistryKey exeKey = key.OpenSubKey(appName);
               if (exeKey != null)
               {
                  object o = exeKey.GetValue("", "");
                  if (o != null)
                  {
                     // full path with exe name
                     // path is reduced to the directory where app is installed
                     path = o.ToString();

                     // True only when the executable file exists. The path is shortened afterwards
                     // either way, so callers get the folder even when the file is gone.
                     retVal = File.Exists(path);

                     // Keeps everything up to and including the last backslash, so C:\Apps\x.exe
                     // becomes C:\Apps\. An empty value stays empty.
                     path = path.Substring(0, path.LastIndexOf("\\") + 1);
                  }
                  exeKey.Close();
               }
               key.Close();
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return retVal;
      }

      public static string GetOutlookVersionFromPath(string path)
      {
         string retVal = string.Empty;
         // Lowercases the path and matches its final folder, which must end in a backslash as
         // IsMSApplicationInstalled leaves it. A path ending in "office12\" gives "2007"; any
         // unlisted folder gives "Unknown".
         path = path.ToLower();
         if (path.EndsWith("office11\\"))
         {
            retVal = "2003";
         }
         else if (path.EndsWith("office12\\"))
         {
            retVal = "2007";
         }
         else if (path.EndsWith("office14\\"))
         {
            retVal = "2010";
         }
         else
         {
            retVal = "Unknown";         
         }
         return retVal;
      }

      public static string GetIEVersion()
      {
         string retVal = string.Empty;
         try
         {
            RegistryKey key =
               Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ieRegPath);
            if (key != null)
            {
               // Reads the version string from HKLM; a missing key or value gives an empty string.
               string o = key.GetValue("Version", string.Empty).ToString();
               key.Close();
               return o;
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return retVal;
      }

      public static string GetFirefoxVersion()
      {
         string retVal = string.Empty;
         try
         {
            RegistryKey key =
               Microsoft.Win32.Registry.LocalMachine.OpenSubKey(firefoxRegPath);
            if (key != null)
            {
               // Reads the CurrentVersion value from HKLM; a missing key or value gives an empty
               // string.
               object o = key.GetValue("CurrentVersion", string.Empty);
               if (o != null)
               {
                  retVal = o.ToString();
               }
               key.Close();
            }
         }
         catch (Exception ex)
         {
            DorlaNixLogger.LoggerInstance.LogException(ex);
         }
         return retVal;
      }

      // indOne and indTwo (-1 .. ~); countOne and countTwo (0 .. ~) 
      public static void GetSubscribeUnsubscribeIndexes(int indOne, int countOne, int indTwo, int countTwo,
                                                 out int subInd, out int subCount, out int unsubInd, out int unsubCount)
      {
         // Compares the old visible range (indOne, countOne) with the new one (indTwo, countTwo),
         // giving the range to subscribe and the range to drop. Disjoint ranges, such as old 0+10
         // and new 20+10, subscribe all of the new range and unsubscribe all of the old.
         if ((indOne + countOne <= indTwo) || (indTwo + countTwo <= indOne))
         {
            subInd = indTwo;
            subCount = countTwo;
            unsubInd = indOne;
            unsubCount = countOne;
         }
         else if (indTwo == indOne)
         {
            // Same start, different length: only the difference changes. Old 5+10 and new 5+15
            // give subscribe 15+5 and unsubscribe 0+0; the unused side is reported as index 0 with
            // count 0.
            subInd = (countOne >= countTwo) ? 0 : indTwo + countOne;
            subCount = (countOne >= countTwo) ? 0 : countTwo - countOne;
            unsubInd = (countOne >= countTwo) ? indTwo + countTwo : 0;
            unsubCount = (countOne >= countTwo) ? countOne - countTwo : 0;
         }
         else if (indTwo > indOne)
         {
            // Scrolled down: old 0+10 and new 4+10 give subscribe 10+4, the rows past the old end,
            // and unsubscribe 0+4, the rows that scrolled off the top.
            subInd = indOne + countOne;
            subCount = indTwo + countTwo - subInd;
            unsubInd = indOne;
            unsubCount = indTwo - indOne;
         }
         else
         {
            // Scrolled up: old 4+10 and new 0+10 give subscribe 0+4 and unsubscribe 10+4.
            subInd = indTwo;
            subCount = indOne - indTwo;
            unsubInd = indTwo + countTwo;
            unsubCount = (indOne + countOne) - unsubInd;
         }
      }

      public static T GetVisualChild<T>(Visual referenceVisual) where T : Visual
      {
         Visual child = null;
         // Depth-first search that returns the first descendant whose runtime type is exactly T; a
         // subclass of T does not stop the search.
         for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceVisual); i++)
         {
            child = VisualTreeHelper.GetChild(referenceVisual, i) as Visual;
            if ((child != null) && (child.GetType() == typeof(T)))
            {
               break;
            }
            else if (child != null)
            {
               child = GetVisualChild<T>(child);
               if ((child != null) && (child.GetType() == typeof(T)))
               {
                  break;
               }
            }
         }
         return child as T;
      }

      public static void GetIndexes(ListView listView, ScrollViewer scrollController, out int startIdx, out int countContact)
      {
         if ((listView != null) && (scrollController != null))
         {
            // Contact list entry is 22px height
            countContact = (int)(scrollController.ViewportHeight / WindowLaunchPad.ContactSize);
            if (listView.Items.Count <= countContact)
            {
               countContact = listView.Items.Count;
            }
            // The first visible row is the scroll offset divided by the row size, rounded, so an
            // offset of 35 with a size of 23 gives row 2.
            startIdx = (int)Math.Round((scrollController.VerticalOffset / WindowLaunchPad.ContactSize));
         }
         else
         {
            startIdx = 0;
            countContact = 0;
         }

      }

      public static string GetNormalizedIMAddress(string rawString)
      {
         // Turns "sip:User@Host;x=y" into "user@host": the text after the first colon is kept,
         // then everything from the first semicolon is dropped, then the result is lowercased.
         // Null or empty input is returned unchanged.
         string retVal = rawString;

         if (!string.IsNullOrEmpty(rawString))
         {
            if (retVal.Contains(":"))
            {
               retVal = GetRightSubstring(retVal, ":");
            }

            if (retVal.Contains(";"))
            {
               retVal = GetLeftSubstring(retVal, ";");
            }

            retVal = retVal.ToLower();
         }

         return retVal;
      }

      public static string GetNormalizedPhoneNumber(string number)
      {
         if (string.IsNullOrEmpty(number))
         {
            return string.Empty;
         }

         string firstChar = string.Empty;
         // Keeps only digits and plus signs, then keeps a single leading plus if the number began
         // with one. So "+1 (20) 3+4" becomes "+12034", and "1+2" becomes "12".
         number = Regex.Replace(number, @"[^0-9+]", "");
         if (number.StartsWith("+"))
         {
            firstChar = "+";
         }

         number = firstChar + Regex.Replace(number, @"[+]", "");
         return number;
      }

      
      public static bool GetNormalizedPresenceAddress(ref string rawString)
      {
         // Strips any scheme before the first colon and ensures the address ends in the
         // av-pres-aor parameter, lowercasing the result into rawString. An address with no
         // semicolon gets no parameter added.
         string retVal = rawString;
         bool alreadyNormalized = false;

         if (!string.IsNullOrEmpty(rawString))
         {
            if (retVal.Contains(":"))
            {
               retVal = GetRightSubstring(retVal, ":");
            }

            if (retVal.Contains(";"))
            {

               // The tag counts as present only when it is the whole text after the first
               // semicolon, compared case-sensitively before lowercasing. So "u@h;foo" becomes
               // "u@h;foo;av-pres-aor" and the method returns false, while "u@h;av-pres-aor"
               // returns true.
               if (!GetRightSubstring(retVal, ";").Equals("av-pres-aor"))
               {
                  retVal += ";av-pres-aor";
               }
               else
               {
                  alreadyNormalized = true;
               }
            }
            rawString = retVal.ToLower();
         }
         return alreadyNormalized;
      }

      public static string FormatUserId(string uri, string domain)
      {
         // A number starting with "+" has spaces and hyphens removed; any value without an @ then
         // gets the domain appended, so "+1 20-3" becomes "+1203@domain". An empty uri is returned
         // as is.
         if (uri.StartsWith("+"))
         {
            uri = Format164Number(uri);
         }

         if (!string.IsNullOrEmpty(uri) && !uri.Contains("@"))
         {
            uri = uri + "@" + domain;
         }
         return uri;
      }

      public static string GetLeftSubstring(string originalString, string skipFrom)
      {
         string normalizedString = originalString;

         if (originalString.Contains(skipFrom))
         {
            // Returns the text before the first occurrence of the separator, or the whole string
            // when it does not occur.
            normalizedString = originalString.Substring(0, originalString.IndexOf(skipFrom));
         }

         return normalizedString;
      }

      public static string GetRightSubstring(string originalString, string skipTill)
      {
         string normalizedString = originalString;

         if (originalString.Contains(skipTill))
         {
            // The + 1 skips exactly one character, so this expects a one-character separator:
            // "a:b:c" with ":" gives "b:c".
            normalizedString = originalString.Substring(originalString.IndexOf(skipTill) + 1);
         }

         return normalizedString;
      }

      public static string Format164Number(string info)
      {
         // Only surrounding whitespace, inner spaces and hyphens are removed; brackets and the
         // leading plus stay.
         info = info.Trim();
         info = info.Replace("-", string.Empty);
         info = info.Replace(" ", string.Empty);
         return info;
      }

      public static string ExtractNumber(object item)
      {
         MenuItem mnu = item as MenuItem;
         string number = string.Empty;

         if (mnu != null)
         {
            number = (string)mnu.Header;
            // Menu headers are expected to look like "Label:  number" with two spaces after the
            // colon, so "Work:  1234" gives "1234". Without that separator, IndexOf returns -1 and
            // the first two characters are removed instead.
            int idx = number.IndexOf(":  ");
            number = number.Remove(0, idx + 3);
         }

         return number;
      }
      

      public static string CleanNumber(string phoneNumber, string[] clearedSymbols = null)
      {
         // When no symbols are given, brackets, hyphen, space, plus and hash are removed. Passing
         // an empty array removes nothing except the @ suffix.
         clearedSymbols = clearedSymbols ?? new string[] { "(", ")", "-", " ", "+", "#" };

         StringBuilder sb = new StringBuilder(phoneNumber);

         // remove @ pinhole
         var idx = phoneNumber.IndexOf("@");
         // Everything from the first @ onward is cut before the symbols are removed, so "(020)
         // 123-45@pbx" becomes "02012345".
         if (idx != -1)
         {
            sb.Remove(idx, phoneNumber.Length - idx);
         }

         foreach (string symb in clearedSymbols)
         {
            sb.Replace(symb, "");
         }

         return sb.ToString();
      }

      /// <summary>
      /// Clear list from duplicated numbers.
      /// </summary>
      public static IEnumerable<ContactNumber> CleanUpDuplicatedNumbers(IEnumerable<ContactNumber> numbers, Contact contact, bool cleanHandles = false)
      {
         // Keeps entries in input order and only deduplicates phone and mobile numbers; every
         // other entry type is added unchanged.
         List<ContactNumber> cleanedNumbers = new List<ContactNumber>();

         foreach(ContactNumber n in numbers)
         {
            if (n.type == ContactNumberType.TYPE.PHONE || n.type == ContactNumberType.TYPE.MOBILE)
            {
               // Only plus signs are ignored when comparing, so "+4912" and "4912" count as the
               // same number, while formatting differences such as spaces do not.
               string clean = CleanNumber(n.data, new string[] { "+" });

				// An earlier kept phone or mobile entry with the same digits counts as a
				// duplicate. When cleanHandles is set and SIP is in use, an IM-handle entry with
				// those digits also counts, unless Contact.IsImHandle accepts it as a real handle.
				if (cleanedNumbers.Any(x => CleanNumber(x.data, new string[] { "+" }) == clean && (x.type == ContactNumberType.TYPE.PHONE
					|| x.type == ContactNumberType.TYPE.MOBILE
					|| (cleanHandles && EndpointManager.UsingSIP && x.type == ContactNumberType.TYPE.IMHandle && !Contact.IsImHandle(x))
					)))
				{
					// A duplicate that is the contact's E.164 number in plus form wins: earlier
					// matches are removed (including IM handles when cleanHandles is set) and this
					// entry is added in their place. Any other duplicate is dropped.
					if (n.data.StartsWith("+") && CleanNumber(n.data, new string[0]) == CleanNumber(contact.E164Number, new string[0]) )
					{
						if (cleanHandles)
							cleanedNumbers.RemoveAll(x => CleanNumber(x.data, new string[] { "+" }) == clean && (x.type == ContactNumberType.TYPE.PHONE
									|| x.type == ContactNumberType.TYPE.MOBILE || x.type == ContactNumberType.TYPE.IMHandle));
						else
							cleanedNumbers.RemoveAll(x => CleanNumber(x.data, new string[] { "+" }) == clean && (x.type == ContactNumberType.TYPE.PHONE
									|| x.type == ContactNumberType.TYPE.MOBILE));
					}
					else
						continue; // don't add this number/handle because it already exists
				}
            }

            cleanedNumbers.Add(n);
         }

         return cleanedNumbers;
      }

      public static List<int> ParseExtensionLengthList(string numberList)
      {
         List<int> extLengthList = new List<int>();
         int parsedNumber;
         // Splits on commas and keeps whatever parses as an int. Surrounding whitespace is
         // accepted, so "4, 5,x,7" gives [4, 5, 7].
         foreach(string number in numberList.Split(','))
         {
            if (Int32.TryParse(number, out parsedNumber))
               extLengthList.Add(parsedNumber);
         }

         return extLengthList;
      }

      public static bool IsDirectoryAttributeNameValid(ref string attributeName)
      {
         if (string.IsNullOrWhiteSpace(attributeName))
         {
            return false;
         }

         // The trimmed value is written back through the ref; inner spaces stay in the stored name
         // but are ignored by the check.
         attributeName = attributeName.Trim();

         // With spaces removed, only letters, digits, commas and hyphens are allowed, and the
         // length must be 1 to 256, so "mail, cn" passes.
         return Regex.IsMatch(attributeName.Replace(" ", ""), "^[a-zA-Z0-9,-]+$") &&
                (attributeName.Replace(" ", "").Length >= 1) &&
                (attributeName.Replace(" ", "").Length <= 256);
      }

      /// <summary>
      /// This function tries to create a socket on the given port to determine if the port is in use.
      /// </summary>
      /// <param name="port">port to scan</param>
      /// <returns>true if the port is use by another program</returns>
      public static bool IsPortInUse(int port)
      {
         try
         { 
            // Binding a TcpClient to this local port on all interfaces fails when the port is
            // taken. Any exception at all is reported as "in use".
            TcpClient client = new TcpClient(new IPEndPoint(IPAddress.Any,port));
            client.Close();
            return false;
         }
         catch(Exception)
         {
            return true;
         }
      }

      /// <summary>
      /// This function tries to find a free port within the given interval
      /// </summary>
      /// <param name="minPort">start of interval</param>
      /// <param name="maxPort">end of interval</param>
      /// <returns>an available port from interval or -1 if no port is free</returns>
      public static int FindAvailablePort(int minPort, int maxPort)
      {
         // Tries each port from minPort up to and including maxPort and returns the first that
         // binds. When minPort is greater than maxPort, or no port binds, the result is -1.
         for(int i = minPort; i <= maxPort; i++)
         {
            try
            {
               TcpClient client = new TcpClient(new IPEndPoint(IPAddress.Any, i));
               client.Close();
               return i;
            }
            catch(Exception)
            {
               continue;
            }
         }

         return -1;
      }


      public static bool? GetEncryptionStatus(EncryptionConfig.TYPE encryption)
      {
         // Three-state answer: null for NONE and AUTO, true for the listed SRTP variants, and
         // false for any other type.
         bool? result = false;
         switch(encryption)
         {
            case EncryptionConfig.TYPE.NONE:
            case EncryptionConfig.TYPE.AUTO:
               result = null;
               break;

            case EncryptionConfig.TYPE.DTLS_SRTP:
            case EncryptionConfig.TYPE.DTLS_SRTP_AEAD_AES_256_GCM:
            case EncryptionConfig.TYPE.DTLS_SRTP_AEAD_AES_128_GCM:
            case EncryptionConfig.TYPE.DTLS_SRTP_AES_CM_256_HMAC_SHA1_32:
            case EncryptionConfig.TYPE.DTLS_SRTP_AES_CM_256_HMAC_SHA1_80:
            case EncryptionConfig.TYPE.DTLS_SRTP_AES_CM_128_HMAC_SHA1_32:
            case EncryptionConfig.TYPE.DTLS_SRTP_AES_CM_128_HMAC_SHA1_80:
            case EncryptionConfig.TYPE.SDES_SRTP:
               result = true;
               break;

            default:
               result = false;
               break;
         }

         return result;
      }

      public static string GetExecutingAssemblyFileVersion()
      {
         string version = string.Empty;

         try
         {
            // Any failure, such as an assembly with no file location, is swallowed and yields an
            // empty string.
            version = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
         }
         catch (Exception)
         {
         }

         return version;
      }

      public static string GetPresenceDomain()
      {
         // The auto-discovered domain wins; the configured IM domain is used only when discovery
         // left it null or empty.
         string retVal = Configuration.Instance.AutoDiscoveredPresenceDomain;
         if (string.IsNullOrEmpty(retVal))
         {
            retVal = Configuration.Instance.InstantMsgDomain;
         }
         return retVal;
      }

      public static bool IsPPMHandle(string handle)
      {
         // Case-insensitive prefix test, so "EP__x" also matches.
         return handle.StartsWith("ep__", StringComparison.OrdinalIgnoreCase);
      }

      public static bool IsRegistryPathExists(string path)
      {
         if (!string.IsNullOrEmpty(path))
         {
            try
            {
               // Checks HKCU only; the key is opened read-only and closed straight away.
               RegistryKey rk = Registry.CurrentUser.OpenSubKey(path);
               if (rk != null)
               {
                  rk.Close();
                  return true;
               }
            }
            catch (Exception ex)
            {
               DorlaNixLogger.LoggerInstance.LogException(ex);
            }
         }

         return false;
      }

      public static bool AreNumbersPartiallyMatch(string comparedNumber, string phoneNumber)
      {
         // Compares only the last minDigits characters of each string, so with 4 digits
         // "0123456789" and "9876789" match on "6789". Both strings must be at least that long,
         // and a value of 0 makes any pair match.
         int minDigits = WindowLaunchPad.SparkConfig.OutlookMinDigitMatch;

         if (phoneNumber.Length >= minDigits && comparedNumber.Length >= minDigits)
         {
            string comparedCutPhoneNumber = comparedNumber.Substring(comparedNumber.Length - minDigits);
            string phoneCutPhoneNumber = phoneNumber.Substring(phoneNumber.Length - minDigits);
            if (comparedCutPhoneNumber == phoneCutPhoneNumber)
            {
               // A match is recorded at error level with both numbers, even though it is not a
               // failure.
               DorlaNixLogger.LoggerInstance.LogError("Partially matched number: {0} with {1}", comparedNumber, phoneNumber);
               return true;
            }
         }
         return false;
      }
      
   }
}
