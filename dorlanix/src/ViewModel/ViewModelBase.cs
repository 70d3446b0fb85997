using System.ComponentModel;
using System.Windows;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Base of the client's view models: change notification and the look-up of the program's
    /// strings.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The application's string resource of that key; the default when there is no
        /// application or no such resource.
        /// </summary>
        public static string FindStringResource(string key, string defaultValue = "")
        {
            object value = Application.Current != null ? Application.Current.TryFindResource(key) : null;
            return value != null ? value.ToString() : defaultValue;
        }
    }
}
