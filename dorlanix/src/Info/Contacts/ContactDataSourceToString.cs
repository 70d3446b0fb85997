using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// WPF Data Binding value conversion class.
    /// Converts passed Contactb Data Source type 'enum' into its corresponding description text from resources.
    /// </summary>
    internal class ContactDataSourceToString : IValueConverter
    {
        /// <summary>
        /// Implementation of IValueConverter interface.
        /// </summary>
        /// <param name="value">Source data to convert. Contact Data Source enum.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Description text of the data source.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a ContactDataSource.TYPE, including null, yields an empty
            // string rather than an error.
            string data = String.Empty;

            if (value is ContactDataSource.TYPE)
            {
                ContactDataSource.TYPE source = (ContactDataSource.TYPE) value;
                switch (source)
                {
                    // Handle Enterprise LDAP
                    case ContactDataSource.TYPE.SOURCE_LDAP:
                        // FindResource throws if a key is missing from the application resources,
                        // so every label key used here must be defined. Application.Current must
                        // also exist when the binding runs.
                        data = Application.Current.FindResource("String_LabelPublicDirectory").ToString();
                        break;

                    // Handle Lotus NOTES
                    case ContactDataSource.TYPE.SOURCE_NOTES:
                        data = Application.Current.FindResource("String_LabelLotusNotes").ToString();
                        break;

                    // Handle Outlook
                    case ContactDataSource.TYPE.SOURCE_OUTLOOK:
                        data = Application.Current.FindResource("String_LabelOutlook").ToString();
                        break;

                    // Handle Local Database
                    case ContactDataSource.TYPE.SOURCE_LOCAL_DATABASE:
                        data = Application.Current.FindResource("String_LabelLocalSource").ToString();
                        break;

                    // Handle CES
                    case ContactDataSource.TYPE.SOURCE_CES:
                        // CES sources are labelled with the portal string.
                        data = Application.Current.FindResource("String_LabelPortal").ToString();
                        break;

                    // Handle PPM
                    case ContactDataSource.TYPE.SOURCE_PPM:
                        data = Application.Current.FindResource("String_LabelPPM").ToString();
                        break;

                    // Default
                    default:
                        // Any source type without a case here shows no label, so a new enum value
                        // needs its own case.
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
            // This converter only supports one-way bindings. A two-way binding reaches this line
            // and throws.
            throw new NotImplementedException();
        }
    }
}
