/*
 * Maps an optional int to a combo box index that keeps position 0 for "no value": a value n shows
 * at index n + 1 and null at index 0, and ConvertBack undoes the shift.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace sydelor.Converters
{
    public class NullableIntToComboBoxIndex : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int?)
            {
                int? intNullableValue = (int?)value;
                if (intNullableValue.HasValue)
                {
                    return intNullableValue + 1;
                }
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? result = null;

            // Index 0, the "no value" entry, and -1, no selection, both give null; index 4 gives
            // 3.
            if (value is int && (int)value > 0)
            {
                result = (int)value - 1;
            }

            return result;
        }

        #endregion
    }
}
