/*
 * Two WPF value converters map nullable values to combo box indexes, with index 0 standing for
 * null. A nullable bool maps true to 1 and false to 2, and a nullable CheckingType maps to its
 * numeric value plus one. ConvertBack undoes each mapping and returns null for index 0 or for
 * input that is not an int.
 */
using System;
using System.Windows.Data;
using dorlanix.Config;
using System.Windows;
using System.Windows.Controls;

namespace sydelor.Converters
{
    public class NullableBoolToComboBoxIndex : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool?)
            {
                var boolValue = value as bool?;
                if (boolValue.HasValue)
                {
                    // True maps to 1 and false to 2, which leaves index 0 for the null entry.
                    return boolValue.Value ? 1 : 2;
                }
            }
            // A null value, or any value that is not a bool, selects index 0.
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? result = null;

            if (value is int)
            {
                // Any other index, including 0, leaves result null.
                switch ((int)value)
                {
                    case 1:
                        result = new bool?(true);
                        break;
                    case 2:
                        result = new bool?(false);
                        break;
                }
            }
            return result;
        }

        #endregion
    }

    class NullableEnumToComboBoxIndex : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CheckingType?)
            {
                int? intValue = (int?)(value as CheckingType?);
                if (intValue.HasValue)
                {
                    // The numeric value is shifted up by one so index 0 stays free for null; for
                    // example, underlying value 2 becomes index 3.
                    return intValue + 1;
                }
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CheckingType? result = null;
            int? intValue = null;
            try
            {
                // Input that is zero, negative or not an int gives null; otherwise the shift is
                // undone, so index 3 gives the enum value numbered 2.
                if (value is int && (int)value > 0)
                {
                    intValue = (int)value - 1;
                    result = (CheckingType?)(intValue.Value);
                }
            }
            catch (Exception)
            { }
            return result;
        }
    }
}
