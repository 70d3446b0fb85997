/*
 * Shows the user's contacts, favourites, VIPs or search results in one sortable, groupable
 * ListView, fed by events from an IContactsManager. Manager and settings events can arrive on any
 * thread, so each handler re-posts itself to the dispatcher before it touches the shared
 * collections. The contact collection's default view is shared by the All, Personal, VIP and
 * Favorites choices, and each choice only swaps its filter. Context menus and drag and drop act on
 * ListView.SelectedItem and forward changes to the manager or the engine. Initialize must run
 * before any events arrive, and the Loaded handler then applies the first list choice and sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Session;
using CommonServiceLocator;
using System.Windows.Threading;
using dorlanix.Controls;
using dorlanix.ViewModel;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix
{
    public partial class UserControlContacts : UserControl
    {
        /// <summary>
        /// Recomputed after each layout pass in ListView_LayoutUpdated. It is true only while the
        /// list has items and search results are not shown, and Group() applies groupDescription
        /// only while it is true.
        /// </summary>
        private bool contactGroupsEnabled = false;
        /// <summary>
        /// Holds every contact reported by ContactsUpdated, without duplicates, and loses them only
        /// through ContactsDeleted. Its default view is shared by the All, Favorites, Personal and
        /// VIP choices, so setting a filter for one choice replaces the previous one.
        /// </summary>
        private readonly ObservableCollection<Contact> contactsCollection = new ObservableCollection<Contact>();
        /// <summary>
        /// Contents of the latest search. SearchResultUpdated empties it when results are cleared
        /// or a new response arrives, and appends to it otherwise.
        /// </summary>
        private readonly ObservableCollection<Contact> searchResultCollection = new ObservableCollection<Contact>();
        /// <summary>
        /// Groups in the order of the last ContactGroupsUpdated event. Menus, drops and expanders
        /// look groups up here by display name, and a drop on the ungrouped header uses the last
        /// element's order.
        /// </summary>
        private List<ContactsGroup> contactGroups = new List<ContactsGroup>();
        /// <summary>
        /// Mirrors the ListView selection through ListView_SelectionChanged. The delete handler
        /// counts it to choose between a single delete and a bulk delete.
        /// </summary>
        private List<Contact> selectedItems = new List<Contact>();
        private IContactsManager contactsManager;
        /// <summary>
        /// The combo box items are created once and re-added by BuildListOptions and
        /// BuildSortOptions. The selection handlers compare the selected item against these exact
        /// instances by reference.
        /// </summary>
        ComboBoxItem comboBoxItemFavorites = new ComboBoxItem()
        {
            Name = "ComboBoxItemFavorites"
        };
        ComboBoxItem comboBoxItemPersonal = new ComboBoxItem()
        {
            Name = "ComboBoxItemPersonal"
        };
        ComboBoxItem comboBoxItemSearchResults = new ComboBoxItem()
        {
            Name = "ComboBoxItemSearchResults"
        };
        ComboBoxItem comboBoxItemAll = new ComboBoxItem()
        {
            Name = "ComboBoxItemAll"
        };
        ComboBoxItem comboBoxItemVip = new ComboBoxItem()
        {
            Name = "ComboBoxItemVip"
        };
        ComboBoxItem comboBoxItemFirstName = new ComboBoxItem()
        {
            Name = "ComboBoxItemFirstName"
        };
        ComboBoxItem comboBoxItemLastName = new ComboBoxItem()
        {
            Name = "ComboBoxItemLastName"
        };
        ComboBoxItem comboBoxItemPresence = new ComboBoxItem()
        {
            Name = "ComboBoxItemPresence"
        };

        /// <summary>
        /// Header sorting state. Clicking the same header again flips the direction, and the sort
        /// combo box reuses _lastDirection so that changing the sort field keeps the current
        /// direction.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Null when no groups exist. Otherwise it is rebuilt on every group update, with each
        /// group name listed in GroupNames so that WPF creates that group even when it has no
        /// contacts.
        /// </summary>
        private GroupDescription groupDescription;
        /// <summary>
        /// Set only by SetSelectedList, and true only while the search results item is selected. It
        /// disables grouping and drives the visibility of the clear-results button.
        /// </summary>
        public bool searchResultsVisible = false;

        /// <summary>
        /// Property names turned into SortDescriptions in this order, so the first entry is the
        /// primary key. The default order matches comboBoxItemLastName, which BuildSortOptions
        /// preselects.
        /// </summary>
        private List<string> _sortProperties = new List<string>() { "LastName", "FirstName", "DataSource" };

        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        /// <summary>
        /// Drag-gesture state. The left-button press records the point, and the flag is cleared on
        /// button release or once a drag starts, so one press can start at most one drag.
        /// </summary>
        private Point startPosition;
        /// <summary>
        /// Format and payload of the last drop. They are kept only while the call-transfer menu is
        /// open, because menuItemNumberTrans_Click reads them. Every other drop path clears them.
        /// </summary>
        private string dragDataType;
        private object dragData;
        private bool startPositionSet;
        /// <summary>
        /// Remembers the source column's width while the column is collapsed to zero, so that
        /// showing the column again restores it. The value 100 is only used until the first hide.
        /// </summary>
        private double sourceColumnWidth = 100;

        /// <summary>
        /// Expander open states keyed by group id, or by the localized other-contacts label for the
        /// ungrouped section. ExpandedState_Loaded reapplies them whenever a refresh recreates the
        /// group containers.
        /// </summary>
        private Dictionary<string, bool> expandedStates = new Dictionary<string, bool>();
        /// <summary>
        /// Used both as a key in expandedStates and as the header text that identifies the
        /// ungrouped expander, so it has to match the label the template displays.
        /// </summary>
        private string groupNameOtherContacts = Utility.GetResourceString("String_LabelOtherContacts");

        public UserControlContacts()
        {
            // Only builds the XAML tree here. Manager subscriptions and the Show options wait for
            // Initialize.
            InitializeComponent();

            _lastDirection = ListSortDirection.Ascending;
        }

        public void Initialize()
        {
            // Must run before contacts events are expected, because the handlers, BuildMenu and
            // the drop code all use contactsManager.
            contactsManager = ServiceLocator.Current.GetInstance<IContactsManager>();

            contactsManager.ContactsUpdated += ContactsManager_ContactsUpdated;
            contactsManager.ContactsDeleted += ContactsManager_ContactsDeleted;
            contactsManager.ContactGroupsUpdated += ContactsManager_ContactGroupsUpdated;
            contactsManager.SearchResultUpdated += ContactsManager_SearchResultUpdated;

            WindowLaunchPad.SparkConfig.SettingsUpdated += SparkConfig_SettingsUpdated;

            // With presence disabled, the message column is collapsed to zero width and its header
            // disabled, instead of being removed from the GridView.
            if (!WindowLaunchPad.SparkConfig.EnablePresence)
            {
                ColumnHeaderMessage.IsEnabled = false;
                ColumnMessage.Width = 0;
            }
            
            // Fills the Show combo box and binds the ListView to contactsCollection. It also
            // selects All, which raises the Show selection handler.
            BuildListOptions();
        }

        private void ContactsManager_ContactsUpdated(object sender, ContactsUpdatedEventArgs e)
        {
            // If the event came from a non-UI thread, the same handler is queued on the dispatcher
            // with the same arguments and this call returns. The bound ObservableCollection is
            // therefore only changed on the UI thread, and the body does not run twice.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler<ContactsUpdatedEventArgs>(ContactsManager_ContactsUpdated), new object[] { sender, e });
                return;
            }

            if (e.Contacts != null)
            {
                foreach (Contact contact in e.Contacts)
                {
                    // Contains relies on Contact equality, so an already listed contact is kept as
                    // it is and not replaced. The refresh below re-runs filter, sort and grouping,
                    // so changed properties of that contact still take effect.
                    if (!contactsCollection.Contains(contact))
                    {
                        contactsCollection.Add(contact);
                    }
                }
                {
                    // Refreshes the shared default view that the All, Favorites, Personal and VIP
                    // choices filter.
                    ICollectionView view = CollectionViewSource.GetDefaultView(contactsCollection);
                    view.Refresh();
                }
            }
        }

        private void ContactsManager_ContactsDeleted(object sender, ContactsDeletedEventArgs e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler<ContactsDeletedEventArgs>(ContactsManager_ContactsDeleted), new object[] { sender, e });
                return;
            }

            if (e.Contacts != null)
            {
                foreach (Contact contact in e.Contacts)
                {                
                    // Removing a contact that is not listed is harmless, because
                    // ObservableCollection.Remove just returns false.
                    contactsCollection.Remove(contact);
                }
            }
        }

        private void ContactsManager_ContactGroupsUpdated(object sender, ContactGroupsUpdatedEventArgs e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler<ContactGroupsUpdatedEventArgs>(ContactsManager_ContactGroupsUpdated), new object[] { sender, e });
                return;
            }

            // Every group update rebuilds grouping from scratch. An empty group list leaves
            // groupDescription null, so Group() then removes grouping from the list.
            if (e != null)
            {
                contactGroups.Clear();
                groupDescription = null;

                if (e.ContactGroups.Any())
                {
                    // Contacts are bucketed by their GroupName property. The explicit GroupNames
                    // entries keep empty groups visible in the order they were received.
                    groupDescription = new PropertyGroupDescription("GroupName");
                    foreach (ContactsGroup contactsGroup in e.ContactGroups)
                    {
                        contactGroups.Add(contactsGroup);
                        groupDescription.GroupNames.Add(contactsGroup.name);
                    }
                    
                    // Walks backwards because RemoveExpandedState shrinks the dictionary while
                    // ElementAt reads it by index, so earlier indices stay valid. Saved states for
                    // groups that no longer exist are dropped. The other-contacts entry survives
                    // because RemoveExpandedState refuses it, and no pruning happens when the
                    // update contains no groups.
                    for (int i = expandedStates.Count - 1; i >= 0; i--)
                    {
                        string expandedStateId = expandedStates.ElementAt(i).Key;
                        ContactsGroup existingGroup = e.ContactGroups.FirstOrDefault(f => f.id == expandedStateId);
                        if (existingGroup == null)
                        {
                            RemoveExpandedState(expandedStateId);
                        }
                    }
                }

                // Applies the new description, or none, and refreshes the ListView.
                Group();
            }
        }

        private void ContactsManager_SearchResultUpdated(object sender, SearchResultEventArgs e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler<SearchResultEventArgs>(ContactsManager_SearchResultUpdated), new object[] { sender, e });
                return;
            }

            // A cleared result and a fresh response both start from an empty list. Other actions,
            // such as RequestSent, add to whatever is already there.
            if (e.Action == SearchAction.ResultCleared || e.Action == SearchAction.ResponseReceived)
            {
                searchResultCollection.Clear();
            }

            if (e.Contacts != null)
            {
                foreach (Contact contact in e.Contacts)
                {
                    if (!searchResultCollection.Contains(contact))
                    {
                        searchResultCollection.Add(contact);
                    }
                }
            }

            // Shows the busy cursor while a request is pending. On a response it restores the
            // arrow and switches the pane to the search results.
            switch (e.Action)
            {
                case SearchAction.RequestSent:
                    {
                        WindowLaunchPad.GetInstance().Cursor = Cursors.AppStarting;
                        break;
                    }
                case SearchAction.ResponseReceived:
                    {
                        WindowLaunchPad.GetInstance().Cursor = Cursors.Arrow;
                        ShowSearchResultsList();
                        break;
                    }
            }
        }

        /// <summary>
        /// SettingsUpdated carries no arguments, so the re-post uses a SettingsUpdatedEvent
        /// delegate at normal priority instead of an EventHandler.
        /// </summary>
        void SparkConfig_SettingsUpdated()
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SettingsUpdatedEvent(SparkConfig_SettingsUpdated));
                return;
            }

            WindowLaunchPad launchPad = WindowLaunchPad.GetInstance();

            // A null licence state means unknown and does nothing. Only a true value refreshes the
            // rows, so their templates re-evaluate and pick up the licence change.
            bool? videoIsLicensed = launchPad.IsVideoLicensed();
            if (videoIsLicensed != null)
            {
                if (launchPad.IsVideoLicensed().Value)
                {
                    ListView.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Runs after Initialize has selected All. It applies the selected list, fills the sort
        /// options, and sorts with the current field order and direction.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetSelectedList((ComboBoxItem)ComboBoxShow.SelectedItem);
            BuildSortOptions();
            Sort(_sortProperties, _lastDirection);
        }

        /// <summary>
        /// Builds the transfer menu for a call session dropped on a contact, or returns null when
        /// there is nothing to offer; UserControl_Drop treats null as a rejected drop. It lists one
        /// submenu item per labelled, valid number of the selected contact, which DragOver selected
        /// while hovering. Each header has the form "label:  number", which GetNumberFromLabel
        /// later parses back.
        /// </summary>
        public ContextMenu BuildDragDropContextMenu()
        {
            if (dragDataType != null && dragData != null)
            {
                bool numberAdded = false;

                // Call-session payloads must pass the launch pad's validity check before any menu
                // is built.
                if (dragDataType.Equals(WindowLaunchPad.DataTypeCallSessionData))
                {
                    dorlanix.Session.CallSessionData data = dragData as dorlanix.Session.CallSessionData;
                    if (!WindowLaunchPad.IsDropCallDataValid(data))
                    {
                        return null;
                    }
                }

                bool addedTransferMenuItem = true;

                ContextMenu cMenu = new ContextMenu();
                MenuItem transferDirectMenu = new MenuItem();

                // Falls back to the literal text when the resource lookup finds nothing.
                object objTransfer = TryFindResource("String_ButtonTransfer");
                if (objTransfer == null)
                {
                    objTransfer = "Transfer";
                }
                transferDirectMenu.Header = objTransfer.ToString();
                cMenu.Items.Add(transferDirectMenu);
                // Closing clears this.ContextMenu, so the transfer menu does not come back later
                // as the control's ordinary right-click menu.
                cMenu.Closed += cMenu_Closed;

                if (addedTransferMenuItem)
                {
                    // The transfer target is the currently selected row, so a drop with no
                    // selected contact yields no menu.
                    Contact info = ListView.SelectedItem as Contact;
                    if (info == null)
                    {
                        return null;
                    }

                    ContactNumber[] array = info.GetNumberList();
                    if (array != null && array.Length > 0)
                    {
                        foreach (ContactNumber number in array)
                        {
                            if (number == null)
                            {
                                continue;
                            }

                            string header = GetLabelFromNumber(number, this);
                            // Numbers whose type GetLabelFromNumber does not handle get an empty
                            // label and are skipped, as are numbers with invalid data. For
                            // example, a MOBILE entry 5551234 whose label resource reads Mobile
                            // becomes "Mobile:  5551234".
                            if (header != "" && Contact.IsDataValid(number.data))
                            {
                                header = string.Format("{0}:  {1}", header, number.data);

                                MenuItem child = new MenuItem();
                                child.Header = header;
                                child.Click += new RoutedEventHandler(menuItemNumberTrans_Click);
                                transferDirectMenu.Items.Add(child);
                                numberAdded = true;
                            }
                        }
                    }

                    // If no number qualifies, the whole menu is discarded, so the drop clears its
                    // drag state.
                    if (!numberAdded)
                    {
                        return null;
                    }
                }

                return cMenu;
            }

            return null;
        }

        /// <summary>
        /// Cuts the label back to the bare number by removing everything up to and including the
        /// colon and two spaces. For example, "Mobile:  5551234" finds the separator at index 6, so
        /// the first 9 characters are removed, leaving "5551234".
        /// </summary>
        private string GetNumberFromLabel(string label)
        {
            if (label == null)
            {
                return null;
            }

            int startIdx = label.IndexOf(":  ");
            return label.Remove(0, startIdx + 3);
        }

        private void menuItemNumberTrans_Click(object sender, RoutedEventArgs e)
        {
            // Acts only while the drop state still holds a call session, because a transfer needs
            // that session's connection details.
            if (dragDataType != null && dragData != null && dragDataType.Equals(WindowLaunchPad.DataTypeCallSessionData))
            {
                MenuItem item = (MenuItem)e.OriginalSource;
                string number = item.Header as String;
                number = GetNumberFromLabel(number);

                dorlanix.Session.CallSessionData session = dragData as dorlanix.Session.CallSessionData;

                // Does not ask for a transfer to the address the session is already connected to.
                if (number != null
                    && session != null
                    && !number.Equals(session.address))
                {
                    // The engine performs the transfer. It gets the session's connection id, the
                    // chosen number, and the session's line appearance.
                    engine.RequestSessionTransfer(session.connectionId, number, session.lineAppearanceId);
                }
            }
        }

        private void cMenu_Closed(object sender, RoutedEventArgs e)
        {
            this.ContextMenu = null;
        }

        /// <summary>
        /// With IsOneXpsUsed the Show list offers All, My Contacts, VIP and Favorites. Otherwise
        /// the All item is relabelled My Contacts and only Favorites follows it. Search results
        /// always comes last.
        /// </summary>
        private void BuildListOptions()
        {
            ComboBoxShow.Items.Clear();

            if (EndpointManager.IsOneXpsUsed)
            {
                ComboBoxShow.Items.Add(comboBoxItemAll);
                comboBoxItemAll.SetResourceReference(ContentControl.ContentProperty, "String_LabelAll");
                ComboBoxShow.Items.Add(comboBoxItemPersonal);
                comboBoxItemPersonal.SetResourceReference(ContentControl.ContentProperty, "String_LabelMyContacts");
                ComboBoxShow.Items.Add(comboBoxItemVip);
                comboBoxItemVip.SetResourceReference(ContentControl.ContentProperty, "String_LabelVIP");
                ComboBoxShow.Items.Add(comboBoxItemFavorites);
                comboBoxItemFavorites.SetResourceReference(ContentControl.ContentProperty, "String_LabelFavorites");
            }
            else
            {
                ComboBoxShow.Items.Add(comboBoxItemAll);
                comboBoxItemAll.SetResourceReference(ContentControl.ContentProperty, "String_LabelMyContacts");
                ComboBoxShow.Items.Add(comboBoxItemFavorites);
                comboBoxItemFavorites.SetResourceReference(ContentControl.ContentProperty, "String_LabelFavorites");
            }
            
            ComboBoxShow.Items.Add(comboBoxItemSearchResults);
            comboBoxItemSearchResults.SetResourceReference(ContentControl.ContentProperty, "String_LabelSearchResults");

            // Selecting All here raises ComboBoxShow_SelectionChanged. SetSelectedList returns
            // early if ListView or TextBlockEmptyList is still null.
            comboBoxItemAll.IsSelected = true;

            // An ItemsControl bound to a collection uses that collection's default view, which is
            // the same view SetSelectedList later filters and assigns.
            ListView.ItemsSource = contactsCollection;
        }

        /// <summary>
        /// Preselecting last name raises ComboBoxSort_SelectionChanged. That handler writes
        /// LastName, FirstName, DataSource into _sortProperties and sorts.
        /// </summary>
        private void BuildSortOptions()
        {
            ComboBoxSort.Items.Clear();

            ComboBoxSort.Items.Add(comboBoxItemFirstName);
            ComboBoxSort.Items.Add(comboBoxItemLastName);
            comboBoxItemFirstName.SetResourceReference(ContentControl.ContentProperty, "String_LabelFirst");
            comboBoxItemLastName.SetResourceReference(ContentControl.ContentProperty, "String_LabelLast");

            comboBoxItemLastName.IsSelected = true;
        }

        /// <summary>
        /// Builds the right-click menu for one contact. A null contact gets an empty menu.
        /// Otherwise the menu starts with the communication item, continues with kind-specific
        /// items, then Show details, and then group items when they apply.
        /// </summary>
        private ContextMenu BuildMenu(Contact contact)
        {
            ContextMenu contextMenu = new ContextMenu();
            bool isRealContact = false;

            if (contact == null)
            {
                return contextMenu;
            }

            bool dtmfEnabled = false;
            if (WindowLaunchPad.GetInstance() != null && WindowLaunchPad.GetInstance().IsSendAsDTMFEnabled())
            {
                dtmfEnabled = true;
            }

            // A negative Id triggers a lookup for a matching stored contact. If one is found, the
            // menu is built for it, and isRealContact suppresses the delete and group items.
            if (contact.Id < 0)
            {
                Contact oneXContact = contactsManager.GetContact(contact);
                if (oneXContact != null)
                {
                    contact = oneXContact;
                    isRealContact = true;
                }
            }

            MenuItem contactsSendMenu = new ContactMenuItem(contact, WindowLaunchPad.SparkConfig.EnablePrivateCalls, dtmfEnabled);
            contextMenu.Items.Add(contactsSendMenu);

            contextMenu.Items.Add(new Separator());

            // OneX contacts: enterprise entries get VIP and Favorite toggles chosen by their
            // current flags, and any other OneX contact gets only a delete item.
            if (Contact.IsOneXContact(contact))
            {
                if (contact.IsEnterprise)
                {
                    if (contact.IsVIP)
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelRemoveVIP");
                        selectedMenu.Click += new RoutedEventHandler(menuItemRemoveVIP_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }
                    else
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddVIP");
                        selectedMenu.Click += new RoutedEventHandler(menuItemAddVIP_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }

                    if (contact.IsFavorite)
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelRemoveFavorite");
                        selectedMenu.Click += new RoutedEventHandler(menuItemRemoveFavorite_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }
                    else
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddFavorite");
                        selectedMenu.Click += new RoutedEventHandler(menuItemAddFavorite_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }
                }
                else
                {
                    MenuItem selectedMenu = new MenuItem();
                    selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelDeleteFromContacts");
                    selectedMenu.Click += new RoutedEventHandler(menuItemDeleteSelected_Click);
                    contextMenu.Items.Add(selectedMenu);
                }
            }
            else
            {
                // Stored contacts (Id above zero) get a favourite toggle, plus delete unless they
                // were found by the lookup above. Contacts with Id zero or below get Add to
                // favourites only when they are FULLDETAIL and have a handle or a primary phone,
                // and they always get Add to contacts.
                if (contact.Id > 0)
                {
                    if (contact.IsFavorite)
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.Name = "MenuItemRemoveFavorite";
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelRemoveFavorite");
                        selectedMenu.Click += new RoutedEventHandler(menuItemRemoveFavorite_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }
                    else
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.Name = "MenuItemAddFavorite";
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddFavorite");
                        selectedMenu.Click += new RoutedEventHandler(menuItemAddFavorite_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }

                    if (!isRealContact)
                    {
                        MenuItem selectedMenu = new MenuItem();
                        selectedMenu.Name = "MenuItemDeleteSelected";
                        selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelDeleteSelectedFromContacts");
                        selectedMenu.Click += new RoutedEventHandler(menuItemDeleteSelected_Click);
                        contextMenu.Items.Add(selectedMenu);
                    }
                }
                else
                {
                    if (contact.DataSource == ContactDataSource.TYPE.FULLDETAIL && (contact.HasHandle || !String.IsNullOrEmpty(contact.GetPrimaryNumber(ContactNumberType.TYPE.PHONE))))
                    {
                            MenuItem selectedMenu = new MenuItem();
                            selectedMenu.Name = "MenuItemAddFavorite";
                            selectedMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddFavorite");
                            selectedMenu.Click += new RoutedEventHandler(menuItemAddFavorite_Click);
                            contextMenu.Items.Add(selectedMenu);
                    }

                    MenuItem selectedMenuPersonal = new MenuItem();
                    selectedMenuPersonal.Name = "MenuItemAddPersonal";
                    selectedMenuPersonal.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddToContacts");
                    selectedMenuPersonal.Click += new RoutedEventHandler(menuItemAddPersonal_Click);
                    contextMenu.Items.Add(selectedMenuPersonal);
                }
            }

            contextMenu.Items.Add(new Separator());

            MenuItem detailsMenu = new MenuItem();
            detailsMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelShowDetails");
            detailsMenu.Click += new RoutedEventHandler(menuItemDetails_Click);
            contextMenu.Items.Add(detailsMenu);

            // Group items need a stored contact, not one found by the lookup, that is either not a
            // OneX contact or an enterprise contact that is a favourite or a VIP.
            if (contact.Id > 0)
            {
                if ((!Contact.IsOneXContact(contact)
                    || (contact.IsEnterprise
                    && (contact.IsFavorite || contact.IsVIP)))
                    && !isRealContact)
                {
                    contextMenu.Items.Add(new Separator());

                    MenuItem newGroupMenu = new MenuItem();
                    newGroupMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelNewGroup");
                    newGroupMenu.Click += new RoutedEventHandler(menuItemNewGroup_Click);
                    contextMenu.Items.Add(newGroupMenu);

                    // Move into group appears only when some group other than the contact's own
                    // exists: either several groups, or exactly one while the contact is
                    // ungrouped. For example, with groups A and B and the contact in A, the
                    // submenu lists only B.
                    if (contactGroups.Count > 1 || contactGroups.Count == 1 && contact.GroupId == String.Empty)
                    {
                        MenuItem moveContactIntoGroupMenu = new MenuItem();
                        moveContactIntoGroupMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelMoveIntoGroup");
                        contextMenu.Items.Add(moveContactIntoGroupMenu);
                        foreach (ContactsGroup group in contactGroups)
                        {
                            // Skips the contact's current group, since moving the contact there
                            // would change nothing.
                            if (!(group.id != contact.GroupId))
                            {
                                continue;
                            }
                            MenuItem childMenu = new MenuItem();
                            childMenu.Header = group.name;
                            childMenu.Tag = group.id;
                            childMenu.Click += new RoutedEventHandler(menuItemMoveIntoGroup_Click);
                            moveContactIntoGroupMenu.Items.Add(childMenu);
                        }
                    }

                    // Only grouped contacts get Remove from group. An empty GroupId means the
                    // contact is ungrouped.
                    if (contact.GroupId != String.Empty)
                    {
                        MenuItem removeFromGroupMenu = new MenuItem();
                        removeFromGroupMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelRemoveFromGroup");
                        removeFromGroupMenu.Click += new RoutedEventHandler(menuItemRemoveFromGroup_Click);
                        contextMenu.Items.Add(removeFromGroupMenu);
                    }
                }
            }

            return contextMenu;
        }

        /// <summary>
        /// Opens the reorder, rename and delete menu for the named group. lastGroupID ends up
        /// holding the id of the group just before the target in contactGroups. That group is
        /// excluded from Place after, because placing the target after its own predecessor would
        /// not move it.
        /// </summary>
        private void ShowGroupMenu(string groupName)
        {
            string lastGroupID = string.Empty;
            foreach (ContactsGroup group in contactGroups)
            {
                if (group.name != groupName)
                {
                    lastGroupID = group.id;
                    continue;
                }
                ContextMenu contextMenu = new ContextMenu();
                if (contactGroups.Count > 1)
                {
                    // Move to top is offered only when the group's order is not already 0. The
                    // menu Tag carries a DeepClone of the group with order 0, and the click
                    // handler passes that clone to the engine.
                    if (group.order > 0)
                    {
                        ContactsGroup futherGroup = (ContactsGroup)group.DeepClone();
                        futherGroup.order = 0;
                        MenuItem moveToTopMenu = new MenuItem();
                        moveToTopMenu.Name = "MenuItemMoveGroupToTop";
                        moveToTopMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelMoveGroupToTop");
                        moveToTopMenu.Tag = futherGroup;
                        moveToTopMenu.Click += new RoutedEventHandler(menuItemReorderGroup_Click);
                        contextMenu.Items.Add(moveToTopMenu);
                    }
                    // Place after lists every group except the target and its predecessor, and
                    // each item sets order to the chosen group's order plus 1. With A=0, B=1 and
                    // C=2, C's menu lists only A, giving order 1. With only two groups, the second
                    // group gets just Move to top.
                    if (group.order == 0 || contactGroups.Count > 2)
                    {
                        MenuItem moveToTopMenu = new MenuItem();
                        moveToTopMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelPlaceGroupAfter");
                        contextMenu.Items.Add(moveToTopMenu);
                        foreach (ContactsGroup gr in contactGroups)
                        {
                            if (gr.id == group.id || gr.id == lastGroupID)
                            {
                                continue;
                            }
                            ContactsGroup futherGroup = (ContactsGroup)group.DeepClone();
                            futherGroup.order = gr.order + 1;
                            MenuItem childMenu = new MenuItem();
                            childMenu.Header = gr.name;
                            childMenu.Tag = futherGroup;
                            childMenu.Click += new RoutedEventHandler(menuItemReorderGroup_Click);
                            moveToTopMenu.Items.Add(childMenu);
                        }
                    }
                    contextMenu.Items.Add(new System.Windows.Controls.Separator());
                }
                MenuItem renameGroupMenu = new MenuItem();
                renameGroupMenu.Name = "MenuItemRenameGroup";
                renameGroupMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelRenameGroup");
                renameGroupMenu.Tag = group;
                renameGroupMenu.Click += new RoutedEventHandler(menuItemRenameGroup_Click);
                contextMenu.Items.Add(renameGroupMenu);
                MenuItem deleteGroupMenu = new MenuItem();
                deleteGroupMenu.Name = "MenuItemDeleteGroup";
                deleteGroupMenu.SetResourceReference(MenuItem.HeaderProperty, "String_LabelDeleteGroup");
                deleteGroupMenu.Tag = group;
                deleteGroupMenu.Click += new RoutedEventHandler(menuItemDeleteGroup_Click);
                contextMenu.Items.Add(deleteGroupMenu);
                // Opens the menu at once and stops at the first group whose name matches.
                contextMenu.IsOpen = true;
                break;
            }
        }

        /// <summary>
        /// Climbs the visual tree from the element that was hit to its ListViewItem container and
        /// maps that container back to its Contact. It returns null when the hit is outside every
        /// row, for example on a group header or empty space.
        /// </summary>
        public Contact GetItemUnderMousePointer(System.Windows.DependencyObject dep)
        {
            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
            {
                return null;
            }

            return (Contact)this.ListView.ItemContainerGenerator.ItemFromContainer(dep);
        }

        /// <summary>
        /// Climbs to the enclosing GroupItem and matches the name held in its Tag against
        /// contactGroups. If no group matches, it returns a placeholder with an empty id, which
        /// callers treat as the ungrouped section. It returns null when no GroupItem encloses the
        /// hit.
        /// </summary>
        public ContactsGroup GetGroupUnderMousePointer(System.Windows.DependencyObject obj)
        {
            while (obj is DependencyObject && !(obj is GroupItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }

            if (obj == null)
            {
                return null;
            }

            GroupItem gi = (GroupItem)obj;
            string groupName = (string)gi.Tag;

            foreach (ContactsGroup group in contactGroups)
            {
                if (group.name == groupName)
                {
                    return group;
                }
            }

            return new ContactsGroup() { id = "", name = groupName };
        }

        /// <summary>
        /// Deletes one contact by Id, but only after the user confirms.
        /// </summary>
        private void Delete(Contact info)
        {
            if (info != null)
            {
                if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), "", this.FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    contactsManager.DeleteContact(info.Id);
                }
            }
        }

        /// <summary>
        /// Deletes each selected contact by Id without asking, because menuItemDeleteSelected_Click
        /// has already confirmed the bulk delete.
        /// </summary>
        private void DeleteSelected()
        {
            for (int i = 0; i < selectedItems.Count; i++)
            {
                Contact info = selectedItems[i];
                if (info != null)
                {
                    contactsManager.DeleteContact(info.Id);
                }
            }
        }

        /// <summary>
        /// Reuses the open details window if there is one, and otherwise creates it. Under
        /// IsOneXpsUsed it also asks the engine for fresh data: stored contacts by Id, and other
        /// OneX contacts by OneXId.
        /// </summary>
        private void Details(Contact info)
        {
            if (info == null)
            {
                return;
            }
            WindowContactDetails windowContactDetails = WindowContactDetails.GetInstance();

            if (windowContactDetails == null)
            {
                windowContactDetails = WindowContactDetails.Create(info, WindowLaunchPad.GetInstance());
            }
            windowContactDetails.LoadInfo(info);
            windowContactDetails.SetTitle(Utility.GetResourceString("String_LabelContactDetails"));
            windowContactDetails.Show();

            if (EndpointManager.IsOneXpsUsed)
            {
                if (info.Id > 0)
                {
                    engine.RequestGetContact(info.Id, true);
                }
                else
                {
                    if (Contact.IsOneXContact(info))
                    {
                        engine.RequestContactDetails(info.OneXId);
                    }
                }
            }
        }

        /// <summary>
        /// The contact argument is not used. The dialog opens in create mode because no group is
        /// passed.
        /// </summary>
        private void NewGroup(Contact info)
        {
            ShowContactsGroupDialog();
        }

        /// <summary>
        /// Opens the group dialog in edit mode for an existing group. Null is ignored.
        /// </summary>
        private void RenameGroup(ContactsGroup contactsGroup)
        {
            if (contactsGroup != null)
            {
                ShowContactsGroupDialog(contactsGroup);
            }
        }

        /// <summary>
        /// Asks for confirmation and then has the engine delete the group by id. The local list
        /// changes only when ContactGroupsUpdated arrives.
        /// </summary>
        private void DeleteGroup(ContactsGroup contactsGroup)
        {
            if (contactsGroup != null)
            {
                if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_LabelDeleteContactsGroup").ToString(), this.FindResource("String_LabelConfirmContactsGroupDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    engine.RequestDeleteContactsGroup(contactsGroup.id);
                }
            }
        }

        /// <summary>
        /// Sends the group with its new order to the engine. contactGroups and the display update
        /// later through ContactGroupsUpdated.
        /// </summary>
        private void ReorderGroup(ContactsGroup contactsGroup)
        {
            if (contactsGroup != null)
            {
                engine.RequestChangeContactsGroup(contactsGroup);
            }
        }

        /// <summary>
        /// Opens the group dialog modally, centred on the launch pad, and only when no instance is
        /// already open. A null group means create, anything else means edit.
        /// </summary>
        private void ShowContactsGroupDialog(ContactsGroup contactsGroup = null)
        {
            if (WindowContactsGroup.GetInstance() == null)
            {
                WindowContactsGroup windowContactsGroup = new WindowContactsGroup(contactsGroup);
                windowContactsGroup.Owner = WindowLaunchPad.GetInstance();
                windowContactsGroup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                windowContactsGroup.ShowDialog();
            }
        }

        /// <summary>
        /// Adds one SortDescription per property, all in the same direction, with earlier
        /// properties taking precedence, and then refreshes the list.
        /// </summary>
        private void Sort(List<string> sortBy, ListSortDirection direction)
        {
            ListView.Items.SortDescriptions.Clear();
            foreach (string sortProperty in sortBy)
            {
                SortDescription sd = new SortDescription(sortProperty, direction);
                ListView.Items.SortDescriptions.Add(sd);
            }
            ListView.Items.Refresh();
        }

        /// <summary>
        /// Grouping appears only while contactGroupsEnabled is true and groups exist. Otherwise
        /// every group description is removed.
        /// </summary>
        private void Group()
        {
            ListView.Items.GroupDescriptions.Clear();
            if (contactGroupsEnabled && groupDescription != null)
            {
                ListView.Items.GroupDescriptions.Add(groupDescription);
            }
            ListView.Items.Refresh();
        }

        /// <summary>
        /// Padding headers are ignored. Clicking a new header starts ascending and clicking the
        /// same header again flips the direction. Only the Name and Source columns sort; other
        /// headers return before any header visuals or state change.
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (null != headerClicked)
            {
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    if (headerClicked.Column == ColumnName)
                    {
                        Sort(_sortProperties, direction);
                    }
                    else if (headerClicked.Column == ColumnSource)
                    {
                        // For the Source column, DataSource moves to the front for this one sort
                        // and then back to the end. For example, [LastName, FirstName, DataSource]
                        // sorts as [DataSource, LastName, FirstName], so later name sorts keep
                        // their usual key order.
                        _sortProperties.Remove("DataSource");
                        _sortProperties.Insert(0, "DataSource");
                        Sort(_sortProperties, direction);
                        _sortProperties.RemoveAt(0);
                        _sortProperties.Add("DataSource");
                    }
                    else
                    {
                        return;
                    }

                    // Marks the sorted header in bold with an arrow that shows the direction.
                    headerClicked.FontWeight = FontWeights.Bold;

                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from the previously sorted header
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                        _lastHeaderClicked.FontWeight = FontWeights.Normal;
                    }

                    // Remembered so the next click on this header flips the direction and a click
                    // on another header clears this one's arrow.
                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// Selects the row that owns the pressed menu button, because every context-menu handler
        /// reads ListView.SelectedItem. It then opens the built menu directly below the button.
        /// </summary>
        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            Contact info = GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (info == null)
            {
                return;
            }

            if (ListView.SelectedItem != info)
            {
                ListView.SelectedItem = info;
            }

            ImageButton button = (ImageButton)sender;
            button.ContextMenu = BuildMenu(info);
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ContextMenuService.SetPlacement(button, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            button.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Favourite is the fourth UpdateContact argument, VIP the fifth and group id the sixth.
        /// When an enterprise contact has exactly one of the two flags, removing it needs
        /// confirmation with the delete prompt. For example, a favourite that is not a VIP asks
        /// first, while one that is both does not. Declining changes nothing.
        /// </summary>
        private void menuItemRemoveFavorite_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            if (info != null)
            {
                if (info.IsEnterprise && info.IsVIP != info.IsFavorite && !WindowMessageBox.Show(WindowAdvancedSearch.GetInstance(), "", this.FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    return;
                }

                contactsManager.UpdateContact(info, info, false, false, null, null);
            }
        }

        /// <summary>
        /// Sets only the favourite flag, since the VIP and group arguments are null.
        /// </summary>
        private void menuItemAddFavorite_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            if (info != null)
            {
                contactsManager.UpdateContact(info, info, false, true, null, null);
            }
        }

        /// <summary>
        /// Sets only the VIP flag, since the favourite and group arguments are null.
        /// </summary>
        private void menuItemAddVIP_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            if (info != null)
            {
                contactsManager.UpdateContact(info, info, false, null, true, null);
            }
        }

        /// <summary>
        /// Mirrors favourite removal: when VIP is the enterprise contact's only flag, the user
        /// confirms with the delete prompt first.
        /// </summary>
        private void menuItemRemoveVIP_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            if (info != null)
            {
                if (info.IsEnterprise && info.IsVIP != info.IsFavorite && !WindowMessageBox.Show(WindowAdvancedSearch.GetInstance(), "", this.FindResource("String_LabelConfirmContactDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    return;
                }

                contactsManager.UpdateContact(info, info, false, null, false, null);
            }
        }

        private void menuItemDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// With more than one contact selected, one prompt covers the whole bulk delete. With
        /// exactly one, Delete asks for the selected row itself.
        /// </summary>
        private void menuItemDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            if (selectedItems.Count > 0)
            {
                if (selectedItems.Count > 1)
                {
                    if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), "", this.FindResource("String_LabelConfirmSelectedContactsDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
                    {
                        DeleteSelected();
                    }
                }
                else
                {
                    Contact info = (Contact)ListView.SelectedItem;
                    Delete(info);
                }
            }
        }

        /// <summary>
        /// Prefers the stored contact that matches the selection, and falls back to the selected
        /// row itself.
        /// </summary>
        private void menuItemDetails_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            Contact oneXcontact = contactsManager.GetContact(info);
            if (oneXcontact != null)
            {
                Details(oneXcontact);
            }
            else
            {
                Details(info);
            }
        }

        private void menuItemNewGroup_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            NewGroup(info);
        }

        private void menuItemRenameGroup_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)e.OriginalSource;
            ContactsGroup group = (ContactsGroup)item.Tag;
            RenameGroup(group);
        }

        private void menuItemDeleteGroup_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)e.OriginalSource;
            ContactsGroup group = (ContactsGroup)item.Tag;
            DeleteGroup(group);
        }

        private void menuItemReorderGroup_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)e.OriginalSource;
            ContactsGroup group = (ContactsGroup)item.Tag;
            ReorderGroup(group);
        }

        /// <summary>
        /// The target group id comes from the Tag that BuildMenu set on the submenu item.
        /// </summary>
        private void menuItemMoveIntoGroup_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            MenuItem item = (MenuItem)e.OriginalSource;
            string groupId = (string)item.Tag;
            contactsManager.UpdateContact(info, info, false, null, null, groupId);
        }

        /// <summary>
        /// An empty group id makes the contact ungrouped, matching the String.Empty checks in
        /// BuildMenu.
        /// </summary>
        private void menuItemRemoveFromGroup_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            contactsManager.UpdateContact(info, info, false, null, null, String.Empty);
        }

        /// <summary>
        /// HasHandle is cleared on the listed contact object itself before the add dialog opens, so
        /// the row keeps that change.
        /// </summary>
        private void menuItemAddPersonal_Click(object sender, RoutedEventArgs e)
        {
            Contact info = (Contact)ListView.SelectedItem;
            if (info != null)
            {
                if (info.HasHandle)
                {
                    info.HasHandle = false;
                }
                Window parentWindow = Window.GetWindow(this);
                WindowContactDetails.ShowAddContact(info, parentWindow);
            }
        }

        private void ComboBoxShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows whichever list the user picked in the Show combo box.
            ComboBox comboBox = (ComboBox)e.OriginalSource;
            if (comboBox != null)
            {
                SetSelectedList((ComboBoxItem)comboBox.SelectedItem);
            }
        }

        /// <summary>
        /// Adds before removing, keeping selectedItems in step with the ListView's multi-selection.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           foreach (Contact info in e.AddedItems)
            {
                selectedItems.Add(info);
            }
            foreach (Contact info in e.RemovedItems)
            {
                selectedItems.Remove(info);
            }
        }

        /// <summary>
        /// Returns early while ListView is not yet available. The first-name and last-name choices
        /// rewrite the key order. Any other item keeps the current order, and the list is re-sorted
        /// with the current direction.
        /// </summary>
        private void ComboBoxSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)e.OriginalSource;
            if (comboBox == null)
                return;
            if (this.ListView == null)
                return;
            ComboBoxItem selectedItem = (ComboBoxItem)comboBox.SelectedItem;

            if (selectedItem == comboBoxItemFirstName)
            {
                _sortProperties.Clear();
                _sortProperties.Add("FirstName");
                _sortProperties.Add("LastName");
                _sortProperties.Add("DataSource");
            }
            else if (selectedItem == comboBoxItemLastName)
            {
                _sortProperties.Clear();
                _sortProperties.Add("LastName");
                _sortProperties.Add("FirstName");
                _sortProperties.Add("DataSource");
            }

            Sort(_sortProperties, _lastDirection);
        }

        /// <summary>
        /// Runs after every layout pass, so it compares the old and new state and calls Group only
        /// on a change. Group refreshes the list, which causes another layout pass.
        /// </summary>
        private void ListView_LayoutUpdated(object sender, EventArgs e)
        {
            GridEmptyList.Visibility = ListView.HasItems ? Visibility.Collapsed : Visibility.Visible;

            bool oldState = contactGroupsEnabled;
            contactGroupsEnabled = ListView.HasItems && !searchResultsVisible;
            if (contactGroupsEnabled != oldState)
            {
                Group();
            }
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help topic for the launch pad contacts pane.
            dorlanix.Help.Content.Open(dorlanix.Help.ID.Window_LaunchPad_Contacts);
        }

        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Uses the same mouse-position helper as PreviewMouseMove, so both points share one
            // coordinate basis.
            startPosition = Utility.GetCurrentMousePosition();
            startPositionSet = true;
        }

        /// <summary>
        /// A drag starts once the mouse moves further than the system minimum on either axis while
        /// the button is held and no drag is running. The flag is cleared first, so the press
        /// cannot start a second drag.
        /// </summary>
        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed
                && !WindowLaunchPad.GetInstance().IsDragging
                && startPositionSet)
            {
                Point pos = Utility.GetCurrentMousePosition();
                if ((Math.Abs(pos.X - startPosition.X) > SystemParameters.MinimumHorizontalDragDistance)
                    || (Math.Abs(pos.Y - startPosition.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    startPositionSet = false;

                    DependencyObject oringinItem = e.OriginalSource as DependencyObject;
                    // Climbs to the row or group header under the pointer. Rows drag their Contact
                    // and group headers drag the matching ContactsGroup. The ungrouped header
                    // matches no group, so nothing is dragged from it.
                    while (oringinItem != null && (!(oringinItem is ListViewItem) && !(oringinItem is GroupItem)))
                    {
                        oringinItem = VisualTreeHelper.GetParent(oringinItem);
                    }

                    if (oringinItem != null)
                    {
                        if (oringinItem is ListViewItem)
                        {
                            Contact info = (Contact)this.ListView.ItemContainerGenerator.ItemFromContainer(oringinItem);
                            WindowLaunchPad.GetInstance().StartDrag(e, oringinItem as UIElement, WindowLaunchPad.DataTypeContactInfo, info);
                        }
                        else
                        {
                            GroupItem gi = (GroupItem)oringinItem;
                            string groupName = (string)gi.Tag;

                            foreach (ContactsGroup group in contactGroups)
                            {
                                if (group.name == groupName)
                                {
                                    WindowLaunchPad.GetInstance().StartDrag(e, oringinItem as UIElement, WindowLaunchPad.DataTypeContactsGroupInfo, group);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only call-session drags select the contact under the pointer, because
        /// BuildDragDropContextMenu later uses that selection as the transfer target.
        /// </summary>
        private void UserControl_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(WindowLaunchPad.DataTypeCallSessionData))
            {
                Contact contact = this.GetItemUnderMousePointer(e.OriginalSource as System.Windows.DependencyObject);
                if (contact != null)
                {
                    this.ListView.SelectedItem = contact;
                }
            }
        }

        /// <summary>
        /// Each drop starts from a cleared state, and drops on an empty list are ignored. When
        /// several formats are present, a call session wins over a contact, and a contact over a
        /// group.
        /// </summary>
        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            IDataObject data = e.Data;
            dragDataType = null;
            dragData = null;

            if (ListView.Items.Count <= 0)
            {
                return;
            }

            if (data.GetDataPresent(WindowLaunchPad.DataTypeCallSessionData))
            {
                dragDataType = WindowLaunchPad.DataTypeCallSessionData;
            }
            else if (data.GetDataPresent(WindowLaunchPad.DataTypeContactInfo))
            {
                dragDataType = WindowLaunchPad.DataTypeContactInfo;
            }
            else if (data.GetDataPresent(WindowLaunchPad.DataTypeContactsGroupInfo))
            {
                dragDataType = WindowLaunchPad.DataTypeContactsGroupInfo;
            }

            if (dragDataType != null)
            {
                dragData = data.GetData(dragDataType);

                if (dragDataType == WindowLaunchPad.DataTypeCallSessionData)
                {
                    // Opens the transfer menu at the mouse and marks the drop as handled. The drag
                    // state stays set so the menu click can read it. Without a menu, the drag
                    // state is cleared.
                    this.ContextMenu = BuildDragDropContextMenu();
                    if (this.ContextMenu != null)
                    {
                        this.ContextMenu.PlacementTarget = this;
                        this.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                        ContextMenuService.SetPlacement(this, System.Windows.Controls.Primitives.PlacementMode.MousePoint);
                        WindowLaunchPad.GetInstance().DropHandled = true;
                        this.ContextMenu.IsOpen = true;
                    }
                    else
                    {
                        dragData = null;
                        dragDataType = null;
                    }
                }
                else if (dragDataType == WindowLaunchPad.DataTypeContactInfo)
                {
                    // A contact dropped on a group header moves there unless it is already in it.
                    // Dropping it on the ungrouped placeholder passes an empty id, which ungroups
                    // the contact.
                    ContactsGroup group = this.GetGroupUnderMousePointer(e.OriginalSource as System.Windows.DependencyObject);
                    if (group != null)
                    {
                        Contact droppedContact = dragData as Contact;
                        if (droppedContact.GroupId != group.id)
                        {
                            string groupId = group.id;
                            contactsManager.UpdateContact(droppedContact, droppedContact, false, null, null, groupId);
                        }
                    }
                    dragDataType = null;
                    dragData = null;
                }
                else //dragDataType == WindowLaunchPad.DataTypeContactsGroupInfo
                {
                    // Dropping a group on a group above it takes that group's order, and dropping
                    // it on one below it takes that group's order plus 1. Dropping it on the
                    // ungrouped header places it after the last group in contactGroups.
                    ContactsGroup group = this.GetGroupUnderMousePointer(e.OriginalSource as System.Windows.DependencyObject);
                    if (group != null)
                    {
                        ContactsGroup oldGroup = dragData as ContactsGroup;
                        ContactsGroup newGroup = (ContactsGroup)oldGroup.DeepClone();
                        if (group.id != String.Empty)
                        {
                            if (newGroup.order > group.order)
                            {
                                newGroup.order = group.order;
                            }
                            else
                            {
                                newGroup.order = group.order + 1;
                            }
                        }
                        else
                        {
                            newGroup.order = contactGroups[contactGroups.Count - 1].order + 1;
                        }

                        // The new order matching the old one, or the old one plus 1, is treated as
                        // no move. For example, a group at order 1 dropped on itself gets 2 and is
                        // skipped, while dropping it on order 3 gives 4 and is sent.
                        if (newGroup.order != oldGroup.order && newGroup.order != oldGroup.order + 1)
                        {
                            this.ReorderGroup(newGroup);
                        }
                    }

                    dragDataType = null;
                    dragData = null;
                }
            }
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button cancels a pending drag that has not passed the distance
            // threshold.
            startPositionSet = false;
        }

        /// <summary>
        /// Double-clicking a contact opens its details. Double-clicking a real group's header opens
        /// the rename dialog, and the ungrouped placeholder is ignored.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Contact contact = GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (contact != null)
            {
                Details(contact);
            }
            else
            {
                ContactsGroup group = GetGroupUnderMousePointer(e.OriginalSource as DependencyObject);
                if (group != null)
                {
                    if (group.id != String.Empty)
                    {
                        RenameGroup(group);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the label resource through the given element. Types not listed here return an
        /// empty string, which BuildDragDropContextMenu uses to skip the number.
        /// </summary>
        public static string GetLabelFromNumber(ContactNumber number, FrameworkElement source)
        {
            string label = "";
            switch (number.type)
            {
                case ContactNumberType.TYPE.OFFICE:
                {
                    label = source.FindResource("String_LabelOffice").ToString();
                    break;
                }
                case ContactNumberType.TYPE.PHONE:
                {
                    label = source.FindResource("String_LabelWork").ToString();
                    break;
                }
                case ContactNumberType.TYPE.IPOFFICE:
                {
                    label = source.FindResource("String_LabelIMAddress").ToString();
                    break;
                }
                case ContactNumberType.TYPE.MOBILE:
                {
                    label = source.FindResource("String_LabelMobile").ToString();
                    break;
                }
                case ContactNumberType.TYPE.HomeHandle:
                {
                    label = source.FindResource("String_LabelHome").ToString();
                    break;
                }
                case ContactNumberType.TYPE.PAGER:
                {
                    label = source.FindResource("String_LabelPager").ToString();
                    break;
                }
            }

            return label;
        }

        private void SetSelectedList(ComboBoxItem selectedItem)
        {
            // Does nothing until the list parts exist. All four contact choices set a filter on
            // the same default view, while search results bind their own collection directly, and
            // only that choice shows the source column.
            if (selectedItem != null && ListView != null && TextBlockEmptyList != null)
            {
                searchResultsVisible = false;
                if (selectedItem == comboBoxItemAll)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(contactsCollection);
                    view.Filter = null;
                    ListView.ItemsSource = view;
                    TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoContacts");
                    ShowSourceColumn(false);
                }
                else if (selectedItem == comboBoxItemFavorites)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(contactsCollection);
                    view.Filter = (o) =>
                        {
                            Contact info = (Contact)o;
                            return info.IsFavorite;
                        };
                    ListView.ItemsSource = view;
                    TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoFavoriteContacts");
                    ShowSourceColumn(false);
                }
                else if (selectedItem == comboBoxItemPersonal)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(contactsCollection);
                    view.Filter = (o) =>
                        {
                            Contact info = (Contact)o;
                            return !info.IsEnterprise;
                        };
                    ListView.ItemsSource = view;
                    TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoContacts");
                    ShowSourceColumn(false);
                }
                else if (selectedItem == comboBoxItemVip)
                {
                    ICollectionView view = CollectionViewSource.GetDefaultView(contactsCollection);
                    view.Filter = (o) =>
                        {
                            Contact info = (Contact)o;
                            return info.IsVIP;
                        };
                    ListView.ItemsSource = view;
                    TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoContacts");
                    ShowSourceColumn(false);
                }
                else if (selectedItem == comboBoxItemSearchResults)
                {
                    ListView.ItemsSource = searchResultCollection;
                    TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoSearchResults");
                    searchResultsVisible = true;
                    ShowSourceColumn(true);
                }

                // Keeps the clear-results button in step with the list now shown, then resizes the
                // list.
                WindowLaunchPadViewModel viewModel = WindowLaunchPadViewModel.GetInstance();
                if (viewModel != null)
                {
                    viewModel.IsClearSearchResultsButtonVisible = searchResultsVisible;
                }

                UpdateContactsListSize();
            }
            
            WindowLaunchPadViewModel.GetInstance().IsClearSearchResultsButtonVisible = searchResultsVisible;
        }

        /// <summary>
        /// Only runs while the contacts inbox is shown. The list height is the inbox height minus
        /// the title, the advanced search panel and 14 pixels of margin, never below zero. For
        /// example, 400 − (30 + 0 + 14) = 356, while a 40-pixel inbox gives 0.
        /// </summary>
        public void UpdateContactsListSize()
        {
            WindowLaunchPad launchPad = WindowLaunchPad.GetInstance();
            if (launchPad != null)
            {
                if (!launchPad.IsContactsInboxShown())
                {
                    return;
                }
                
                double inboxHeight = launchPad.GridInbox != null && launchPad.GridInbox.IsVisible ? launchPad.GridInbox.ActualHeight : 0;
                double titleHeight = TitleGrid != null && TitleGrid.IsVisible ? TitleGrid.ActualHeight : 0;
                double sqHeight = launchPad.PanelAdvancedSearch != null && launchPad.PanelAdvancedSearch.IsVisible ? launchPad.PanelAdvancedSearch.ActualHeight : 0;
                double margins = 7 * 2;
                double listHeight = 0;

                if (inboxHeight >= titleHeight + sqHeight + margins)
                {
                    listHeight = inboxHeight - (titleHeight + sqHeight + margins);
                }
                ListView.Height = listHeight;
            }
            
            WindowLaunchPadViewModel.GetInstance().IsClearSearchResultsButtonVisible = searchResultsVisible;
        }

        private void ShowSourceColumn(bool show)
        {
            // The header's IsEnabled flag records whether the column is shown. Returning when the
            // state already matches keeps a second hide from overwriting the saved width with
            // zero.
            bool numberColumnIsVisible = ColumnHeaderSource.IsEnabled;
            if (numberColumnIsVisible == show)
            {
                return;
            }

            if (show)
            {
                ColumnHeaderSource.IsEnabled = true;
                ColumnSource.Width = sourceColumnWidth;
            }
            else
            {
                sourceColumnWidth = ColumnSource.Width;
                ColumnHeaderSource.IsEnabled = false;
                ColumnSource.Width = 0;
            }
        }

        /// <summary>
        /// Opens the contacts inbox if it is hidden and selects the search results list, applying
        /// it explicitly with SetSelectedList.
        /// </summary>
        private void ShowSearchResultsList()
        {
            UpdateContactsListSize();

            WindowLaunchPad launchpad = WindowLaunchPad.GetInstance();
            if (launchpad != null && !launchpad.IsContactsInboxShown())
            {
                launchpad.ShowContactsInbox(true);
            } 

            if (!comboBoxItemSearchResults.IsSelected)
            {
                comboBoxItemSearchResults.IsSelected = true;
                SetSelectedList((ComboBoxItem)ComboBoxShow.SelectedItem);
            }

            WindowLaunchPadViewModel.GetInstance().IsClearSearchResultsButtonVisible = true;
        }
        
        /// <summary>
        /// Right-clicking a contact opens its menu. Right-clicking a real group header opens the
        /// group menu, and the ungrouped placeholder gets none.
        /// </summary>
        private void ListView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Contact info = GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            ContextMenu menu;
            if (info != null)
            {
                menu = BuildMenu(info);
                menu.IsOpen = true;
            }
            else
            {
                ContactsGroup group = GetGroupUnderMousePointer(e.OriginalSource as DependencyObject);
                if (group != null)
                {
                    if (group.id != String.Empty)
                    {
                        ShowGroupMenu(group.name);
                    }
                }
            }
        }

        #region Expand apperance as preference        
        /// <summary>
        /// Inserts the state or overwrites an existing entry for the same id.
        /// </summary>
        private void AddExpandedState(string id, bool state)
        {
            if (!expandedStates.ContainsKey(id))
            {
                expandedStates.Add(id, state);
            }
            else
            {
                expandedStates[id] = state;
            }
        }

        private void RemoveExpandedState(string id)
        {
            // The other-contacts entry is never removed, so its open state survives every group
            // update.
            if ((expandedStates.ContainsKey(id)) && (!id.Equals(groupNameOtherContacts)))
            {
                expandedStates.Remove(id);
            }
        }

        /// <summary>
        /// Finds the group by its header text, so the header must show the exact group name. Real
        /// groups are stored by id so the state survives a rename, and the ungrouped section is
        /// stored under its label.
        /// </summary>
        private void ExpandedState_Changed(object sender, RoutedEventArgs e)
        {
            Expander expander = (Expander)sender;
            if (expander != null)
            {
                TextBlock header = (TextBlock)expander.Header;
                if (header != null)
                {
                    int index = contactGroups.FindIndex(f => f.name == header.Text);
                    if (index > -1)
                    {
                        AddExpandedState((contactGroups[index]).id, expander.IsExpanded);
                    }
                    else if (header.Text.Equals(groupNameOtherContacts))
                    {
                        AddExpandedState(groupNameOtherContacts, expander.IsExpanded);
                    }
                }
            }
        }

        /// <summary>
        /// Restores a saved open state when a refresh recreates an expander, using the same
        /// header-text lookup as ExpandedState_Changed. Groups without a saved state keep the
        /// template's default.
        /// </summary>
        private void ExpandedState_Loaded(object sender, RoutedEventArgs e)
        {
            Expander expander = (Expander)sender;
            if (expander != null)
            {
                TextBlock header = (TextBlock)expander.Header;
                if (header != null)
                {
                    int index = contactGroups.FindIndex(f => f.name == header.Text);
                    if (index > -1)
                    {
                        if (expandedStates.ContainsKey((contactGroups[index]).id))
                        {
                            expander.IsExpanded = expandedStates[(contactGroups[index]).id];
                        }
                    }
                    else if (header.Text.Equals(groupNameOtherContacts) && expandedStates.ContainsKey(groupNameOtherContacts))
                    {
                        expander.IsExpanded = expandedStates[groupNameOtherContacts];
                    }
                }
            }
        }

        #endregion
    }
}
