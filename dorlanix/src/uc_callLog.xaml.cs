/*
 * A WPF control that shows the call history held in a CallLog and lets the user filter it, sort
 * it, delete entries, open details, drag entries out and drop a call session onto an entry to
 * transfer it. Engine callbacks feed data in through LoadData, UpdateData, AddEntry and the
 * DeleteEntry overloads, which forward to the shared callLog. SetSelectedList binds the ListView
 * to one of the log's collections, chosen by the "Show" combo box. Delete actions in the UI only
 * send a request to the engine after the user confirms; this class removes nothing from callLog on
 * those paths. A selection list and several drag and sort fields are shared between event
 * handlers, so the handlers depend on the order in which WPF raises them.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using dorlanix.Help;
using System.Collections.Generic;
using dorlanix.Info;
using Unity;
using Galdevia.UCA.SparkManager;
using System.Windows;
using dorlanix.Info.Contacts;
using CommonServiceLocator;
using System.Windows.Input;
using System.Windows.Media;
using dorlanix.Session;
using dorlanix.Controls;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix
{
	/// <summary>
	/// Interaction logic for UserControlCallLog.xaml
	/// </summary>
	public partial class UserControlCallLog : UserControl
	{
		/// <summary>
		/// Starts as an empty log and is swapped out by Initialize. The ListView's ItemsSource
		/// points at one of its collections, so after a swap the list must be bound again.
		/// </summary>
		CallLog callLog = new CallLog();
		/// <summary>
		/// Mirrors the ListView's multi-selection. ListView_SelectionChanged updates it one item at
		/// a time instead of rebuilding it.
		/// </summary>
		List<CallLogEntry> selectedItems = new List<CallLogEntry>();

		public UserControlCallLog()
		{
			this.InitializeComponent();
		}

		

		// This method can be called from the top window before launching.
		public void Initialize(CallLog callLog)
		{
			// The ListView still points at the old log's collection, so the current combo choice
			// is applied again. If the combo has no selection yet, SetSelectedList leaves the
			// binding alone.
			this.callLog = callLog;
			SetSelectedList((ComboBoxItem)this.ComboBoxShow.SelectedItem);

			// With presence off, the status column is collapsed to zero width and its header is
			// disabled instead of being removed from the GridView.
			if (!WindowLaunchPad.SparkConfig.EnablePresence)
			{
				ColumnHeaderStatus.IsEnabled = false;
				ColumnStatus.Width = 0.0;
			}
		}

		// needed to see changes to [MakeANewCall] button
		public void RefreshItems()
		{
			// Makes the view re-read every item, so per-item bindings and the current sort are
			// evaluated again.
			ListView.Items.Refresh();
		}

		/// <summary>
		/// The current sort keys, primary key first. They are rebuilt from scratch on each sort so
		/// no earlier key is left over.
		/// </summary>
		private List<string> _sortProperties = new List<string>();

		/// <summary>
		/// Resolved once when the control is constructed, so the service locator must already hold
		/// an IEngine by then.
		/// </summary>
		private IEngine engine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>();

		private void UserControl_Loaded( object sender, System.Windows.RoutedEventArgs e )
		{
			// Selecting "All" raises ComboBoxShow_SelectionChanged, which binds the list to
			// callLog.All.
			this.comboBoxItemAll.IsSelected = true;      // set combo box to ALL

			// set default sort
			ListSortDirection direction = ListSortDirection.Descending;
			// Only the direction is recorded; _lastHeaderClicked stays null. So the first header
			// click, even on Time, counts as a new header and sorts ascending.
			_lastDirection = direction;
			_sortProperties.Clear();
			_sortProperties.Add("Time");
			_sortProperties.Add("Name");
			Sort(_sortProperties, direction);
		}

		public void ClearData()
		{
			callLog.Clear();
		}

		// called from engine callHistoryListResponse
		public void LoadData(CallHistoryList list)
		{
			callLog.Load(list);
		}
		// called from engine callHistoryListNotification
		public void UpdateData(CallHistoryList list)
		{
			callLog.Update(list);
		}

		// called from engine callHistoryEntryResponse
		public void AddEntry(CallHistoryData data, out bool wasModified)
		{
			callLog.AddEntry(data, out wasModified);
		}

		// called from engine callActiveStateNotification
		public string GetLastOutgoing()
		{
			return callLog.GetLastOutgoing();
		}

		/// <summary>
		/// Removes a batch of entries by id in one call to the log.
		/// </summary>
		public void DeleteEntry(int[] idList)
		{
			callLog.RemoveEntry(idList);
		}

		// called from engine callHistoryEntryNotification
		public void DeleteEntry(int id, out bool wasMissed)
		{
			callLog.RemoveEntry(id, out wasMissed);
		}

		/// <summary>
		/// With several rows selected, the ids are gathered and the engine gets one batch request
		/// after one confirmation. With exactly one, the ListView's current item goes through
		/// Delete, which asks its own confirmation. With none, nothing happens.
		/// </summary>
		public void DeleteSelected()
		{
			if (selectedItems.Count > 0)
			{
				if (selectedItems.Count > 1)
				{
					// Ids follow the order in which rows were selected. For example, selecting
					// entries 9, 4 and 7 one after another gives [9, 4, 7].
					int[] list = new int[selectedItems.Count];
					for (int i = 0; i < list.Length; i++)
					{
						CallLogEntry entry = selectedItems[i];
						list[i] = entry.Id;
					}
					if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), "", this.FindResource("String_LabelConfirmHistoryDeleteSelected").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
					{
						engine.RequestDeleteCallLogEntries(list);
					}
				}
				else
				{
					CallLogEntry selected = (CallLogEntry)ListView.SelectedItem;
					Delete(selected);
				}
			}
		}
		public void DeleteAll()
		{
			if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), "", this.FindResource("String_LabelConfirmHistoryDeleteAll").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
			{
				engine.RequestDeleteAllCallLogEntries();
			}
		}

		/// <summary>
		/// Counts every entry whatever the combo filter is, not just the rows shown.
		/// </summary>
		public int GetEntriesCount()
		{
			return callLog.All.Count;
		}

		public int GetSelectedEntriesCount()
		{
			return selectedItems.Count;
		}

		/// <summary>
		/// Removes the entry from the log and tells an open details window, which may be showing
		/// that entry.
		/// </summary>
		private void DeleteEntry(int id)
		{
			callLog.RemoveEntry(id);

			// inform Detail View if it is up since it could be depenent on this item
			if (WindowCallLogDetails.GetInstance() != null)
			{
				WindowCallLogDetails.GetInstance().Deleted(id);
			}
		}

		/// <summary>
		/// Builds a fresh menu for one entry. Contact options come first, each group followed by a
		/// separator; "Delete selected" and "Details" are always added at the end.
		/// </summary>
		private ContextMenu BuildMenu(CallLogEntry entry)
		{
			ContextMenu cMenu = new ContextMenu();

			if (entry.Contact != null)
			{
				// add 'call' with phone#
				ContactMenuItem cItem = new ContactMenuItem(entry.Contact, WindowLaunchPad.SparkConfig.EnablePrivateCalls, false);
				cMenu.Items.Add(cItem);
				cMenu.Items.Add(new Separator());

				if (Contact.IsOneXContact(entry.Contact))
				{
					// Reached only for an enterprise contact missing at least one flag. For
					// example, VIP true and favorite false adds only "Add favorite", then a
					// separator.
					if ((entry.Contact.IsEnterprise == true) && (entry.Contact.IsVIP == false || entry.Contact.IsFavorite == false))
					{
						// add 'add vip' option
						if (entry.Contact.IsVIP == false)
						{
							MenuItem addVIP = new MenuItem();
							addVIP.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddVIP");
							addVIP.Click += new System.Windows.RoutedEventHandler(this.menuItemAddVIP_Click);
							addVIP.Tag = entry;
							cMenu.Items.Add(addVIP);
						}
						if (entry.Contact.IsFavorite == false)
						{
							MenuItem addVIP = new MenuItem();
							addVIP.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddFavorite");
							addVIP.Click += new System.Windows.RoutedEventHandler(this.menuItemAddFavorite_Click);
							addVIP.Tag = entry;
							cMenu.Items.Add(addVIP);
						}

						cMenu.Items.Add(new Separator());
					}
				}
				else
				{
					// look if it is a local contact
					IContactsManager contactsManager = ServiceLocator.Current.GetInstance<IContactsManager>();
					// For contacts that are not OneX, "Add to contacts" is offered only when the
					// contacts manager has no matching contact.
					Contact found = contactsManager.GetContact(entry.Contact);
					if (found == null)
					{
						// If not found, add 'add to personal' menu which saves entry to contacts
						MenuItem addPersonalItem = new MenuItem();
						addPersonalItem.Name = "MenuItemAddPersonal";
						addPersonalItem.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddToContacts");
						addPersonalItem.Click += new System.Windows.RoutedEventHandler(this.menuItemAddPersonal_Click);
						addPersonalItem.Tag = entry;
						cMenu.Items.Add( addPersonalItem );
						cMenu.Items.Add(new Separator());
					}
				}
			}
			// add 'delete selected' menu
			MenuItem mItem = new MenuItem();
			mItem.Name = "MenuItemDeleteSelected";
			mItem.SetResourceReference(MenuItem.HeaderProperty, "String_LabelDeleteSelected");
			mItem.Click += new RoutedEventHandler(this.menuItemDeleteSelected_Click);
			cMenu.Items.Add(mItem);
			cMenu.Items.Add(new Separator());

			// add 'details' menu
			MenuItem detailsItem = new MenuItem();
			detailsItem.Name = "MenuItemDetails";
			detailsItem.SetResourceReference(MenuItem.HeaderProperty, "String_LabelShowDetails");
			detailsItem.Click += new System.Windows.RoutedEventHandler(this.menuItemDetails_Click);
			detailsItem.Tag = entry;
			cMenu.Items.Add(detailsItem);

			return cMenu;
		}

		/// <summary>
		/// A null entry is ignored. After confirmation, only a request goes to the engine.
		/// </summary>
		private void Delete(CallLogEntry entry)
		{
			if( entry != null )
			{
				if (WindowMessageBox.Show(WindowLaunchPad.GetInstance(), "", this.FindResource("String_LabelConfirmHistoryDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION))
				{
					engine.RequestDeleteCallLogEntry(entry.Id);
				}
			}
		}
		private void menuItemDeleteSelected_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Reuses the single details window if one exists, otherwise creates one owned by the
		/// launch pad. Either way the window is loaded with this entry and shown.
		/// </summary>
		private void Details(CallLogEntry entry)
		{
			if (entry != null)
			{
				WindowCallLogDetails win = WindowCallLogDetails.GetInstance();
				if(  win == null ) win = WindowCallLogDetails.Create(entry, WindowLaunchPad.GetInstance());
				win.LoadInfo(entry);
				win.Show();
			}
		}

        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection;

		// sort the sortBy data within ListView.
		// sortBy could be ["Name", "Time"] and ListSortDirection which is either ListSortDirection.Ascending or ListSortDirection.Descending
		private void Sort(List<string> sortBy, ListSortDirection direction)
		{
			// Keys are added in order with the same direction, and earlier keys take precedence.
			// For example, ["Time","Name"] descending gives newest first, with ties ordered by
			// name Z to A.
			ListView.Items.SortDescriptions.Clear();
			foreach (string key in sortBy)
			{
				SortDescription sd = new SortDescription(key, direction);
				ListView.Items.SortDescriptions.Add(sd);
			}
			ListView.Items.Refresh();
		}

		// Whenever 'Menu' button clicks, a menu will pop up. 
		// This menu is different for each item; need to determine 
		// the corresponding item by getting the mouse pointer position.
		private void ButtonMenu_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The button's click source is inside a row, so the row is found by walking up the
			// visual tree.
			CallLogEntry selected = this.GetItemUnderMousePointer( e.OriginalSource as DependencyObject);
			if (selected != null)
			{
				ImageButton b = (ImageButton)sender;
				// A new menu is attached to the button on every click and placed below it.
				b.ContextMenu = BuildMenu(selected);
				b.ContextMenu.PlacementTarget = b;
				b.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
				ContextMenuService.SetPlacement(b, System.Windows.Controls.Primitives.PlacementMode.Bottom);
				b.ContextMenu.IsOpen = true;
			}
		}

		private void menuItemAddVIP_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CallLogEntry selected = ((MenuItem)sender).Tag as CallLogEntry;
			if (selected != null )
			{
				IContactsManager manager = ServiceLocator.Current.GetInstance<IContactsManager>();
				// The same contact is passed as both contact arguments. The VIP and favorite
				// handlers differ only in which of the last two arguments is set and which is
				// null.
				manager.UpdateContact( selected.Contact, selected.Contact, false, null, true );
			}
		}

		private void menuItemAddFavorite_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CallLogEntry selected = ((MenuItem)sender).Tag as CallLogEntry;
			if (selected != null)
			{
				IContactsManager manager = ServiceLocator.Current.GetInstance<IContactsManager>();
				manager.UpdateContact(selected.Contact, selected.Contact, false, true, null );
			}
		}

		private void menuItemAddPersonal_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Tag holds the entry that BuildMenu attached, so the action applies to the row the
			// menu was opened for.
			CallLogEntry selected = ((MenuItem)sender).Tag as CallLogEntry;
			if (selected != null)
			{
				Contact nContact = new Contact();

				// When Name equals Number, the entry has no real name, so only the numbers are
				// copied.
				if ( selected.Number != selected.Name )
				{
					// parse first, middle, last, middle initial, and user name
					string nameString = selected.Name;
					ContactName names = new ContactName(nameString);
					// First and middle names go together into FirstName. For example, "Ana" with
					// an empty middle name gives "Ana " with a trailing space.
					nContact.FirstName = String.Format("{0} {1}", names.First, names.Middle);
					nContact.LastName = names.Last;
					nContact.MiddleInitials = names.MiddleInitials;
					nContact.Nickname = names.NickName;
				}
				// Contact is non-null here because BuildMenu adds this item only for entries that
				// have a contact.
				nContact.Numbers = selected.Contact.Numbers;
				Window win = Window.GetWindow(this);
				// Opens the add-contact dialog over the window that hosts this control. Nothing is
				// saved until that dialog does it.
				WindowContactDetails.ShowAddContact(nContact, win);
			}
		}


		private void menuItemDetails_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CallLogEntry selected = ((MenuItem)sender).Tag as CallLogEntry;
			this.Details(selected);
		}
		private void ComboBoxShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// OriginalSource is cast directly. This assumes the event was raised by the combo box
			// itself.
			ComboBox selected = (ComboBox)e.OriginalSource;
			if (selected != null)
			{
				ComboBoxItem item = (ComboBoxItem)selected.SelectedItem;
				SetSelectedList(item);
			}
		}

		// Given a mouse pointer, get the ListviewItem that the mouse pointer is over.
		public CallLogEntry GetItemUnderMousePointer(DependencyObject dep)
		{
			// Walks up from the element under the pointer to its ListViewItem container. Clicks on
			// the header or on empty space end at the tree root and return null.
			while (( dep != null ) && !(dep is ListViewItem))
			{
				dep = VisualTreeHelper.GetParent(dep);
			}
			if (dep == null) 
				return null;
			// Maps the container back to its CallLogEntry data item.
			return (CallLogEntry)ListView.ItemContainerGenerator.ItemFromContainer(dep);
		}

		private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e) 
		{
			GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

			// Padding-role headers fill the space past the last column and never sort.
			if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding )
			{
				ListSortDirection direction;
				// A new header always starts ascending, and the same header flips direction. For
				// example: Name gives ascending, Name again gives descending, then Time gives
				// ascending.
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

				// Each sortable column adds Time or Name as a tie-breaker. A click on any other
				// column returns before the arrow or _lastHeaderClicked is changed.
				if (headerClicked.Column == ColumnTime)
				{
					_sortProperties.Clear();
					_sortProperties.Add("Time");
					_sortProperties.Add("Name");
					Sort(_sortProperties, direction);
				}
				else if (headerClicked.Column == ColumnName)
				{
					_sortProperties.Clear();
					_sortProperties.Add("Name");
					_sortProperties.Add("Time");
					Sort(_sortProperties, direction);
				}
				else if( headerClicked.Column == ColumnLength )
				{
					_sortProperties.Clear();
					_sortProperties.Add("Length");
					_sortProperties.Add("Time");
					_sortProperties.Add("Name");
					Sort(_sortProperties, direction);
				}
				else
				{
					return;
				}

				// The arrow template shows the direction just applied. It replaces the column's
				// header template, so a null template restores the default header.
				headerClicked.FontWeight = FontWeights.Bold;
				if (direction == ListSortDirection.Ascending)
				{
					headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
				}
				else
				{
					headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
				}

				// Remove arrow from previously sorted header
				if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
				{
					_lastHeaderClicked.Column.HeaderTemplate = null;
					_lastHeaderClicked.FontWeight = FontWeights.Normal;
				}

				// Saved so the next click can tell whether the same header was clicked again.
				_lastHeaderClicked = headerClicked;
				_lastDirection = direction;
			}
		}

		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Added and removed items are applied one at a time, so selectedItems stays in step
			// with the ListView without being rebuilt.
			foreach ( CallLogEntry item in e.AddedItems )
			{
				selectedItems.Add(item);
			}
			foreach (CallLogEntry item in e.RemovedItems)
			{
				selectedItems.Remove(item);
			}
		}

		private void ListView_LayoutUpdated(object sender, System.EventArgs e)
		{
			// Runs on every layout pass. It shows the empty-list placeholder whenever the current
			// filtered collection has no rows.
			GridEmptyList.Visibility = !ListView.HasItems ? Visibility.Visible : Visibility.Collapsed;
		}

		private void ButtonHelp_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Help.Content.Open(ID.Window_LaunchPad_CallLog);
		}

		private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The press position is remembered so that a later move can be measured against the
			// system drag thresholds.
			startPosition = Utility.GetCurrentMousePosition();
			startPositionSet = true;
		}

		private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only while the left button is down, no launch-pad drag is already
			// running, and this press has not yet started one.
			if (e.LeftButton == MouseButtonState.Pressed && !WindowLaunchPad.GetInstance().IsDragging && startPositionSet)
			{
				Point currentPosition = Utility.GetCurrentMousePosition();
				if (Math.Abs(currentPosition.X - startPosition.X) > SystemParameters.MinimumHorizontalDragDistance ||
					Math.Abs(currentPosition.Y - startPosition.Y) > SystemParameters.MinimumVerticalDragDistance)
				{
					// Cleared before the drag starts, so one press starts at most one drag.
					// Button-up also clears it.
					startPositionSet = false;
					DependencyObject dep = e.OriginalSource as DependencyObject;
					while ((dep != null) && !(dep is ListViewItem))
					{
						dep = VisualTreeHelper.GetParent(dep);
					}
					if (dep != null)
					{
						CallLogEntry selected = (CallLogEntry)ListView.ItemContainerGenerator.ItemFromContainer(dep);

						// The launch pad runs the drag with the row's entry as the payload.
						WindowLaunchPad.GetInstance().StartDrag(e, dep as UIElement, WindowLaunchPad.DataTypeCallLogInfo, selected);
					}
				}
			}
		}

		private void UserControl_DragOver(object sender, DragEventArgs e)
		{
			// While a call session is dragged over the list, the row under the pointer becomes
			// selected. The transfer later uses that selection as its target.
			if (e.Data.GetDataPresent(WindowLaunchPad.DataTypeCallSessionData))
			{
				CallLogEntry item = this.GetItemUnderMousePointer( e.OriginalSource as DependencyObject );
				if (item != null)
				{
					ListView.SelectedItem = item;
				}
			}
		}

		#region Drag/drop support
		/// <summary>
		/// Hold the dropped payload between the drop and the click on the Transfer menu item. Both
		/// are reset at the start of every drop.
		/// </summary>
		private string dragDataType;
		private object dragData;

		private void UserControl_Drop(object sender, DragEventArgs e)
		{
			IDataObject dropData = e.Data;
			this.dragDataType = null;
			this.dragData = null;

			// An empty list has no row to transfer to, so the drop is ignored.
			if (ListView.Items.Count <= 0)
			{
				return;
			}

			if (dropData.GetDataPresent(WindowLaunchPad.DataTypeCallSessionData))
			{
				this.dragDataType = WindowLaunchPad.DataTypeCallSessionData;
			}

			if (this.dragDataType != null)
			{
				this.dragData = dropData.GetData(this.dragDataType);
				// The menu is null when the payload is missing or the launch pad rejects the call
				// data. In that case no menu opens and the drop is not marked as handled.
				this.ContextMenu = BuildDragDropContextMenu();
				if (this.ContextMenu != null)
				{
					this.ContextMenu.PlacementTarget = this;
					this.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
					ContextMenuService.SetPlacement(this, System.Windows.Controls.Primitives.PlacementMode.MousePoint);

					// indicate drop is handled so that drop doesn't also occur on mainwindow
					WindowLaunchPad.GetInstance().DropHandled = true;
					this.ContextMenu.IsOpen = true;
				}
				else
				{
					// no valid targets - clear the drag data
					this.dragData = null;
					this.dragDataType = null;
				}
			}
		}

		/// <summary>
		/// Returns null unless a payload is held and, for call session data, the launch pad accepts
		/// it. Otherwise it returns a one-item Transfer menu.
		/// </summary>
		private ContextMenu BuildDragDropContextMenu()
		{
			if( this.dragDataType != null && this.dragData != null )
			{
				if (this.dragDataType.Equals(WindowLaunchPad.DataTypeCallSessionData))
				{
					CallSessionData callData = this.dragData as CallSessionData;
					// validate call session specific drop targets
					if (!WindowLaunchPad.IsDropCallDataValid(callData))
					{
						return null;
					}
				}

				ContextMenu cMenu = new ContextMenu();
				MenuItem transferMenuItem = new MenuItem();
				object resource = this.TryFindResource( "String_ButtonTransfer" );
				// When the string resource is missing, the menu falls back to the literal
				// "Transfer".
				if( resource == null ) resource = "Transfer";
				transferMenuItem.Header = resource.ToString();
				transferMenuItem.Click += new System.Windows.RoutedEventHandler( this.menuItemTransfer_Click );
				cMenu.Items.Add( transferMenuItem );
				// On close the menu is detached from the control, so later right-clicks on the
				// control do not show it again.
				cMenu.Closed += new System.Windows.RoutedEventHandler( this.cMenu_Closed );
				return cMenu;
			}
			else
			{
				return null;
			}
		}

		private void menuItemTransfer_Click( object sender, System.Windows.RoutedEventArgs e )
		{
			if( this.dragDataType != null && 
				this.dragData != null && 
				this.dragDataType.Equals( WindowLaunchPad.DataTypeCallSessionData ) )
			{
				CallSessionData callSession = this.dragData as CallSessionData;
				CallLogEntry logEntry = ListView.SelectedItem as CallLogEntry;
				// The transfer goes to the selected row's number. It is skipped when that number
				// equals the session's own address.
				if (callSession != null && logEntry != null && !callSession.address.Equals(logEntry.Number))
				{
					engine.RequestSessionTransfer(callSession.connectionId, logEntry.Number, callSession.lineAppearanceId);
				}
			}
		}

		private void cMenu_Closed( object sender, System.Windows.RoutedEventArgs e )
		{
			this.ContextMenu = null;
		}
		#endregion Drag/drop support
		
		/// <summary>
		/// Drag start point and a flag marking that a press is ready to start a drag. They are
		/// shared by the preview mouse handlers.
		/// </summary>
		private Point startPosition;
		private bool startPositionSet = false;

		private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			startPositionSet = false;
		}

		private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Details ignores null, so a double-click outside any row does nothing.
			CallLogEntry selected = this.GetItemUnderMousePointer( e.OriginalSource as DependencyObject );
			this.Details(selected);
		}

		// It is necessary to provide ComboBoxItem argument with its value
		// even if it is known to what the combobox is currently set.
		// This function is called when the combobox value is changed by user.
		// By doing so, 'All' 'Missed' 'Ougoing' 'Incoming' buttons are not necessary.
		private void SetSelectedList(ComboBoxItem selectedItem)
		{
			// Nothing changes if the item, the ListView or the empty-list text is null. An item
			// that matches none of the four choices also leaves the binding as it was.
			if (selectedItem != null && ListView != null && TextBlockEmptyList != null)
			{
				if (selectedItem == comboBoxItemAll)
				{
					// Each choice binds a different collection of the log and sets the placeholder
					// text to match.
					ListView.ItemsSource = callLog.All;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoItemsInCallLog");
				}
				else if (selectedItem == comboBoxItemIncoming)
				{
					ListView.ItemsSource = callLog.Incoming;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoIncomingItemsInCallLog");

				}
				else if (selectedItem == comboBoxItemOutgoing)
				{
					ListView.ItemsSource = callLog.Outgoing;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoOutgoingItemsInCallLog");

				}
				else if (selectedItem == comboBoxItemMissed)
				{
					ListView.ItemsSource = callLog.Missed;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoMissedItemsInCallLog");

				}
			}
		}
		
		
		private void ListView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Right-click builds the same per-entry menu as the row's menu button. It is opened
			// directly without a placement target, so it is not attached to any element.
			CallLogEntry selected = this.GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (selected != null)
            {
				ContextMenu cMenu = BuildMenu(selected);
                cMenu.IsOpen = true;
            }
        }
	}
}
