/*
 * Turns a ContactDataSource.TYPE into a localisable display label for WPF data binding. Each known
 * kind looks up a string resource by key in the running application's resources, so labels follow
 * whichever resource dictionaries are loaded. Unknown kinds and non-enum values give an empty
 * string. Only one-way use works, because ConvertBack throws.
 */
using System;
using System.Windows.Data;

using SparkManager;

namespace dorlanix.Info
{
    class ContactDataSourceToString : System.Windows.Data.IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String s = String.Empty;
            if (value is ContactDataSource.TYPE)
            {
                switch ((ContactDataSource.TYPE)value)
                {
                    case ContactDataSource.TYPE.LDAP:
                        // FindResource throws when the key is not found, so every key named in
                        // this switch must exist in the application's resources before a binding
                        // first converts.
                        s = System.Windows.Application.Current.FindResource("String_LabelPublicDirectory").ToString();
                        break;

                    case ContactDataSource.TYPE.NOTES:
                        s = System.Windows.Application.Current.FindResource("String_LabelLotusNotes").ToString();
                        break;

                    case ContactDataSource.TYPE.OUTLOOK:
                        s = System.Windows.Application.Current.FindResource("String_LabelOutlook").ToString();
                        break;

                    case ContactDataSource.TYPE.USERSTORAGE:
                        s = System.Windows.Application.Current.FindResource("String_LabelLocalSource").ToString();
                        break;

                    case ContactDataSource.TYPE.CONTACTPLATFORM:
                        s = System.Windows.Application.Current.FindResource("String_LabelPortal").ToString();
                        break;
                        
                    case ContactDataSource.TYPE.PPM:
                        s = System.Windows.Application.Current.FindResource("String_LabelPPM").ToString();
                        break;

                    default:
                        s = String.Empty;
                        break;
                }
            }

            return s;
        }



        /// <summary>
        /// No mapping from label back to source kind is provided, so a two-way binding throws here.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
