/*
 * Converts between an int and its two-character text for a minutes field: Convert pads
 * single-digit values with a leading zero, and ConvertBack parses the text back to an int.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace sydelor.Converters
{
    class IntToMinutesString : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not an int, including null, shows as "00".
            string retVal = "00";

            if (value is int)
            {
                try
                {
                    retVal = ((int)value).ToString();
                    // Only a one-character result is padded, so 5 becomes "05", while 12 and -5
                    // stay as they are.
                    if (retVal.Length == 1)
                    {
                        retVal = retVal.Insert(0, "0");
                    }
                }
                catch
                {
                }
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a string, or text that fails to parse, yields 0.
            int retVal = 0;

            if (value is string)
            {
                try
                {
                    retVal = int.Parse((string)value);
                }
                catch
                {
                }
            }

            return retVal;
        }

        #endregion
    }
}
