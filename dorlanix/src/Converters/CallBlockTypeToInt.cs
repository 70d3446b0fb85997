/*
 * A two-way WPF binding converter between CallBlock.TYPE and a combo-box index. Convert maps
 * BLOCK_NONE to 0, BLOCK_EXTERNAL to 1, and BLOCK_ALL or UNRECOGNIZED to 2. ConvertBack maps those
 * indexes back to enum values.
 */
namespace dorlanix.Converters
{
    using System;
    using System.Windows.Data;
    using Galdevia.UCA.SparkManager;

    // This converter converts index in combobox to value stored in CallBlock.TYPE
    // In CallBlock.TYPE there is UNRECOGNIZED field as default, so
    // UNRECOGNIZED is shown the same as BLOCK_ALL.
    public class CallBlockTypeToInt : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CallBlock.TYPE)
            {
                // Starts at 0, so any enum value not tested below is also shown as index 0.
                int valueToReturn = 0;

                CallBlock.TYPE type = (CallBlock.TYPE)value;

                if (type == CallBlock.TYPE.BLOCK_NONE)
                {
                    valueToReturn = 0;
                }
                else if (type == CallBlock.TYPE.BLOCK_EXTERNAL)
                {
                    valueToReturn = 1;
                }
                else if (type == CallBlock.TYPE.BLOCK_ALL || type == CallBlock.TYPE.UNRECOGNIZED)
                {
                    valueToReturn = 2;
                }

                return valueToReturn;
            }

            // A value that is not a CallBlock.TYPE is passed through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int intValue = (int)value;

                // Any int other than 0, 1 or 2 stays UNRECOGNIZED, and Convert then shows it as
                // index 2. For example, 7 becomes UNRECOGNIZED, which displays as 2.
                CallBlock.TYPE type = CallBlock.TYPE.UNRECOGNIZED;

                if (intValue == 0)
                {
                    type = CallBlock.TYPE.BLOCK_NONE;
                }
                else if (intValue == 1)
                {
                    type = CallBlock.TYPE.BLOCK_EXTERNAL;
                }
                else if (intValue == 2)
                {
                    type = CallBlock.TYPE.BLOCK_ALL;
                }

                return type;
            }

            // A value that is not an int is returned as is, not converted.
            return value;
        }
    }
}
