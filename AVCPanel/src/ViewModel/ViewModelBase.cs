/*
 * Base for view models: derived setters call OnPropertyChanged with the property name so that
 * bound WPF views refresh.
 */
using System.ComponentModel;

namespace AVCPanel.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
