/*
 * Wraps one Contact with a selection flag so that a list can bind a checkbox to each contact. Both
 * setters raise PropertyChanged with their property name so that bindings refresh.
 */
using System;
using System.ComponentModel;
using dorlanix.Info.Contacts;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Data structure for Contact Selection with Selected variable
    /// </summary>
    public class ContactSelection : INotifyPropertyChanged
    {
        private Contact contact;
        public Contact Contact
        {
            get
            {
                return contact;
            }
            set
            {
                contact = value;
                OnPropertyChanged("Contact");
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // This notification fires on every set, even when the value is unchanged.
                OnPropertyChanged("IsSelected");
            }
        }
        public ContactSelection(Contact contact)
        {
            // Only the constructor rejects null. The Contact setter itself assigns any value,
            // including null.
            if (contact == null)
            {
                throw new ArgumentNullException("Contact");
            }

            Contact = contact;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
