/*
 * Turns a nullable bool into the localized yes or no text followed by a comma and a space, for a
 * binding that builds a longer line; a null value or no running Application gives an empty string.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace dorlanix
{
    public class IsAudioEncryptedToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Application app = Application.Current;

            if (app == null)
            {
                return "";
            }

            // A non-null value that isn't a bool makes this cast throw.
            bool? isEncrypted = (bool?)value;

            if (isEncrypted == null)
            {
                return "";
            }

            if (isEncrypted.Value)
            {
                return app.FindResource("String_ButtonYes") + ", ";
            }
            else
            {
                return app.FindResource("String_ButtonNo") + ", ";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
