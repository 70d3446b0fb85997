/*
 * Converts settings between their stored form (a bool or a policy string) and an integer index for
 * a two-option selector. Each Convert maps any unrecognised input to its default option, and each
 * ConvertBack maps any unrecognised index to the stored value of that default. The numbers come
 * from private enums, so an index's meaning depends on each enum's member order.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace dorlanix.ViewModel
{
	public class ModeConverter : IValueConverter
	{
		/// <summary>
		/// Maps the Mode bool to an index: true gives 1 (PeerToPeer), false or a non-bool gives 0
		/// (Proxied).
		/// </summary>
		private enum ModeOptions 
		{ 
			Proxied = 0, 
			PeerToPeer = 1,	
		};
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is bool)
			{
				bool b = (bool)value;
				return b ? ((int)ModeOptions.PeerToPeer) : ((int)ModeOptions.Proxied);
			}
			return (int)ModeOptions.Proxied;
		}

		/// <summary>
		/// Only index 1 gives true; any other int or non-int gives false.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is int)
			{
				int i = (int)value;
				bool isPeerMode = i == (int)ModeOptions.PeerToPeer ? true : false;
				return isPeerMode;
			}
			return false;
		}
	}
	/// <summary>
	/// Inverted compared with ModeConverter: true gives index 0 (Auto), false gives 1 (No), and a
	/// non-bool defaults to 0.
	/// </summary>
	public class DiscoverGaldeviaEnvironmentConverter : IValueConverter
	{
		private enum GaldeviaEnvironmentOptions
		{
			Auto = 0,
			No = 1,
		};
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool)
			{
				bool discoverGaldeviaEnvironment = (bool)value;
				return discoverGaldeviaEnvironment ? ((int)GaldeviaEnvironmentOptions.Auto) : ((int)GaldeviaEnvironmentOptions.No);
			}
			return (int)GaldeviaEnvironmentOptions.Auto;
		}

		/// <summary>
		/// Index 0 gives true; a non-int also gives true, so the default is discovery on.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is int)
			{
				int i = (int)value;
				bool result = i == (int)GaldeviaEnvironmentOptions.Auto ? true : false;
				return result;
			}
			return true;
		}
	}
	public class FailbackPolicyConverter : IValueConverter
	{
		private enum FailbackPolicyOptions
		{
			Auto = 0,
			Admin = 1,
		};
		private const string policyAuto = "auto";
		private const string policyAdmin = "admin";
		/// <summary>
		/// Lowercases the input before matching, so "Admin" gives 1; an unknown string or
		/// non-string gives 0 (Auto).
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is string)
			{
				switch((value as string).ToLower())
				{
					case policyAuto:
						return (int)FailbackPolicyOptions.Auto;
					case policyAdmin:
						return (int)FailbackPolicyOptions.Admin;
				}
			}
			return (int)FailbackPolicyOptions.Auto;
		}

		/// <summary>
		/// An index outside 0 and 1, or a non-int, gives "auto".
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is int)
			{
				switch ((int)value)
				{
					case (int)FailbackPolicyOptions.Auto:
						return policyAuto;
					case (int)FailbackPolicyOptions.Admin:
						return policyAdmin;
				}
			}
			return policyAuto;
		}
	}

	/// <summary>
	/// Same pattern as FailbackPolicyConverter: "alternate" maps to 0 and "simultaneous" to 1,
	/// matched without regard to case, and anything else falls back to "alternate" and index 0.
	/// </summary>
	public class RegistrationPolicyConverter : IValueConverter
	{
		private enum RegistrationPolicyOptions
		{
			Alternate = 0,
			Simultaneous = 1,
		};
		private const string policyAlternate = "alternate";
		private const string policySimultaneous = "simultaneous";
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is string)
			{
				switch((value as string).ToLower())
				{
					case policyAlternate:
						return (int)RegistrationPolicyOptions.Alternate;
					case policySimultaneous:
						return (int)RegistrationPolicyOptions.Simultaneous;
				}
			}
			return (int)RegistrationPolicyOptions.Alternate;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is int)
			{
				switch ((int)value)
				{
					case (int)RegistrationPolicyOptions.Alternate:
						return policyAlternate;
					case (int)RegistrationPolicyOptions.Simultaneous:
						return policySimultaneous;
				}
			}
			return policyAlternate;
		}
	}
}
