/*
 * A WPF list control for messages. It binds a ListView to one of three collections of an
 * Info.Messages object (All, Read or Unread), chosen by a combo box. The host pushes loads,
 * updates and deletions into that object through the public methods. User actions (double-click,
 * context menu, header clicks) become engine requests or calls to the details window. Delete and
 * read-flag actions here only send engine requests; entries leave the list only through
 * DeleteEntry. A converter at the end maps a boolean urgency value to a localized label.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Info.Contacts;
using System.Windows.Data;
using System.Globalization;

namespace dorlanix
{
	public partial class UserControlMessages : UserControl
	{
		/// <summary>
		/// Header that currently shows the sort arrow and bold font. It is null until a header is
		/// clicked, so the sort set up in UserControl_Loaded has no highlighted header.
		/// </summary>
		private GridViewColumnHeader _lastHeaderClicked;
		/// <summary>
		/// Direction of the current sort; clicking the same header again flips it.
		/// </summary>
		private ListSortDirection _lastDirection;
		/// <summary>
		/// Becomes true on the first SettingsUpdated handled on the UI thread and then stays true.
		/// </summary>
		private bool settingsInitialized;
		/// <summary>
		/// This default instance lets the public methods run before Initialize. Initialize replaces
		/// it and must rebind, because ListView.ItemsSource still points at collections of the old
		/// instance.
		/// </summary>
		private Info.Messages messages = new Info.Messages();
		/// <summary>
		/// Mirrors the ListView selection, kept in step by ListView_SelectionChanged.
		/// DeleteSelected and GetSelectedEntriesCount read it.
		/// </summary>
		private List<Info.Message> selectedItems = new List<Info.Message>();
		/// <summary>
		/// Property names for the current sort, primary key first; the list is cleared and refilled
		/// on every sort.
		/// </summary>
		private List<string> _sortProperties = new List<string>();
		/// <summary>
		/// Resolved once when the control is constructed, so the service locator must already be
		/// configured by then.
		/// </summary>
		private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

		public UserControlMessages()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Swaps in the caller's collections, then rebinds the list to whichever filter the combo
		/// box currently shows.
		/// </summary>
		public void Initialize(Info.Messages messages)
		{
			this.messages = messages;
			SetSelectedList((ComboBoxItem)ComboBoxShow.SelectedItem);
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// If the All item was not already selected, this raises ComboBoxShow_SelectionChanged,
			// which binds the ListView to messages.All.
			comboBoxItemAll.IsSelected = true;

			// The initial order is newest first: Time descending, with Name breaking ties in the
			// same direction.
			ListSortDirection dir = ListSortDirection.Descending;
			_lastDirection = dir;
			_sortProperties.Clear();
			_sortProperties.Add("Time");
			_sortProperties.Add("Name");
			Sort(_sortProperties, dir);

            // Paired with the removal in UserControl_Unloaded, so the static config's event does
            // not keep holding this control once it is unloaded.
            WindowLaunchPad.SparkConfig.SettingsUpdated += new Galdevia.UCA.SparkManager.Configuration.SettingsUpdatedEvent(SparkConfig_SettingsUpdated);
        }


		void SparkConfig_SettingsUpdated()
		{
			// The event may arrive off the UI thread. The handler re-posts itself to the
			// dispatcher and returns, so the code below runs only on the UI thread.
			if (!CheckAccess())
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Galdevia.UCA.SparkManager.Configuration.SettingsUpdatedEvent(this.SparkConfig_SettingsUpdated));
				return;
			}

			if (!settingsInitialized)
			{
				settingsInitialized = true;
			}
		}

		public void LoadData(VMMMessageHeader[] list)
		{
			messages.Load(list);
		}

		public void UpdateContactMatchings()
		{
			foreach (Info.Message entry in messages.All) {
				messages.UpdateContactMatching(entry);
			}
		}

		/// <summary>
		/// When UpdateEntry returns true, the entry is refetched by uid and an open details window
		/// is refreshed with it. When it returns false, the header is added as a new entry.
		/// </summary>
		public void AddEntry(VMMMessageHeader data)
		{
			if (messages.UpdateEntry(data))
			{
				Info.Message entry = messages.GetEntry(data.uid);
				if (entry != null)
				{
					WindowMessageDetails window = WindowMessageDetails.GetInstance();
					if (null != window)
					{
						window.UpdateInfo(entry);
					}
				}
			}
			else
			{
				messages.AddEntry(data);
			}
		}

		/// <summary>
		/// A null array is ignored. Each id goes to the private overload, which also informs an
		/// open details window.
		/// </summary>
		public void DeleteEntry(string[] idList)
		{
			if (idList == null)
			{
				return;
			}
			foreach (string id in idList)
			{
				DeleteEntry(id);
			}
		}

		public void ClearData()
		{
			messages.Clear();
		}

		/// <summary>
		/// An empty selection shows no dialog. Ids are copied out first, and the engine request is
		/// sent only after the user confirms; nothing is removed locally here.
		/// </summary>
		public void DeleteSelected()
		{
			if (selectedItems.Count > 0)
			{
				string[] idList = new string[selectedItems.Count];
				for (int i = 0; i < idList.Length; i++)
				{
					Info.Message entry = selectedItems[i];
					idList[i] = entry.Id;
				}

				if (WindowMessageBox.Show(
				    (Window)WindowLaunchPad.GetInstance(),
				    "",
				    FindResource("String_LabelConfirmMessageDeleteSelected").ToString(),
				    WindowMessageBox.MessageType.CONFIRMATION))
				{
					engine.RequestDeleteMessages(idList);
				}
			}
		}

		public int GetSelectedEntriesCount()
		{
			return selectedItems.Count;
		}

		public int GetUnreadEntriesCount()
		{
			return messages.Unread.Count;
		}

		/// <summary>
		/// Removes the entry locally first, then tells the details window, if one exists, that the
		/// id is gone.
		/// </summary>
		private void DeleteEntry(string id)
		{
			messages.RemoveEntry(id);

			if (null != WindowMessageDetails.GetInstance())
			{
				WindowMessageDetails.GetInstance().Deleted(id);
			}
		}

		/// <summary>
		/// Single-entry counterpart of DeleteSelected: it asks for confirmation, then requests
		/// deletion by id. A null entry does nothing.
		/// </summary>
		private void Delete(Info.Message entry)
		{
			if (entry != null) {
                if (WindowMessageBox.Show(
						(Window)WindowLaunchPad.GetInstance(),
						"",
						FindResource("String_LabelConfirmMessageDelete").ToString(),
						WindowMessageBox.MessageType.CONFIRMATION)) {
					engine.RequestDeleteMessage(entry.Id);
            }
        }
		}

		/// <summary>
		/// Reuses the existing details window or creates one, then loads the entry before showing
		/// it. An entry not yet downloaded starts a download. A downloaded but unread entry is
		/// flagged read through the engine instead.
		/// </summary>
		private void Details(Info.Message entry)
		{
			if (entry != null) {
				WindowMessageDetails window = WindowMessageDetails.GetInstance();
				if (null == window) {
					window = WindowMessageDetails.Create(entry, WindowLaunchPad.GetInstance());
				}

				window.LoadInfo(entry);
				window.Show();

				if (!entry.Downloaded) {
					window.DownloadData();
				}
				else {
					if (!entry.Read) {
						engine.RequestSetMessageFlag(entry.Id, VMMMessageFlagType.TYPE.READ, true);
					}
				}

			}
		}

		private void Sort(List<string> sortBy, ListSortDirection direction)
		{
			// Clearing first makes the new keys replace the old ones rather than being appended.
			// Keys are added in list order, all with one direction. Example: Name, Time ascending
			// sorts by name, then oldest first among equal names.
			ListView.Items.SortDescriptions.Clear();

			SortDescription listsort;
			foreach (string sortField in sortBy)
			{
				listsort = new SortDescription(sortField, direction);
				ListView.Items.SortDescriptions.Add(listsort);
			}
			ListView.Items.Refresh();
		}

		/// <summary>
		/// Builds a fresh menu from the entry's current state, so labels and options match it each
		/// time it opens. The item handlers act on ListView.SelectedItem, not on this entry; they
		/// rely on GetItemUnderMousePointer having selected the row.
		/// </summary>
		private ContextMenu BuildMenu(Info.Message entry)
		{
			ContextMenu menu = new ContextMenu();

			MenuItem menuItemDetails = new MenuItem();
			menuItemDetails.Name = "MenuItemDetails";
			// Voice messages get the Listen label; every other type gets the Show label.
			if (entry.Type == Info.Message.TYPE.VOICE)
			{
				menuItemDetails.SetResourceReference(MenuItem.HeaderProperty, "String_LabelListen");
			}
			else
			{
				menuItemDetails.SetResourceReference(MenuItem.HeaderProperty, "String_LabelShow2");
			}
			menuItemDetails.Click += new RoutedEventHandler(menuItemDetails_Click);
			menu.Items.Add(menuItemDetails);
			menu.Items.Add(new Separator());

			// Add CallContact menu
			if (entry.Contact != null)
			{
				Controls.ContactMenuItem menuItemContact = new Controls.ContactMenuItem(entry.Contact, WindowLaunchPad.SparkConfig.EnablePrivateCalls, false);
				menu.Items.Add(menuItemContact);
				menu.Items.Add(new Separator());				
				// Add-VIP and Add-Favorite appear only for enterprise contacts that pass
				// IsOneXContact, and only for flags not yet set. The trailing separator appears
				// only when at least one of the two items was added.
				if (Info.Contacts.Contact.IsOneXContact(entry.Contact) && entry.Contact.IsEnterprise)
				{
					if (!entry.Contact.IsVIP || !entry.Contact.IsFavorite) // not all flags are on
					{
						if (!entry.Contact.IsVIP)
						{
							MenuItem menuItemAdd = new MenuItem();
							menuItemAdd.Name = "MenuItemAddVIP";
							menuItemAdd.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddVIP");
							menuItemAdd.Click += new RoutedEventHandler(menuItemAddVIP_Click);
							menu.Items.Add(menuItemAdd);
						}
						if (!entry.Contact.IsFavorite)
						{
							MenuItem menuItemAdd = new MenuItem();
							menuItemAdd.Name = "MenuItemAddFavorite";
							menuItemAdd.SetResourceReference(MenuItem.HeaderProperty, "String_LabelAddFavorite");
							menuItemAdd.Click += new RoutedEventHandler(menuItemAddFavorite_Click);
							menu.Items.Add(menuItemAdd);
						}
						menu.Items.Add(new Separator());
					}
				}
			}

			MenuItem menuItemUnread = new MenuItem();
			menuItemUnread.Name = "MenuItemMarkUnread";
            // Set as a plain string, not a resource reference, so the text is fixed when the menu
            // is built. Read entries offer mark-unread; unread entries offer mark-read.
            menuItemUnread.Header = entry.Read ? FindResource("String_LabelMarkUnread").ToString() : FindResource("String_LabelMarkRead").ToString();
			menuItemUnread.Click += new RoutedEventHandler(menuItemMarkUnread_Click);
			menu.Items.Add(menuItemUnread);
			menu.Items.Add(new Separator());

			MenuItem menuItemDelete = new MenuItem();
			menuItemDelete.Name = "MenuItemDelete";
			menuItemDelete.SetResourceReference(MenuItem.HeaderProperty, "String_LabelDelete");
			menuItemDelete.Click += new RoutedEventHandler(menuItemDelete_Click);
			menu.Items.Add(menuItemDelete);

			return menu;
		}

		/// <summary>
		/// Walks up the visual tree from the event's original source to the enclosing ListViewItem
		/// and returns null if the event did not start inside a row. The row's item also becomes
		/// the selected item, which the menu handlers depend on.
		/// </summary>
		public Info.Message GetItemUnderMousePointer(RoutedEventArgs e)
		{
			DependencyObject o = (DependencyObject)e.OriginalSource;
			while (o != null && !(o is ListViewItem))
				o = System.Windows.Media.VisualTreeHelper.GetParent(o);

			if (o == null)
				return null;

			Info.Message entry = (Info.Message)ListView.ItemContainerGenerator.ItemFromContainer(o);
			if (entry != null)
			{
				ListView.SelectedItem = entry;
			}
			return entry;
		}

		/// <summary>
		/// A header that differs from the last one sorts ascending; the same header again flips the
		/// direction. Each column has a fixed chain of keys; for example, Status sorts by Priority,
		/// then Time, then Name. Clicks on the padding header or on other columns return early and
		/// leave the arrow and stored state unchanged.
		/// </summary>
		private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
			if ((null != headerClicked) &&
					(headerClicked.Role != GridViewColumnHeaderRole.Padding))
			{
				ListSortDirection dir;
				if (headerClicked != _lastHeaderClicked)
				{
					dir = ListSortDirection.Ascending;
				}
				else
				{
					if (_lastDirection == ListSortDirection.Ascending)
					{
						dir = ListSortDirection.Descending;
					}
					else
					{
						dir = ListSortDirection.Ascending;
					}
				}

				if (headerClicked.Column == ColumnTime)
				{
					_sortProperties.Clear();
					_sortProperties.Add("Time");
					_sortProperties.Add("Name");
					Sort(_sortProperties, dir);
				}
				else if (headerClicked.Column == ColumnName)
				{
					_sortProperties.Clear();
					_sortProperties.Add("Name");
					_sortProperties.Add("Time");
					Sort(_sortProperties, dir);
				}
				else if (headerClicked.Column == ColumnStatus)
				{
					_sortProperties.Clear();
					_sortProperties.Add("Priority");
					_sortProperties.Add("Time");
					_sortProperties.Add("Name");
					Sort(_sortProperties, dir);
				}
				else
				{
					return;
				}

				// highlight last header selected
				headerClicked.FontWeight = FontWeights.Bold;

				// show sort direction arrow
				if (dir == ListSortDirection.Ascending)
				{
					headerClicked.Column.HeaderTemplate =
						Resources["HeaderTemplateArrowUp"] as DataTemplate;
				}
				else
				{
					headerClicked.Column.HeaderTemplate =
						Resources["HeaderTemplateArrowDown"] as DataTemplate;
				}

				// remove arrow from previous sorted header
				if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
				{
					_lastHeaderClicked.Column.HeaderTemplate = null;
					_lastHeaderClicked.FontWeight = FontWeights.Normal;
				}

				// Remembered so the next click can tell a repeat on this header from a new one.
				_lastHeaderClicked = headerClicked;
				_lastDirection = dir;
			}
		}

		private void ButtonAttachment_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// The row under the pointer becomes the selection, then its menu opens below the clicked
		/// button.
		/// </summary>
		private void ButtonMenu_Click(object sender, RoutedEventArgs e)
		{
			Info.Message entry = GetItemUnderMousePointer(e);
			if (entry != null)
			{
				dorlanix.Controls.ImageButton button = (dorlanix.Controls.ImageButton)sender;
				button.ContextMenu = BuildMenu(entry);
				button.ContextMenu.PlacementTarget = button;
				button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
				ContextMenuService.SetPlacement(button, System.Windows.Controls.Primitives.PlacementMode.Bottom);
				button.ContextMenu.IsOpen = true;
			}
		}

        private void menuItemAddVIP_Click(object sender, RoutedEventArgs e)
        {
            // Both add handlers pass the same contact as the first two arguments and differ only
            // in which of two arguments is set to true.
            Info.Message entry = (Info.Message)ListView.SelectedItem;
            if (entry != null)
            {
                IContactsManager contactsMgr = ServiceLocator.Current.GetInstance<IContactsManager>();
                contactsMgr.UpdateContact(entry.Contact, entry.Contact, false, null, true, null, "", "", "", "", "", false);
            }
        }

        private void menuItemAddFavorite_Click(object sender, RoutedEventArgs e)
        {
            Info.Message entry = (Info.Message)ListView.SelectedItem;
            if (entry != null)
            {
                IContactsManager contactsMgr = ServiceLocator.Current.GetInstance<IContactsManager>();
                contactsMgr.UpdateContact(entry.Contact, entry.Contact, false, true, null, null, "", "", "", "", "", false);
            }
        }

        private void menuItemMarkUnread_Click(object sender, RoutedEventArgs e)
        {
            Info.Message entry = (Info.Message)ListView.SelectedItem;
            // Requests the READ flag set to the opposite of its current value, so one item serves
            // both mark-read and mark-unread.
            engine.RequestSetMessageFlag(entry.Id, VMMMessageFlagType.TYPE.READ, !entry.Read);
        }

        private void menuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            Info.Message entry = (Info.Message)ListView.SelectedItem;
            Delete(entry);
        }

		private void menuItemDetails_Click(object sender, RoutedEventArgs e)
		{
			Info.Message entry = (Info.Message)ListView.SelectedItem;
			Details(entry);
		}

		private void ComboBoxShow_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox originalSender = (ComboBox)e.OriginalSource;
			if (null != originalSender)
			{
				SetSelectedList((ComboBoxItem)originalSender.SelectedItem);
			}	
		}

		private void ListView_LayoutUpdated(object sender, EventArgs e)
		{
			// This will make sure EmptyList message is shown if
			// a) no entries in ListView, or
			// b) no entries due to filter settings.
			GridEmptyList.Visibility = ListView.HasItems ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
		}

		/// <summary>
		/// Applies the added and removed deltas, so selectedItems keeps the items in the order they
		/// were selected.
		/// </summary>
		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (Info.Message entry in e.AddedItems)
			{
				selectedItems.Add(entry);
			}
			foreach (Info.Message entry in e.RemovedItems)
			{
				selectedItems.Remove(entry);
			}
		}

		private void ButtonHelp_Click(object sender, RoutedEventArgs e)
		{
			Help.Content.Open(Help.ID.Window_LaunchPad_Messages);
		}

		private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			Info.Message entry = GetItemUnderMousePointer(e);
			Details(entry);
		}

		/// <summary>
		/// The null checks cover calls made before the named elements exist; in that case nothing
		/// is bound. An unrecognised item leaves the binding unchanged. Each filter also sets its
		/// own empty-list text.
		/// </summary>
		private void SetSelectedList(ComboBoxItem selectedItem)
		{
			if (null != selectedItem && null != ListView && null != TextBlockEmptyList)
			{
				if (selectedItem == comboBoxItemAll)
				{
					ListView.ItemsSource = this.messages.All;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoMessages");
				}
				else if (selectedItem == comboBoxItemRead)
				{
					ListView.ItemsSource = this.messages.Read;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoReadMessages");
				}
				else if (selectedItem == comboBoxItemUnread)
				{
					ListView.ItemsSource = this.messages.Unread;
					TextBlockEmptyList.SetResourceReference(TextBlock.TextProperty, "String_LabelNoUnreadMessages");
				}
			}
		}

		/// <summary>
		/// Same flow as the menu button, but the menu opens at its default position instead of
		/// under a button.
		/// </summary>
		private void ListView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			Info.Message entry = GetItemUnderMousePointer(e);
			if (entry != null)
			{
				ContextMenu menu = BuildMenu(entry);
				menu.IsOpen = true;
			}
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
            WindowLaunchPad.SparkConfig.SettingsUpdated -=new Galdevia.UCA.SparkManager.Configuration.SettingsUpdatedEvent(SparkConfig_SettingsUpdated);
		}
	}
	
	/// <summary>
	/// Returns the localized urgent label for true. It returns an empty string for false, or when
	/// no launch pad window exists to look the label up. A value that is not a bool makes the cast
	/// throw. ConvertBack supplies no value.
	/// </summary>
	public sealed class PriorityToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			WindowLaunchPad window = WindowLaunchPad.GetInstance();
			if (null == window)
			{
				return "";
			}
			bool isUrgent = (bool)value;
			string urgent = window.FindResource("String_LabelUrgent").ToString();
			if (!isUrgent)
			{
				return "";
			}
			return urgent;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
