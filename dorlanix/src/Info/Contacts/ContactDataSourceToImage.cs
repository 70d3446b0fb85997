using System;
using System.Windows.Data;
using System.Globalization;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// WPF Data Binding value conversion class.
    /// Converts passed Contactb Data Source type 'enum' into its corresponding image name to be displayed in the GUI.
    /// </summary>
    internal class ContactDataSourceToImage : IValueConverter
    {
        /// <summary>
        /// Implementation of IValueConverter interface.
        /// </summary>
        /// <param name="value">Source data to convert. Contact Data Source enum.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Image name of the data source.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty string means no icon, and it is also the result for null or non-enum
            // values.
            string data = String.Empty;

            if (value is ContactDataSource.TYPE)
            {
                ContactDataSource.TYPE source = (ContactDataSource.TYPE)value;
                switch (source)
                {
                    // Handle Enterprise LDAP
                    case ContactDataSource.TYPE.SOURCE_LDAP:
                        // These are relative paths with escaped backslashes. They must match where
                        // the images ship, because nothing here checks that the file exists.
                        data = "Images\\Menu_Icons\\menu_messg_ldap.png";
                        break;

                    // Handle Lotus NOTES
                    case ContactDataSource.TYPE.SOURCE_NOTES:
                        data = "Images\\Menu_Icons\\menu_messg_notes.png";
                        break;

                    // Handle Outlook
                    case ContactDataSource.TYPE.SOURCE_OUTLOOK:
                        data = "Images\\Menu_Icons\\menu_messg_outlook.png";
                        break;

                    // Handle CES
                    case ContactDataSource.TYPE.SOURCE_CES:
                        data = "Images\\Menu_Icons\\menu_messg_ces.png";
                        break;

                    // Default
                    case ContactDataSource.TYPE.SOURCE_LOCAL_DATABASE:
                    // Local database and PPM contacts deliberately get no icon, the same as
                    // unknown types.
                    case ContactDataSource.TYPE.SOURCE_PPM:
                    default:
                        data = String.Empty;
                        break;
                }
            }

            return data;
        }

        /// <summary>
        /// Not implemented implementation of IValueConverter interface.
        /// </summary>
        /// <param name="value">The contact data source type.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Nothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This converter only supports one-way bindings; converting back throws.
            throw new NotImplementedException();
        }
    }
}
