/*
 * Shows advanced contact search results in a sortable list view and lets the user call, email,
 * chat with, add, delete, VIP-mark or favourite the selected contact. Results arrive through the
 * contacts manager's AdvancedSearchResultUpdated event, which Initialize subscribes to and Dispose
 * unsubscribes from. The handler marshals onto the UI thread and fills an observable collection,
 * which becomes the list's ItemsSource once the control has loaded. Column visibility and order
 * come from a static list built once from user configuration. Clicking a header rebuilds a
 * multi-key sort list with the clicked field first and flips the direction on repeated clicks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Config;
using dorlanix.Controls;
using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlAdvancedSearchContacts.xaml
    /// </summary>
    public partial class UserControlAdvancedSearchContacts : UserControl, IDisposable
    {
        /// <summary>
        /// Bound as ListView.ItemsSource in UserControl_Loaded, so adding to or clearing it updates
        /// the list directly; it is also the count shown in the results label.
        /// </summary>
        private ObservableCollection<Contact> searchResultCollection = new ObservableCollection<Contact>();
        /// <summary>
        /// Null until Initialize runs; the VIP, favourite and Dispose paths dereference it, so
        /// Initialize must be called before any of them.
        /// </summary>
        private IContactsManager contactsManager;
        /// <summary>
        /// Static, so one column order is shared by every instance of this control; it holds
        /// configuration field keys such as "first_name", not Contact property names.
        /// </summary>
        private static List<String> listColumnOrder;
        /// <summary>
        /// Returns the live shared list, not a copy, so changes made by a caller reach every
        /// instance and the next RefreshListColumnOrder.
        /// </summary>
        public List<String> ListColumnOrder
        {
            get { return listColumnOrder; }
        }
        /// <summary>
        /// Together with lastDirection, this decides whether a header click starts a new ascending
        /// sort or toggles the direction of the current one.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection=ListSortDirection.Ascending;
        /// <summary>
        /// Contact property names used as SortDescription keys, most significant first;
        /// GenerateSortOrder rewrites it on each recognised header click.
        /// </summary>
        private List<String> sortProperties=new List<string>();
        
        /// <summary>
        /// Runs once, when the type is first used, so the column order reflects the configuration
        /// as it was at that moment; nothing in this class rebuilds the list later.
        /// </summary>
        static UserControlAdvancedSearchContacts()
        {
            listColumnOrder=new List<string>();
            // AppData may be null; that case, like a null or empty organizer array, falls through
            // to the four default columns.
            var fieldOrganizerList = UserConfigManager.AppData == null ? null : UserConfigManager.AppData.fieldOrganizerList;
            if (fieldOrganizerList != null && fieldOrganizerList.Length > 0)
            {
                for (int i = 0; i < fieldOrganizerList.Length; i++)
                {
                    // Configuration entries are added in array order, and that order becomes the
                    // on-screen column order in RefreshListColumnOrder.
                    listColumnOrder.Add(fieldOrganizerList[i].fieldName);
                }
            }
            else
            {
                // Default layout when nothing is configured: first name, last name, work phone and
                // email. Every other column stays hidden.
                listColumnOrder.Add("first_name");
                listColumnOrder.Add("last_name");
                listColumnOrder.Add("work_phone");
                listColumnOrder.Add("email_address");
            }
        }

        /// <summary>
        /// The key list set up here is the same one GenerateSortOrder rebuilds, so a first click on
        /// an unrecognised header still has a full set of keys to sort by.
        /// </summary>
        public UserControlAdvancedSearchContacts()
        {
            InitializeComponent();
            sortProperties.Clear();
            sortProperties.Add("FirstName");
            sortProperties.Add("LastName");
            sortProperties.Add("PrimaryWorkNumber");
            sortProperties.Add("IMAddress");
            sortProperties.Add("City");
            sortProperties.Add("PrimaryEmail");
            sortProperties.Add("Nickname");
            sortProperties.Add("PrimaryMobileNumber");
            sortProperties.Add("PrimaryHomeNumber");
            sortProperties.Add("MiddleInitials");
            sortProperties.Add("Company");
            sortProperties.Add("Department");
            sortProperties.Add("Address");
            sortProperties.Add("State");
            sortProperties.Add("ZipCode");
            sortProperties.Add("Country");
            sortProperties.Add("DataSource");
            sortProperties.Add("DisplayName");
        }

        /// <summary>
        /// Replaces any earlier sort with one SortDescription per key, all in the same direction.
        /// For example, a descending City sort makes City, then FirstName, then LastName and so on
        /// all descending, so ties break in reverse as well.
        /// </summary>
        private void Sort(List<String> sortBy, ListSortDirection direction)
        {
            ListView.Items.SortDescriptions.Clear();
            foreach (var sortProperty in sortBy)
            {
                var sd = new SortDescription(sortProperty, direction);
                ListView.Items.SortDescriptions.Add(sd);
            }
            // Re-applies the view so the new descriptions take effect at once.
            ListView.Items.Refresh();
        }

        /// <summary>
        /// Handles clicks that bubble up from any column header of the grid view.
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(
            object sender, RoutedEventArgs e)
        {
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            // The padding header is the filler area to the right of the last column. It has no
            // column, so clicks on it are ignored.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;
                // Reference comparison: a click on a different header always starts ascending, and
                // a second click on the same header reverses the last direction (ascending,
                // descending, ascending, and so on).
                if (headerClicked != lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    direction = lastDirection == ListSortDirection.Ascending ?
                      ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                // Maps the clicked column to its Contact property. Some keys differ from column
                // names, e.g. ColumnStreet sorts by "Address" and ColumnWorkNumber by
                // "PrimaryWorkNumber". A column with no branch leaves sortProperties as it was.
                if (headerClicked.Column == ColumnFirstName)
                {
                    GenerateSortOrder("FirstName", sortProperties);
                }
                else if (headerClicked.Column == ColumnLastName)
                {
                    GenerateSortOrder("LastName", sortProperties);
                }
                else if (headerClicked.Column == ColumnCity)
                {
                    GenerateSortOrder("City", sortProperties);
                }
                else if (headerClicked.Column == ColumnWorkNumber)
                {
                    GenerateSortOrder("PrimaryWorkNumber", sortProperties);
                }
                else if (headerClicked.Column == ColumnIMAddress)
                {
                    GenerateSortOrder("IMAddress", sortProperties);
                }
                else if (headerClicked.Column == ColumnEmailAddress)
                {
                    GenerateSortOrder("PrimaryEmail", sortProperties);
                }
                else if (headerClicked.Column == ColumnNickname)
                {
                    GenerateSortOrder("Nickname", sortProperties);
                }
                else if (headerClicked.Column == ColumnMobileNumber)
                {
                    GenerateSortOrder("PrimaryMobileNumber", sortProperties);
                }
                else if (headerClicked.Column == ColumnHomeNumber)
                {
                    GenerateSortOrder("PrimaryHomeNumber", sortProperties);
                }
                else if (headerClicked.Column == ColumnDisplayName)
                {
                    GenerateSortOrder("DisplayName", sortProperties);
                }
                else if (headerClicked.Column == ColumnMiddleInitials)
                {
                    GenerateSortOrder("MiddleInitials", sortProperties);
                }
                else if (headerClicked.Column == ColumnCompany)
                {
                    GenerateSortOrder("Company", sortProperties);
                }
                else if (headerClicked.Column == ColumnStreet)
                {
                    GenerateSortOrder("Address", sortProperties);
                }
                else if (headerClicked.Column == ColumnState)
                {
                    GenerateSortOrder("State", sortProperties);
                }
                else if (headerClicked.Column == ColumnZipcode)
                {
                    GenerateSortOrder("ZipCode", sortProperties);
                }
                else if (headerClicked.Column == ColumnCountry)
                {
                    GenerateSortOrder("Country", sortProperties);
                }
                else if (headerClicked.Column == ColumnDataSource)
                {
                    GenerateSortOrder("DataSource", sortProperties);
                }
                else if (headerClicked.Column == ColumnDepartment)
                {
                    GenerateSortOrder("Department", sortProperties);
                }

                // Sorts before the state is recorded, so the direction comparison above always
                // sees the previous click.
                Sort(sortProperties, direction);


                this.lastHeaderClicked = headerClicked;
                this.lastDirection = direction;

                // Swaps the clicked header's template for an arrow matching the new direction; the
                // templates are looked up in this control's resources and become null if the key
                // is missing.
                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate =
                      Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate =
                      Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }
            }
        }

        /// <summary>
        /// Rebuilds the full key list and moves the clicked column to the front, leaving the rest
        /// as tie-breakers in their fixed order. For example, "City" gives City, FirstName,
        /// LastName, PrimaryWorkNumber, IMAddress, PrimaryEmail, and so on.
        /// </summary>
        private void GenerateSortOrder(string columnName, List<string> sortProperties)
        {
            sortProperties.Clear();
            sortProperties.Add("FirstName");
            sortProperties.Add("LastName");
            sortProperties.Add("PrimaryWorkNumber");
            sortProperties.Add("IMAddress");
            sortProperties.Add("City");
            sortProperties.Add("PrimaryEmail");
            sortProperties.Add("Nickname");
            sortProperties.Add("PrimaryMobileNumber");
            sortProperties.Add("PrimaryHomeNumber");
            sortProperties.Add("MiddleInitials");
            sortProperties.Add("Company");
            sortProperties.Add("Department");
            sortProperties.Add("Address");
            sortProperties.Add("State");
            sortProperties.Add("ZipCode");
            sortProperties.Add("Country");
            sortProperties.Add("DataSource");
            sortProperties.Add("DisplayName");

            // Remove only drops the first match and returns false when the name is absent. The
            // Insert then still adds the name, so an unknown name would give a 19-key list.
            sortProperties.Remove(columnName);
            sortProperties.Insert(0, columnName);
        }

        /// <summary>
        /// LayoutUpdated fires often and on the UI thread, so both the empty-list placeholder and
        /// the count label stay current without touching the non-UI search event.
        /// </summary>
        private void ListView_LayoutUpdated(object sender, EventArgs e)
        {
            GridEmptyList.Visibility =
                ListView.HasItems ? Visibility.Collapsed : Visibility.Visible;

            // only update search result count text when layout updated
            //  because it will run on UI thread.
            var resultTextFormat =
                Utility.GetResourceString("String_LabelListingsFound").ToString();
            // The resource string is a format string with a {0} placeholder for the count; when it
            // is empty the label keeps its previous text.
            if (!string.IsNullOrEmpty(resultTextFormat))
            {
                TextBlockSearchCount.Text =
                    string.Format(resultTextFormat, searchResultCollection.Count);
            }
        }

        /// <summary>
        /// First hides all 18 columns, then shows and places only those whose configuration key is
        /// in listColumnOrder. Keys that are absent give IndexOf -1, so those columns stay hidden.
        /// </summary>
        public void RefreshListColumnOrder()
        {
            RemoveColumn(ColumnFirstName);
            RemoveColumn(ColumnLastName);
            RemoveColumn(ColumnCity);
            RemoveColumn(ColumnWorkNumber);
            RemoveColumn(ColumnIMAddress);
            RemoveColumn(ColumnEmailAddress);
            RemoveColumn(ColumnNickname);
            RemoveColumn(ColumnMiddleInitials);
            RemoveColumn(ColumnDisplayName);
            RemoveColumn(ColumnCompany);
            RemoveColumn(ColumnStreet);
            RemoveColumn(ColumnState);
            RemoveColumn(ColumnZipcode);
            RemoveColumn(ColumnCountry);
            RemoveColumn(ColumnDataSource);
            RemoveColumn(ColumnHomeNumber);
            RemoveColumn(ColumnMobileNumber);
            RemoveColumn(ColumnDepartment);

            // Each column moves to its configured index plus one. For example, with the default
            // order, first_name (index 0) goes to grid position 1 and email_address (index 3) to
            // position 4, so grid position 0 keeps whatever column the XAML put there.
            UpdateColumnPosition(ColumnFirstName, listColumnOrder.IndexOf("first_name"));
            UpdateColumnPosition(ColumnLastName, listColumnOrder.IndexOf("last_name"));
            UpdateColumnPosition(ColumnCity, listColumnOrder.IndexOf("city"));
            UpdateColumnPosition(ColumnWorkNumber, listColumnOrder.IndexOf("work_phone"));
            UpdateColumnPosition(ColumnIMAddress, listColumnOrder.IndexOf("im_address"));
            UpdateColumnPosition(ColumnEmailAddress, listColumnOrder.IndexOf("email_address"));
            UpdateColumnPosition(ColumnNickname, listColumnOrder.IndexOf("nickname"));
            UpdateColumnPosition(ColumnMiddleInitials, listColumnOrder.IndexOf("middle_initials"));
            UpdateColumnPosition(ColumnDisplayName, listColumnOrder.IndexOf("display_name"));
            UpdateColumnPosition(ColumnCompany, listColumnOrder.IndexOf("company"));
            UpdateColumnPosition(ColumnDepartment, listColumnOrder.IndexOf("department"));
            UpdateColumnPosition(ColumnStreet, listColumnOrder.IndexOf("street"));
            UpdateColumnPosition(ColumnState, listColumnOrder.IndexOf("state"));
            UpdateColumnPosition(ColumnZipcode, listColumnOrder.IndexOf("zipcode"));
            UpdateColumnPosition(ColumnCountry, listColumnOrder.IndexOf("country"));
            UpdateColumnPosition(ColumnDataSource, listColumnOrder.IndexOf("datasource"));
            UpdateColumnPosition(ColumnHomeNumber, listColumnOrder.IndexOf("home_number"));
            UpdateColumnPosition(ColumnMobileNumber, listColumnOrder.IndexOf("mobile_number"));
        }

        /// <summary>
        /// Hides a column by disabling and hiding its header and setting its width to 0; the column
        /// stays in GridView.Columns so it can be moved back later.
        /// </summary>
        private void RemoveColumn(GridViewColumn column)
        {
            var columnHeader = column.Header as GridViewColumnHeader;
            // Columns whose Header is not a GridViewColumnHeader object, such as a plain string,
            // are left untouched here and in UpdateColumnPosition.
            if (columnHeader != null)
            {
                columnHeader.IsEnabled = false;
                columnHeader.Visibility = Visibility.Hidden;
                column.Width = 0;
            }
        }

        /// <summary>
        /// An index of -1 means the field is not configured; the method then returns early and the
        /// column keeps the hidden state from RemoveColumn.
        /// </summary>
        private void UpdateColumnPosition(GridViewColumn column, int index)
        {
            if (index != -1)
            {
                var gridView = ListView.View as GridView;
                if (gridView == null) return;
                var columnHeader = column.Header as GridViewColumnHeader;
                if (columnHeader != null)
                {
                    columnHeader.IsEnabled = true;
                    columnHeader.Visibility = Visibility.Visible;
                    // Every shown column gets a fixed width of 100, whatever width it had before
                    // it was hidden.
                    column.Width = 100;
                    // ObservableCollection.Move takes the current index and the target index, so
                    // the target has to be within the column count or the call throws.
                    gridView.Columns.Move(gridView.Columns.IndexOf(column), index + 1);
                }
            }
        }

        /// <summary>
        /// Columns are placed before ItemsSource is set, so no rows are laid out under the full,
        /// unhidden column set.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshListColumnOrder();

            // set item source after ListView loaded so that we could
            //  do autosize of columns before showing actual data.
            ListView.ItemsSource = searchResultCollection;
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time until it reaches the ListViewItem that
        /// holds the element, and returns that row's Contact. It returns null if it reaches the
        /// root first or if the row content is not a Contact.
        /// </summary>
        private Contact GetContact(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
                return null;
            ListViewItem item = parent as ListViewItem;
            if (item != null)
            {
                return item.Content as Contact;
            }
            else
                return GetContact(parent);
        }

        /// <summary>
        /// The button's Tag holds the number to dial; a missing or blank tag does nothing. The
        /// contact name comes from the row that holds the button and is empty when there is no row.
        /// </summary>
        private void ButtonPhone_Click(object sender, RoutedEventArgs e)
        {
            ImageButton button = sender as ImageButton;
            if (button == null || string.IsNullOrWhiteSpace(button.Tag as string))
                return;
            var number = button.Tag as string;
            Contact contact = GetContact(button);
            string contactName = contact != null ? contact.DisplayName : "";
            // With private calls enabled, the user picks between a normal and a personal call from
            // a menu that opens below the button. The menu is rebuilt on each click and replaces
            // any earlier one.
            if (WindowLaunchPad.SparkConfig.EnablePrivateCalls)
            {
                ContextMenu contextMenu = new ContextMenu();

                MenuItem callItem = new MenuItem()
                {
                    Header = string.Format("{0}:  {1}",
                        FindResource("String_LabelCall"), number)
                };
                callItem.Click += (s, ev) =>
                {
                    // The number dialled is pulled from the clicked menu item by
                    // Utility.ExtractNumber, not from the captured button tag; only contactName is
                    // captured from this click.
                    this.Call(Utility.ExtractNumber(ev.OriginalSource), false, contactName);
                };
                MenuItem pcallItem = new MenuItem()
                {
                    Header = string.Format("{0}:  {1}",
                        FindResource("String_LabelPersonalCall"), number)
                };
                pcallItem.Click += (s, ev) =>
                {
                    // Same as the item above, but passes true for privateCall.
                    this.Call(Utility.ExtractNumber(ev.OriginalSource), true, contactName);
                };
                contextMenu.Items.Add(callItem);
                contextMenu.Items.Add(pcallItem);
                button.ContextMenu = contextMenu;
                ContextMenuService.SetPlacement(button, System.Windows.Controls.Primitives.PlacementMode.Bottom);
                button.ContextMenu.IsOpen = true;
            }
            else
            {
                Call(number, false, contactName);
            }
        }

        /// <summary>
        /// Empty or null numbers are dropped here, so callers may pass extraction results
        /// unchecked.
        /// </summary>
        private void Call(string number, bool privateCall, string contactName = "")
        {
            if (!string.IsNullOrEmpty(number))
            {
                WindowLaunchPad.MakeCall(number, privateCall, contactName);
            }
        }

        /// <summary>
        /// Tag holds the email address; nothing happens when it is missing or empty.
        /// </summary>
        private void ButtonEmail_Click(object sender, RoutedEventArgs e)
        {
            ImageButton button = sender as ImageButton;
            if (button != null)
            {
                String emailAddress = button.Tag as String;
                if (!String.IsNullOrEmpty(emailAddress))
                {
                    Utility.LaunchEmail(emailAddress);
                }
            }
        }

        /// <summary>
        /// Here the Tag holds the whole Contact, not a string; its number list is searched for the
        /// first entry that is an IM handle with valid data.
        /// </summary>
        private void ButtonChat_Click(object sender, RoutedEventArgs e)
        {
            ImageButton button = sender as ImageButton;
            if (button == null)
                return;
            Contact contact = button.Tag as Contact;
            if (contact == null)
                return;
            var imAddresses = contact.GetNumberList();
            if (imAddresses!=null)
            {
                foreach (var number in imAddresses)
                {
                    if (Contact.IsImHandle(number) && Contact.IsDataValid(number.data))
                    {
                        int reqId = WindowLaunchPad.GetInstance().StartInstantMessageSession(number);
                        // A request id of -1 or less means the session was not started. The loop
                        // then stops instead of trying the contact's other IM handles, so at most
                        // one handle is ever tried.
                        if (reqId > -1)
                        {
                            // The id is stored on the contact so a later response can be matched
                            // to this request.
                            contact.StartIMSessionRequestId = reqId;
                        }
                        else
                        {
                            break;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the add-contact dialog for the selected row, owned by the window that hosts this
        /// control.
        /// </summary>
        private void ButtonAddContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                Window window = Window.GetWindow(this);
                WindowContactDetails.ShowAddContact(selectedContact, window);
            }
        }

        private void ButtonRemoveContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                // Only a confirmed dialog sends the delete request; the engine is resolved through
                // the service locator and given the contact's Id.
                if (WindowMessageBox.Show(WindowAdvancedSearch.GetInstance(), "",
                    FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    var engine = ServiceLocator.Current.GetInstance<IEngine>();
                    engine.RequestDeleteContact(selectedContact.Id);
                }
            }
        }

        private void ButtonAddToVIPContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                // Only the final argument differs from ButtonRemoveFromVIPContact_Click, which
                // passes false.
                contactsManager.UpdateContact(selectedContact, selectedContact, false, null, true);
            }
        }

        private void ButtonRemoveFromVIPContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                // For enterprise contacts whose VIP and favourite flags differ (for example VIP
                // true and favourite false), the user must confirm first; when both flags are true
                // no prompt is shown. The same confirmation text as contact deletion is used.
                if (selectedContact.IsEnterprise)
                {
                    if ((selectedContact.IsVIP != selectedContact.IsFavorite))
                    {
                        if (!WindowMessageBox.Show(WindowAdvancedSearch.GetInstance(), "",
                            FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                        {
                            return;
                        }
                    }
                }
                contactsManager.UpdateContact(selectedContact, selectedContact, false, null, false);
            }
        }

        private void ButtonAddToFavoriteContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                // Passes true as the fourth argument; the remove handler below passes false in the
                // same position.
                contactsManager.UpdateContact(selectedContact, selectedContact, false, true);
            }
        }

        private void ButtonRemoveFromFavoriteContact_Click(object sender, RoutedEventArgs e)
        {
            Contact selectedContact = ListView.SelectedItem as Contact;
            if (selectedContact != null)
            {
                // Same confirmation rule as the VIP removal: only enterprise contacts whose VIP
                // and favourite flags differ are asked.
                if (selectedContact.IsEnterprise)
                {
                    if ((selectedContact.IsVIP != selectedContact.IsFavorite))
                    {
                        if (!WindowMessageBox.Show(WindowAdvancedSearch.GetInstance(), "",
                            FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                        {
                            return;
                        }
                    }
                }
                contactsManager.UpdateContact(selectedContact, selectedContact, false, false);
            }
        }


        /// <summary>
        /// Sets the visibility of the six action buttons from the selected contact; with no
        /// selection all six are collapsed.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Contact contact = ListView.SelectedItem as Contact;
            if (contact != null)
            {
                // Contacts that pass IsOneXContact never show add or remove. Enterprise ones show
                // one button of each toggle pair, e.g. a VIP non-favourite shows Remove from VIP
                // and Add to Favourites; non-enterprise ones show neither pair.
                if (Contact.IsOneXContact(contact))
                {
                    ButtonAddContact.Visibility = Visibility.Collapsed;
                    ButtonRemoveContact.Visibility = Visibility.Collapsed;
                    if (contact.IsEnterprise)
                    {
                        if (contact.IsVIP)
                        {
                            ButtonAddToVIPContact.Visibility = Visibility.Collapsed;
                            ButtonRemoveFromVIPContact.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ButtonAddToVIPContact.Visibility = Visibility.Visible;
                            ButtonRemoveFromVIPContact.Visibility = Visibility.Collapsed;
                        }
                        if (contact.IsFavorite)
                        {
                            ButtonAddToFavoriteContact.Visibility = Visibility.Collapsed;
                            ButtonRemoveFromFavoriteContact.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ButtonAddToFavoriteContact.Visibility = Visibility.Visible;
                            ButtonRemoveFromFavoriteContact.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        ButtonAddToVIPContact.Visibility = Visibility.Collapsed;
                        ButtonRemoveFromVIPContact.Visibility = Visibility.Collapsed;
                        ButtonAddToFavoriteContact.Visibility = Visibility.Collapsed;
                        ButtonRemoveFromFavoriteContact.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // For other contacts, an Id above 0 shows Remove and anything else shows Add,
                    // and the VIP and favourite buttons are always hidden.
                    if (contact.Id > 0)
                    {
                        ButtonAddContact.Visibility = Visibility.Collapsed;
                        ButtonRemoveContact.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ButtonAddContact.Visibility = Visibility.Visible;
                        ButtonRemoveContact.Visibility = Visibility.Collapsed;
                    }

                    ButtonAddToVIPContact.Visibility = Visibility.Collapsed;
                    ButtonRemoveFromVIPContact.Visibility = Visibility.Collapsed;
                    ButtonAddToFavoriteContact.Visibility = Visibility.Collapsed;
                    ButtonRemoveFromFavoriteContact.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                ButtonAddContact.Visibility = Visibility.Collapsed;
                ButtonRemoveContact.Visibility = Visibility.Collapsed;
                ButtonAddToVIPContact.Visibility = Visibility.Collapsed;
                ButtonRemoveFromVIPContact.Visibility = Visibility.Collapsed;
                ButtonAddToFavoriteContact.Visibility = Visibility.Collapsed;
                ButtonRemoveFromFavoriteContact.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Called on a worker thread, it re-posts itself to the dispatcher with the same arguments
        /// and returns, so the collection bound to the ListView is only changed on the UI thread.
        /// </summary>
        private void ContactsManager_AdvancedSearchResultUpdated(object sender, SearchResultEventArgs e)
        {
            // will be raised in non-UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                    new EventHandler<SearchResultEventArgs>(ContactsManager_AdvancedSearchResultUpdated),
                    sender, e);
                return;
            }

            // ResultCleared and ResponseReceived both start a fresh list; any other action appends
            // to the current results.
            if (e.Action == SearchAction.ResultCleared || e.Action == SearchAction.ResponseReceived)
            {
                searchResultCollection.Clear();
            }

            if (e.Contacts != null)
            {
                foreach (var c in e.Contacts)
                {
                    // Contains uses the contact's equality, so a contact already shown is skipped;
                    // for example, a ResponseReceived with [A, B] followed by an append of [B, C]
                    // leaves A, B and C.
                    if (!searchResultCollection.Contains(c))
                    {
                        searchResultCollection.Add(c);
                    }
                }
            }
        }

        /// <summary>
        /// Throws on null. It must be called once before the control is used, because it both
        /// stores the manager and subscribes to search results.
        /// </summary>
        public void Initialize(IContactsManager contactsManager)
        {
            if (contactsManager == null)
                throw new ArgumentNullException("contactsManager");

            this.contactsManager = contactsManager;
            this.contactsManager.AdvancedSearchResultUpdated += ContactsManager_AdvancedSearchResultUpdated;
        }

        #region IDisposable Members

        /// <summary>
        /// Only unsubscribes from the manager; calling it before Initialize dereferences a null
        /// field.
        /// </summary>
        public void Dispose()
        {
            contactsManager.AdvancedSearchResultUpdated -= ContactsManager_AdvancedSearchResultUpdated;
        }

        #endregion
        /// <summary>
        /// The list is 133 units shorter than the given size, e.g. 600 gives a height of 467. A
        /// size below 133 gives a negative Height, which WPF rejects.
        /// </summary>
        public void UpdateSize(double newSize)
        {
            ListView.Height = newSize-133;
        }
    }
}
