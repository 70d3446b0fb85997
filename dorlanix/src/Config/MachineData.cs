/*
 * Exposes machine-wide settings as static properties. Each property is re-read on every access
 * from one fixed settings key through Utility.GetLocalMachineRegistryValue, and falls back to a
 * built-in default when the value is absent. Nothing is cached: strings pass through ToString,
 * integers need a stored Int32, and flags are parsed from integer text.
 */
using System;
using dorlanix;

namespace dorlanix.Config
{
	internal static class MachineData
	{
		public static string InstallPath
		{
			get { return GetMachineSettingString("InstallPath", ""); }
		}
		public static string DataPathExtension
		{
			get { return GetMachineSettingString("DataPathExtension", @"Contoso\Contoso one-X Communicator"); }
		}
		public static string LogPathExtension
		{
			get { return GetMachineSettingString("LogPathExtension", @"Log Files"); }
		}
		public static string LogPathBackupExtension
		{
			get { return GetMachineSettingString("LogPathBackupExtension", @"Backup"); }
		}
		public static string ProductVersion
		{
			get { return GetMachineSettingString("ProductVersion", "0.0.0.0"); }
		}

		public static bool EnableVideoDebug
		{
			get { return GetMachineSettingBool("EnableVideoDebug", false); }
		}
		public static bool EnableAudioDebug
		{
			get { return GetMachineSettingBool("EnableAudioDebug", false); }
		}
		public static bool EnableDebug
		{
			get { return GetMachineSettingBool("EnableDebug", false); }
		}
		public static bool CitrixMode
		{
			get { return GetMachineSettingBool("CitrixMode", false); }
		}
		public static string E911DisclaimerFile
		{
			get { return GetMachineSettingString("E911DisclaimerFile", ""); }
		}
		public static string SupportEmailAddress
		{
			// Reads the value named SupportEmail, which differs from the property name.
			get { return GetMachineSettingString("SupportEmail", ""); }
		}
		public static bool EnableDTMFToneFeedback
		{
			// The only flag here that defaults to true when nothing is stored.
			get { return GetMachineSettingBool("EnableDTMFToneFeedback", true); }
		}

		/// <summary>
		/// Only a missing (null) value yields defaultData; any other stored type is converted with
		/// ToString.
		/// </summary>
		private static string GetMachineSettingString(string value, string defaultData)
		{
			string ret = defaultData;

			object data = Utility.GetLocalMachineRegistryValue(@"SOFTWARE\Contoso\Contoso one-X Communicator\Settings", value);
			if (data != null)
				ret = data.ToString();

			return ret;
		}
		/// <summary>
		/// The unboxing cast requires a boxed Int32; any other stored type throws
		/// InvalidCastException instead of falling back to defaultData.
		/// </summary>
		private static int GetMachineSettingInt(string value, int defaultData)
		{
			int ret = defaultData;

			object data = Utility.GetLocalMachineRegistryValue(@"SOFTWARE\Contoso\Contoso one-X Communicator\Settings", value);
			if (data != null)
				ret = (Int32)data;

			return ret;
		}

		/// <summary>
		/// Returns null when unset, so callers can tell an unset value from any stored number.
		/// </summary>
		private static int? GetMachineSettingInt(string value)
		{
			int? ret = null;

			object data = Utility.GetLocalMachineRegistryValue(@"SOFTWARE\Contoso\Contoso one-X Communicator\Settings", value);
			if (data != null)
				ret = (Int32)data;

			return ret;
		}

		/// <summary>
		/// Any positive integer counts as true: "1" gives true, and "0" or "-1" give false. Text
		/// such as "true" fails TryParse and keeps defaultData.
		/// </summary>
		private static bool GetMachineSettingBool(string value, bool defaultData)
		{
			bool ret = defaultData;

			object data = Utility.GetLocalMachineRegistryValue(@"SOFTWARE\Contoso\Contoso one-X Communicator\Settings", value);
			int i;
			if (data != null && int.TryParse(data.ToString(), out i))
				ret = (i > 0);

			return ret;
		}
	}
}
