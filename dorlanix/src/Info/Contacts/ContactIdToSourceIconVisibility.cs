using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// WPF Data Binding value conversion class.
    /// Converts passed Contactb Data Source id into its corresponding Visibility mode; 
    /// so that the corresponding Source icon can be displayed in the GUI.
    /// </summary>
    internal class ContactIdToSourceIconVisibility : IValueConverter
    {
        /// <summary>
        /// Implementation of IValueConverter interface.
        /// </summary>
        /// <param name="value">Source data to convert. Contact Data Source Id.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Visibility of the source icon.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An id of -1 marks a contact that has no stored id. A null or non-int value is
            // treated the same way.
            int id = -1;

            if (value is int)
            {
                id = (int)value;
            }
            
            // The source icon is shown only for id -1. Every other id, including 0, collapses it.
            return (id == -1) ? Visibility.Visible : Visibility.Collapsed;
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
            throw new NotImplementedException();
        }
    }
}
