/*
 * Builds a checkbox list of contacts from the manager, filtered by an optional criteria provider,
 * and reports the user's choice through two events. The constructor fills ContactsList once.
 * SelectCommand gathers the checked entries in list order and passes them to
 * SelectCommandExecuted, while CancelCommand raises CancelCommandExecuted. Both commands are
 * created lazily on first read and always report that they can execute, which leaves the window to
 * react to the events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// ViewModel for Contact Selection Window
    /// </summary>
    public class WindowSelectContactsViewModel : ViewModelBase
    {
        #region selectedEvent
        /// <summary>
        /// Receives the checked contacts. The list is empty when nothing is checked.
        /// </summary>
        public delegate void SelectCommandExecutedEvent(List<Contact> selectedContacts);
        public event SelectCommandExecutedEvent SelectCommandExecuted;

        public delegate void CancelCommandExecutedEvent();
        public event CancelCommandExecutedEvent CancelCommandExecuted;
        #endregion selectedEvent

        #region Properties
        private ObservableCollection<ContactSelection> contactsList = new ObservableCollection<ContactSelection>();
        public ObservableCollection<ContactSelection> ContactsList
        {
            get
            {
                return contactsList;
            }
            set
            {
                contactsList = value;
                OnPropertyChanged("ContactsList");
            }
        }

        private IContactsManager contactsManager;
        /// <summary>
        /// The provider may be null, which the filter in UpdateContacts treats as accepting every
        /// contact.
        /// </summary>
        private IContactCriteriaProvider provider;

        private RelayCommand selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                // The command is created once on first access, so every later read returns the
                // same instance.
                if (selectCommand == null)
                {
                    // Initialize command and assign delegate for can execute and execute handling
                    selectCommand = new RelayCommand(param => { return IsSelectAllowed(); }, param => SelectContacts());
                }

                return selectCommand;
            }
        }

        private RelayCommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    // Initialize command and assign delegate for can execute and execute handling
                    cancelCommand = new RelayCommand(param => { return true; }, param => Cancel());
                }

                return cancelCommand;
            }
        }

        /// <summary>
        /// A value of -1 means no row is selected. Nothing else in this class reads this index.
        /// </summary>
        private int selectedIndex = -1;
        public int SelectedContactIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedContactIndex");
            }
        }
        #endregion Properties

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public WindowSelectContactsViewModel(IContactsManager contactsManager, IContactCriteriaProvider provider)
        {
            // Only the manager is required. A null provider is accepted and turns off filtering.
            if (contactsManager == null)
            {
                throw new ArgumentNullException("contactsManager");
            }

            this.contactsManager = contactsManager;
            this.provider = provider;

            // Contacts are loaded once here. Later changes to the manager's collection are not
            // reflected, because this is the only call to UpdateContacts.
            UpdateContacts(contactsManager.Contacts);
        }
        #endregion constructor

        #region private method
        /// <summary>
        /// Check whether the selection command can be executed.
        /// </summary>
        private bool IsSelectAllowed()
        {
            // Select contacts button is enabled always.
            // This enables the ui to show validation message if the 
            // user click Select Contacts button without selecting any items.
            return true;
        }
        private void SelectContacts()
        {
            // Any exception from gathering the selection or from a handler is logged and
            // swallowed, so the command does not throw to the UI.
            try
            {
                List<Contact> selectedContactsList = GetSelectedContacts();
               
                // With no subscriber, the selection is gathered and then dropped.
                if (SelectCommandExecuted != null)
                    SelectCommandExecuted(selectedContactsList);
            }
            catch (System.Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
        private void Cancel()
        {
            if (CancelCommandExecuted != null)
                CancelCommandExecuted();
        }

        private void UpdateContacts(IEnumerable<Contact> contacts)
        {

            // Fills a new collection and then replaces ContactsList in one assignment, which
            // raises a single ContactsList change rather than one per item. For example, three
            // contacts with the provider rejecting one yield two rows, all unchecked.
            ObservableCollection<ContactSelection> contactList = new ObservableCollection<ContactSelection>();

            foreach (Contact contact in contacts)
            {
                if (provider == null || provider.CanSelectContact(contact))
                {
                    ContactSelection contactSelection = new ContactSelection(contact);
                    contactList.Add(contactSelection);
                }
            }
            ContactsList = contactList;
        }

        private List<Contact> GetSelectedContacts()
        {
            List<Contact> selectedContacts = new List<Contact>();
            // Walks the list in display order, so the returned list keeps the on-screen order of
            // the checked rows.
            foreach (ContactSelection contactSelection in ContactsList)
            {
                if (contactSelection.IsSelected)
                {
                    selectedContacts.Add(contactSelection.Contact);
                }
            }

            return selectedContacts;
        }
        #endregion private method
    }
}
