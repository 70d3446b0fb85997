/*
 * Passes an integer quality value through to a binding target as an int.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace dorlanix
{
	[ValueConversion(typeof(int), typeof(int))]
	public sealed class QualityToIntConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing cast: a null value makes it throw.
			return (int)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

		#endregion
	}
}
