/*
 * Turns an EncryptionConfig.TYPE value into display text for one-way binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public class EncryptionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Application app = Application.Current;
            // Without a running Application there is no resource lookup, so an empty string is
            // returned.
            if (app == null) return "";

            EncryptionConfig.TYPE encryptionType = (EncryptionConfig.TYPE)value;
            switch (encryptionType)
            {
                // Only these two members map to localized resources; any other member is shown by
                // its enum name.
                case EncryptionConfig.TYPE.NOT_SUPPORTED:
                    return app.FindResource("String_LabelUnknown");
                case EncryptionConfig.TYPE.UNDEFINED:
                    return app.FindResource("String_LabelUndefined");
                default:
                    return encryptionType.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion is not offered, so a two-way binding never writes back.
            return DependencyProperty.UnsetValue;
        }
    }
}
