/*
 * Lets the user search contacts by several fields at once. Create keeps one shared window attached
 * to an owner and shows the directory source items enabled in Configuration; Window_Closed clears
 * that instance so the next Create builds a new window. The constructor resolves IContactsManager
 * through the service locator, subscribes to its advanced-search progress event and hands it to
 * the results list. Search turns each filled field into a key/value pair and calls SearchAdvanced
 * with a source string, while the progress events switch the cursor between busy and normal. On
 * closing, results are cleared, the list is disposed and the handler is detached.
 */
using Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.ViewModel;
using dorlanix.Info.Contacts;
using String = System.String;
using System.Windows;
using dorlanix.Controls;
using Microsoft.Win32;
using System.IO;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowAdvancedSearch.xaml
    /// </summary>
    public partial class WindowAdvancedSearch : Window
    {
        #region Instance
        /// <summary>
        /// Shared window, or null when none is open; set only by Create and cleared when the window
        /// closes.
        /// </summary>
        static WindowAdvancedSearch instance = null;
        public static WindowAdvancedSearch GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// Owner and startup location are set only when a new window is built, so later calls
        /// return the existing window with its first owner. Source visibility is applied on every
        /// call: with both sources enabled both items are visible and the public directory item is
        /// selected; with only LotusNotesContacts enabled, that item is selected instead.
        /// </summary>
        public static WindowAdvancedSearch Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowAdvancedSearch();
                //Set Owner of the window
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            //Display  search combobox values as configured
            if (SparkConfig.GaldeviaSearchDirectory == true)
            {
                instance.ComboBoxPublicDirectory.Visibility = Visibility.Visible;
                instance.ComboBoxPublicDirectory.IsSelected = true;
            }
            if (SparkConfig.LotusNotesContacts == true)
            {
                instance.ComboBoxLotusNotesContacts.Visibility = Visibility.Visible;
                if (SparkConfig.GaldeviaSearchDirectory == false)
                    instance.ComboBoxLotusNotesContacts.IsSelected = true;
            }
            return instance;
        }
        private static Configuration SparkConfig
        {
            get => Configuration.Instance;
        }
        private WindowAdvancedSearch()
        {
            InitializeComponent();
            // ServiceLocator.Current must already be set when the first Create runs.
            this.contactsManager = ServiceLocator.Current.GetInstance<IContactsManager>();
            this.contactsManager.AdvancedSearchResultUpdated += new System.EventHandler<SearchResultEventArgs>(ContactsManager_AdvancedSearchResultUpdated);
            AdvancedSearchContacts.Initialize(contactsManager);
            this.windowViewModel = new WindowAdvancedSearchViewModel();
            // Fields receives the field returned by AddSearchField, giving the form its first
            // search row.
            UserControlSearchFieldViewModel field = windowViewModel.AddSearchField();
            windowViewModel.Fields.Add(field);
            this.DataContext = windowViewModel;
        }
        #endregion

        #region Event handlers
        public IContactsManager contactsManager;
        public WindowAdvancedSearchViewModel windowViewModel;

        private void ContactsManager_AdvancedSearchResultUpdated(object sender, SearchResultEventArgs e)
        {
            // The event can arrive off the UI thread; the handler re-posts itself to the
            // dispatcher with the same arguments and returns, so the cursor is only ever changed
            // on the UI thread.
            if (!this.CheckAccess()) // If calling from a non-UI thread
            {
                this.Dispatcher.BeginInvoke(new System.EventHandler<SearchResultEventArgs>(this.ContactsManager_AdvancedSearchResultUpdated), sender, e);
                return;
            }

            // RequestSent shows the AppStarting cursor until ResponseReceived restores the arrow;
            // any other action leaves the cursor unchanged.
            switch (e.Action)
            {
                case SearchAction.RequestSent:
                    this.Cursor = Cursors.AppStarting;
                    break;
                case SearchAction.ResponseReceived:
                    this.Cursor = Cursors.Arrow;
                    break;
                default:
                    break;
            }

        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Clearing the static lets the next Create build a fresh window rather than return a
            // closed one.
            instance = null;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            contactsManager.ClearAll(false, false, true);
            AdvancedSearchContacts.Dispose();
            // A new delegate works for removal because delegates compare equal by target and
            // method, so this detaches the constructor's handler and the manager stops referencing
            // this window.
            contactsManager.AdvancedSearchResultUpdated -= new EventHandler<SearchResultEventArgs>(this.ContactsManager_AdvancedSearchResultUpdated);
            
        }
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            dorlanix.Help.Content.Open(dorlanix.Help.ID.Window_Advanced_Search);
        }
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Stays false until the first render, so size changes during initial layout are not passed
        /// to the results list.
        /// </summary>
        bool contentRendered = false;
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (contentRendered)
            {
                if (e.HeightChanged)
                {
                    // Only height changes are forwarded, but the event is marked handled for any
                    // size change after the first render.
                    AdvancedSearchContacts.UpdateSize(e.NewSize.Height);
                }
                e.Handled = true;
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.contentRendered = true;
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        #region FieldOrganizer Button
        /// <summary>
        /// Raised by the organiser view model after the user reorders fields; the results list then
        /// rereads its column order.
        /// </summary>
        void viewModel_FieldOrderUpdated()
        {
            AdvancedSearchContacts.RefreshListColumnOrder();
        }

        private void Button_FieldOrganizer_Click(object sender, RoutedEventArgs e)
        {
            //Send the list of dipslayed fields to the viewModel
            WindowFieldOrganiserViewModel viewModel = new WindowFieldOrganiserViewModel(this.AdvancedSearchContacts.ListColumnOrder);
            // Each click builds a new view model from the current column order and subscribes this
            // window to its FieldOrderUpdated event.
            WindowFieldOrganiser window = WindowFieldOrganiser.Create(this);
            window.DataContext = viewModel;
            viewModel.FieldOrderUpdated += new WindowFieldOrganiserViewModel.FieldOrderUpdatedEvent(this.viewModel_FieldOrderUpdated);
            window.Show();
        }
        #endregion FieldOrganizer Button

        #region Search Button
        public void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            this.Search();
        }

        /// <summary>
        /// Each field's selected label is compared with localized resource strings, so matching
        /// follows the current UI language. Rows with an empty value, or a label matching none of
        /// the ten, are skipped. Dictionary.Add throws ArgumentException if two filled rows map to
        /// the same key, for example two rows both set to the first-name label.
        /// </summary>
        private void Search()
        {
            //Create the query
            string source = String.Empty;
            Dictionary<string, string> queryDictionary = new Dictionary<string, string>();
            foreach (UserControlSearchFieldViewModel field in this.windowViewModel.Fields)
            {
                if (!String.IsNullOrEmpty(field.FieldValue))
                {
                    if (field.SelectedField == Utility.GetResourceString("String_LabelFirst"))
                    {
                        queryDictionary.Add("firstName", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelLast"))
                    {
                        queryDictionary.Add("lastName", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelWorkNumber"))
                    {
                        queryDictionary.Add("work", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelIMAddress"))
                    {
                        queryDictionary.Add("IMID", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelCity"))
                    {
                        queryDictionary.Add("city", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelEmailAddress"))
                    {
                        queryDictionary.Add("mail", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelDepartment"))
                    {
                        queryDictionary.Add("department", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelMobileNumber"))
                    {
                        queryDictionary.Add("mobile", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelHomeNumber"))
                    {
                        queryDictionary.Add("home", field.FieldValue);
                    }
                    else if (field.SelectedField == Utility.GetResourceString("String_LabelDisplayName"))
                    {
                        queryDictionary.Add("displayName", field.FieldValue);
                    }
                }
            }
            // Any selection other than the LotusNotesContacts item, including the public directory
            // item or no selection at all, sends the source "LDAP".
            if ((ComboBoxItem)sourceCombobox.SelectedItem == this.ComboBoxLotusNotesContacts)
            {
                source = "LOTUS";
            }
            else
            {
                source = "LDAP";
            }

            //Search the directory
            if (queryDictionary.Count > 0)
            {
                contactsManager.SearchAdvanced(queryDictionary, source);
                
            }
        }
        #endregion Search Button
        #region AutoSearch Timer
        /// <summary>
        /// Reuses Search, so a timer tick sends the same query and source the Search button would.
        /// </summary>
        private void SearchTimer_Tick(object sender, RoutedEventArgs e)
        {
           this.Search();
        }
        #endregion AutoSearch Timer
    }
}
