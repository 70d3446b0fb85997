using System;
using System.Collections.Generic;
using System.Linq;

namespace dorlanix
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using dorlanix.Help;
    using dorlanix.ViewModel;
    using dorlanix.Info.Contacts;

    public partial class WindowContactDetails : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Only one details window exists at a time. Window_Closed clears this so the next Create
        /// builds a new window, since a closed WPF window cannot be shown again.
        /// </summary>
        private static WindowContactDetails instance;

        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static WindowContactDetails GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// When a window is already open it is returned as it is, and the contact and owner passed
        /// here are ignored.
        /// </summary>
        public static WindowContactDetails Create(Contact contact, Window owner)
        {
            if (instance == null)
            {
                instance = new WindowContactDetails(contact);
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return instance;
        }

        private dorlanix.ViewModel.WindowContactDetailsViewModel viewModel;
        private IContactsManager contactsManager;

        private WindowContactDetails(Contact contact)
        {
            // Initializes the componenets
            this.InitializeComponent();

            // Without the launch pad the constructor stops here, leaving viewModel and
            // contactsManager null and no DataContext set.
            if (WindowLaunchPad.GetInstance() == null)
            {
                // The environment is not yet ready
                return;
            }

            // Obtain a reference to the contacts manager
            contactsManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IContactsManager>();

            // Instantiate a ViewModel
            this.viewModel = new dorlanix.ViewModel.WindowContactDetailsViewModel(contactsManager);
            this.DataContext = this.viewModel;

            // Register for the ContactsDeleted event
            contactsManager.ContactsDeleted += ContactsManager_ContactsDeleted;

            // Initialize the ViewModel
            this.viewModel.Initialize();

            // Load the view with the specified contact
            this.viewModel.LoadInfo(contact);
        }

        /// <summary>
        /// Only a window that will update an existing contact reacts to deletions; a window adding
        /// a new contact stays open.
        /// </summary>
        private void ContactsManager_ContactsDeleted(object source, ContactsDeletedEventArgs e)
        {
            // Close only if this window view is going to perform 'update' operation upon saving 
            // the changes, and not 'insert' operation.
            if (this.viewModel.IsUpdateAction)
            {
                Deleted(e.Contacts);
            }
        }

        /// <summary>
        /// A null contact returns without showing anything. An open window is reused: it is
        /// retitled and cleared before the contact's data is applied.
        /// </summary>
        public static void ShowAddContact(Contact contact, Window owner)
        {
            // Verify that a contact was specified
            if (contact == null) return;

            // Obtain reference to the Contact details window
            WindowContactDetails windowContactDetails = WindowContactDetails.GetInstance();
            if (windowContactDetails == null)
            {
                windowContactDetails = WindowContactDetails.Create(null, owner);
            }

            // Set the window title to 'Add to Contacts'
            windowContactDetails.SetTitle(Utility.GetResourceString("String_LabelAddToContacts"));

            // Clear any data that was left there from a previous call
            windowContactDetails.viewModel.LoadInfo(null);

            // Load the display with the provided data
            windowContactDetails.viewModel.Update(contact);

            // Display the window
            windowContactDetails.Show();
        }

        /// <summary>
        /// Method for invoking contact details with another contact.
        /// Perform check to make sure that we are loading contact details
        /// with an another contact when the details window is open
        /// and currently being used for displaying search results.
        /// </summary>
        /// <param name="contact"></param>
        public void LoadInfo(Contact contact)
        {
            // Reset size of the window when loading with different contact
            this.Resizer.Width = Double.NaN;
            this.viewModel.LoadInfo(contact);
            // Brings a reused window to the front.
            this.Activate();
        }

        public void CloseIfSearchResult()
        {
            if (this.viewModel.IsSearchResult())
            {
                Close();
            }
        }

        /// <summary>
        /// Acts in the case of deleted contact.
        /// When other method calls this it indicates that a contact has been deleted from
        /// phone, make sure the updated data is refreshed, and make sure that this
        /// details window is closed instead, because the details view no longer be saved.
        /// </summary>
        public void Deleted(IEnumerable<Contact> contacts)
        {
            // Deleted contacts are matched to the shown one by Id only.
            if (this.viewModel.IsDeleted(contacts.Select<Contact, int>(c => c.Id).ToArray()))
            {
                // The notification can come from a thread other than the window's. Close must run
                // on the dispatcher thread, so such calls are queued with BeginInvoke.
                if (this.CheckAccess() == false)
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                                this.Close();
                                            }));
                }
                else
                {
                    this.Close();
                }
            }
        }

        public void SetTitle(string title)
        {
            this.viewModel.WindowTitle = title;
        }

        private void SetReadOnly(bool readOnly)
        {
            this.TextBoxDisplayName.IsReadOnly = readOnly;
            this.TextBoxFirstName.IsReadOnly = readOnly;
            this.TextBoxLastName.IsReadOnly = readOnly;
            this.TextBoxMiddleInitials.IsReadOnly = readOnly;
            this.TextBoxNickname.IsReadOnly = readOnly;
            this.TextBoxUserId.IsReadOnly = readOnly;
            this.TextBoxCompany.IsReadOnly = readOnly;
            this.TextBoxAddress.IsReadOnly = readOnly;
            this.TextBoxCity.IsReadOnly = readOnly;
            this.TextBoxState.IsReadOnly = readOnly;
            this.TextBoxZipCode.IsReadOnly = readOnly;
            this.TextBoxCountry.IsReadOnly = readOnly;
            this.TextBoxIM.IsReadOnly = readOnly;
            this.TextBoxWork.IsReadOnly = readOnly;
            this.TextBoxMobile.IsReadOnly = readOnly;
            this.TextBoxHome.IsReadOnly = readOnly;
            this.TextBoxEmail.IsReadOnly = readOnly;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Notify ViewModel of window close
            this.viewModel.Terminate();

            // Unregister from the ContactsDeleted event
            contactsManager.ContactsDeleted -= ContactsManager_ContactsDeleted;

            // Cleared last, after unsubscribing, so GetInstance returns null until Create runs
            // again.
            WindowContactDetails.instance = null;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Activates the owner while this window is closing.
            Utility.ActivateOwner(this);
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Taking focus away from the text box before Save lets edits that are committed on
            // lost focus reach the view model.
            ButtonOk.Focus();
            viewModel.Save();

            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            dorlanix.Help.Content.Open(ID.Window_Contact_Details);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                dorlanix.Help.Content.Open(ID.Window_Contact_Details);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the first render, once SizeToContent has given the window its real size.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With WindowStyle None the window has no system title bar, so a left-button drag
            // anywhere on it moves the window.
            DragMove();
        }

        /// <summary>
        /// Method to set the value in corresponding typeText.
        /// </summary>
        /// <param name="selectedItem">ComboBoxText</param>
        /// <param name="pTextBox">Corresponding TextBox</param>
        private void SetSelectedList(ComboBoxItem selectedItem,TextBox pTextBox)
        {
            // The item's displayed text is matched literally; any other text leaves the text box
            // unchanged.
            if (viewModel != null && selectedItem != null)
            {
                string comboText=selectedItem.Content.ToString();
                switch (comboText)
                {
                    case "Work":
                        pTextBox.Text = viewModel.Work.ToString();
                        break;
                    case "Mobile":
                        pTextBox.Text = viewModel.Mobile.ToString();
                        break;
                    case "Home":
                        pTextBox.Text = viewModel.Home.ToString();
                        break;
                    case "Home 2":
                        pTextBox.Text = viewModel.Home2.ToString();
                        break;
                    case "Fax":
                        pTextBox.Text = viewModel.Fax.ToString();
                        break;
                    case "Business":
                        pTextBox.Text = viewModel.Business.ToString();
                        break;
                    default:
                        break; 
                }
            }
        }

        private void ComboBoxWork_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // OriginalSource is cast directly, so the event must come from the ComboBox itself.
            var combobox = (ComboBox)e.OriginalSource;
            if (combobox!=null)
            {
                SetSelectedList((ComboBoxItem)combobox.SelectedItem, TextBoxWork);
            }
        }

        private void ComboBoxMobile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = (ComboBox)e.OriginalSource;
            if (combobox != null)
            {
                SetSelectedList((ComboBoxItem)combobox.SelectedItem, TextBoxMobile);
            }
        }

        private void ComboBoxHome_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = (ComboBox)e.OriginalSource;
            if (combobox != null)
            {
                SetSelectedList((ComboBoxItem)combobox.SelectedItem, TextBoxHome);
            }
        }
    }
}
