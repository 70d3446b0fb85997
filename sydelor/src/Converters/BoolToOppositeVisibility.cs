/*
 * Converts a bool to Visibility the opposite way round: true gives Hidden, which keeps the
 * element's layout space, and false gives Visible. Any other value passes through unchanged, and
 * ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace sydelor.Converters
{
    public class BoolToOppositeVisibility : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return ((bool)value) ? Visibility.Hidden : Visibility.Visible;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
