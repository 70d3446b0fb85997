/*
 * Converts an optional int to text and back, with an empty string standing for null in both
 * directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace sydelor.Converters
{
    public class NullableIntToString : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value fails this test, since a boxed empty nullable is null, and falls
            // through to the empty string.
            if (value is int?)
            {
                int? intVal = (int?)value;
                if (intVal.HasValue)
                {
                    try
                    {
                        return intVal.ToString();
                    }
                    catch
                    {
                    }
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? result = null;

            if (value is string)
            {
                string stringVal = (string)value;
                // Empty or null text maps to null. Text that int.Parse rejects, such as "12a" or a
                // number beyond the int range, also ends as null because the exception is
                // swallowed.
                if (!string.IsNullOrEmpty(stringVal))
                {
                    try
                    {
                        result = int.Parse(stringVal);
                        return result;
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
