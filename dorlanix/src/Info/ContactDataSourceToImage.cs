/*
 * Converts a ContactDataSource.TYPE value into a relative image path for WPF data binding, as a
 * one-way IValueConverter. Convert checks that the value is that enum, picks a fixed path for each
 * source kind that has an icon, and returns an empty string otherwise. ConvertBack throws, so a
 * binding that writes back through this converter fails.
 */
using System;
using System.Windows.Data;

using SparkManager;

namespace dorlanix.Info
{
    class ContactDataSourceToImage : System.Windows.Data.IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String s = String.Empty;
            // A null or non-enum value fails this test and skips the switch, so it yields an empty
            // string rather than throwing.
            if (value is ContactDataSource.TYPE)
            {
                switch ((ContactDataSource.TYPE)value)
                {
                    case ContactDataSource.TYPE.LDAP:
                        s = @"Images\Menu_Icons\menu_messg_ldap.png";
                        break;

                    case ContactDataSource.TYPE.NOTES:
                        s = @"Images\Menu_Icons\menu_messg_notes.png";
                        break;

                    case ContactDataSource.TYPE.OUTLOOK:
                        s = @"Images\Menu_Icons\menu_messg_outlook.png";
                        break;

                    case ContactDataSource.TYPE.CONTACTPLATFORM:
                        s = @"Images\Menu_Icons\menu_messg_ces.png";
                        break;

                    // User storage and PPM sources get no icon path; they return an empty string,
                    // just like unknown kinds.
                    case ContactDataSource.TYPE.USERSTORAGE:
                        s = "";
                        break;
                        
                    case ContactDataSource.TYPE.PPM:
                        s = ""; 
                        break;

                    default:
                        s = String.Empty;
                        break;
                }
            }

            return s;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
