/*
 * Code-behind of a WPF window that lists Outlook reminders and lets the user snooze, dismiss, open
 * them, or call or join the meeting they belong to. UpdateReminderWindow is the entry point: on
 * the window's dispatcher it wraps each visible Reminder in a ReminderListItem, sorts the list,
 * selects one item and shows or closes the window. Selecting list items fills the detail area,
 * rebuilds the snooze combobox and configures the split button. The snooze and dismiss buttons
 * then act on the selection. A static dictionary keyed by EntryID holds the last snooze choice and
 * is shared by every window instance, so a rebuilt list can preselect it. A one-minute
 * DispatcherTimer, started on Loaded and stopped on Closing, refreshes due times.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Office.Interop.Outlook;
using System.Reflection;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Windows.Markup;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinCommon
{
    public partial class ReminderWindow : Window
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private OutlookAddinCommon AddIn { get; set; }
        /// <summary>
        /// Matches the first run of digits in typed snooze text, so "25 min" yields "25".
        /// </summary>
        private const string IntegerPattern = "[0-9]+";
        /// <summary>
        /// Holds the effect declared in XAML, so Activated can restore it after Deactivated has
        /// cleared it.
        /// </summary>
        private Effect windowEffect;
        /// <summary>
        /// Stays null until Loaded runs, which is why Closing checks it before stopping it.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Lets UpdateReminderWindow hand the Reminders collection to Dispatcher.BeginInvoke as a
        /// typed argument.
        /// </summary>
        public delegate void ExecuteMethod(Reminders reminders);

        /// <summary>
        /// Stores which Snooze button has been last selected per outlook Item, key => EntryId
        /// </summary>
        private static Dictionary<string, SnoozeElement> lastSelectedSnoozeElements { get; set; }
        
        public ReminderWindow(OutlookAddinCommon addin)
        {
            try
            {
                // Overriding metadata for the same type twice throws. So every window built after
                // the first in a process lands in the catch, which only logs and continues. A
                // missing Window style resource also ends up there.
                FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = FindResource(typeof(Window)) });
            }
            catch (System.Exception ex)
            {
                logger.Error("Metadata property already registered. Exception {0}", ex.InnerException);
            }
            
            AddIn = addin;
            // Runs before InitializeComponent and before the resource strings below are read.
            VALTETIA.Languages.LangUtils.SetupLanguagePack();
            InitializeComponent();
            this.PreviewKeyDown += new KeyEventHandler(ReminderWindow_PreviewKeyDown);

            tbMeetingAgenda.Text = tbMeetingLocation.Text = tbMeetingTime.Text = String.Empty;

            // The resource strings mark access keys with '&', while AccessText uses '_'. For
            // example, "&Dismiss" becomes "_Dismiss", which underlines D and makes Alt+D press the
            // button.
            btDismiss.Content = new AccessText() { Text = VALTETIA.Languages.Properties.Resources.btDismissReminder.Replace('&', '_') };
            btDismissAll.Content = new AccessText() { Text = VALTETIA.Languages.Properties.Resources.btDismissAllReminders.Replace('&', '_') };
            btSnooze.Content = new AccessText() { Text = VALTETIA.Languages.Properties.Resources.btSnoozeReminder.Replace('&', '_') };
            lbSnooze.Content = new AccessText() { Text = VALTETIA.Languages.Properties.Resources.lbSnoozeReminder.Replace('&', '_') };
            
            // The dictionary is static, so only the first window creates it. Later windows reuse
            // it, and remembered snooze choices outlive any one window.
            if(lastSelectedSnoozeElements == null)
            {
                lastSelectedSnoozeElements = new Dictionary<string, SnoozeElement>();
            }
            lvReminderCollection.MouseDoubleClick += new MouseButtonEventHandler(lvReminderCollection_MouseDoubleClick);
            lvReminderCollection.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(lvReminderCollection_PreviewMouseLeftButtonUp);
            lvReminderCollection.PreviewMouseRightButtonUp += new MouseButtonEventHandler(lvReminderCollection_PreviewMouseRightButtonUp);
            btDismiss.Click += new RoutedEventHandler(btDismiss_Click);
            btDismissAll.Click += new RoutedEventHandler(btDismissAll_Click);
            btSnooze.Click += new RoutedEventHandler(btSnooze_Click);
            btCloseWindow.Click += new RoutedEventHandler(btCloseWindow_Click);
            btMinimizeWindow.Click += new RoutedEventHandler(btMinimizeWindow_Click);
            
            Activated += new EventHandler(MainWindow_Activated);
            Deactivated += new EventHandler(MainWindow_Deactivated);
            // Captured before any Deactivated event can set Effect to null.
            windowEffect = this.Effect;
            this.Loaded += new RoutedEventHandler(ReminderWindow_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(ReminderWindow_Closing);
            this.imDefaultBellImage.Source = Utility.ConvertBitmapToImageSource(Properties.Resources.reminder);
            this.imMinimize.Source = Utility.ConvertBitmapToImageSource(Properties.Resources.minimize);
            this.imClose.Source = Utility.ConvertBitmapToImageSource(Properties.Resources.close);
        }        
        
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // An active window gets a blue border and its original effect back.
            MainBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 114, 198));
            this.Effect = windowEffect;
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            // An inactive window gets a grey border and no effect.
            MainBorder.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(131, 131, 131));
            this.Effect = null;
        }        
        
        private void ReminderWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
            {
                Close();
            }
        }        
        
        private void ReminderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each tick re-reads the due times of all listed items, so texts such as minutes until
            // start stay current while the window is open.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMinutes(1);
            timer.Tick += new System.EventHandler(timer_Tick);
            timer.Start();
        }

        private void ReminderWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing can happen before Loaded has created the timer.
            if (timer != null)
            {
                timer.Stop();
            }
        }

        private void timer_Tick(object sender, System.EventArgs e)
        {
            UpdateReminderDueTime();
        }
        
        private void lvReminderCollection_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Snooze and dismiss controls are usable only while at least one item is selected.
            bool anyItemSelected = lvReminderCollection.SelectedItems.Count == 0 ? false : true;
            cbSnoozeOptions.IsEnabled = btSnooze.IsEnabled = btDismissAll.IsEnabled= btDismiss.IsEnabled = anyItemSelected;

            // With exactly one selection, that item's details and full snooze options are shown.
            if (lvReminderCollection.SelectedItems.Count == 1)
            {
                ReminderListItem selectedReminderItem = lvReminderCollection.SelectedItems[0] as ReminderListItem;
                UpdateSelectedItem(selectedReminderItem);
            }
            else if(lvReminderCollection.SelectedItems.Count > 1 || lvReminderCollection.SelectedItems.Count == 0)
            {
                // With zero or several selections, the detail area shows a count instead of a
                // single item's data.
                imReminderTypeImage.Visibility = System.Windows.Visibility.Hidden;
                tbMeetingAgenda.Text = string.Empty;
                tbMeetingTime.Text = String.Format(VALTETIA.Languages.Properties.Resources.lbFormatRemindersSelected, lvReminderCollection.SelectedItems.Count);
                tbMeetingLocation.Text = string.Empty;
                ucSBJoinConf.Visibility = System.Windows.Visibility.Hidden;

                if (lvReminderCollection.SelectedItems.Count > 1)
                {
                    ReminderListItem lastSelectedItem = lvReminderCollection.SelectedItems[lvReminderCollection.SelectedItems.Count - 1] as ReminderListItem;
                    // The last selected item supplies the snooze options. Because more than one
                    // item is selected, UpdateSelectedItem skips the before-start options.
                    UpdateSelectedItem(lastSelectedItem);
                }
            }
        }

        private void lvReminderCollection_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The menu is rebuilt on every right-click. With anything other than one selection, it
            // stays empty and the event is marked handled.
            cmReminderItems.Items.Clear();
            if (lvReminderCollection.SelectedItems.Count != 1)
            {
                e.Handled = true;
                return;
            }
            ReminderListItem reminderItem = lvReminderCollection.SelectedItems[0] as ReminderListItem;
             
            // An item with no menu entries collapses the menu instead of opening an empty one.
            if (reminderItem.ContextMenuItems != null && reminderItem.ContextMenuItems.Count > 0)
            {
                foreach (ContextMenuItem menuItem in reminderItem.ContextMenuItems)
                {
                    cmReminderItems.Items.Add(CreateContextMenuItem(menuItem.Text, menuItem.Action));
                }
                cmReminderItems.Visibility = Visibility.Visible;
            }
            else
            {
                cmReminderItems.Visibility = Visibility.Collapsed;
            }
        }

        private void lvReminderCollection_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(lvReminderCollection.SelectedItems.Count == 1)
            {
                ReminderListItem currentReminder = lvReminderCollection.SelectedItems[0] as ReminderListItem;
                // Opening is delegated to the item itself; double-clicks with several items
                // selected are ignored.
                currentReminder.OpenItem();
            }
        }

        private void btSnooze_Click(object sender, RoutedEventArgs e)
        {
            SnoozeElement se = null;
            bool timeEdited = false;
            // Strips the placeholder from the before-start label format to get a marker text. With
            // a format of "{0} min before start", the marker is "min before start". Snooze later
            // looks for it in labels.
            string strBeforeStart = VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat.Replace("{0}", "").Trim();

            // The selected element is used only if the combobox text still equals its ToString,
            // which means the user did not type over it.
            if(cbSnoozeOptions.SelectedItem != null && cbSnoozeOptions.SelectedItem.ToString().Equals(cbSnoozeOptions.Text))
            {
                se = (SnoozeElement) cbSnoozeOptions.SelectedItem;
            }
            else
            {
                // Typed text is parsed for its first number. "20 minutes" gives 20; text with no
                // digits makes int.Parse throw FormatException, which shows a warning and snoozes
                // nothing.
                string cbText = cbSnoozeOptions.Text;
                Regex regex = new Regex(IntegerPattern);
                Match match = regex.Match(cbText);

                int iSnoozeTime;

                try
                {
                    iSnoozeTime = int.Parse(match.Value);
                }
                catch (FormatException fe)
                {
                    MessageBox.Show(String.Format(VALTETIA.Languages.Properties.Resources.SnoozeTimeValidation, cbText),
                        VALTETIA.Languages.Properties.Resources.MicrosoftOutlook, MessageBoxButton.OK, MessageBoxImage.Warning);
                    logger.Error("Exception at snooze click {0}", fe.InnerException);
                    return;
                }

                // Marks the value as typed, so Snooze will not store it as the remembered choice.
                timeEdited = true; //if the time in cbBox is not a default time

                // Builds a fresh element whose label format follows the marker. Typed text
                // containing the before-start marker stays a before-start choice.
                se = ChekcForBeforeStart(se, strBeforeStart, cbText, iSnoozeTime);
            }

            Snooze(se, timeEdited, strBeforeStart);
        }

        /// <summary>
        /// Ignores the incoming element and returns a new one spanning SnoozeTime minutes. The
        /// label uses the before-start format only when strSelect contains the marker, and Snooze
        /// relies on that label to pick its arithmetic.
        /// </summary>
        private static SnoozeElement ChekcForBeforeStart(SnoozeElement se, string strBeforeStart, string strSelect, int SnoozeTime)
        {
            if (strSelect.Contains(strBeforeStart))
                se = new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, SnoozeTime), new TimeSpan(0, 0, SnoozeTime, 0));
            else
                se = new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesFormat, SnoozeTime), new TimeSpan(0, 0, SnoozeTime, 0));
            return se;
        }

        private void Snooze(SnoozeElement se, bool timeEdited, string strBeforeStart)
        {
            foreach (var item in lvReminderCollection.SelectedItems)
            {
                ReminderListItem selectedItem = item as ReminderListItem;
                if (selectedItem != null)
                {
                    // A before-start choice applies only to items not yet overdue that are due at
                    // least that many minutes ahead. Such items are snoozed until the offset
                    // before start. For example, an item due in 30 minutes with "10 before" is
                    // snoozed 20 minutes.
                    if (!selectedItem.IsOverdue && selectedItem.DueMinutes >= se.SnoozeTime && se.Display.Contains(strBeforeStart))
                    {
                        int tmpSnoozeTime = selectedItem.DueMinutes - (int)se.SnoozeTime;
                        selectedItem.Snooze(tmpSnoozeTime);
                    }
                    else
                    {
                        // All other cases snooze for the plain interval, including a before-start
                        // choice on an overdue item or one due sooner than the offset.
                        selectedItem.Snooze(se.SnoozeTime);
                        if (!timeEdited)
                        {
                            // Only choices picked from the list and reaching this branch are
                            // remembered, keyed by EntryID. The remembered element is the same
                            // object instance that AddDefaultSnoozeItem later compares against.
                            lastSelectedSnoozeElements[selectedItem.EntryID] = se;
                        }
                    }
                }
            }
        }

        private void btDismiss_Click(object sender, RoutedEventArgs e)
        {
            // Acts on every selected item.
            foreach (var item in lvReminderCollection.SelectedItems)
            {
                ReminderListItem selectedItem = item as ReminderListItem;
                selectedItem.Dismiss();
            }
        }

        private void btDismissAll_Click(object sender, RoutedEventArgs e)
        {
            // Acts on every listed item, whatever the selection.
            foreach (var item in this.lvReminderCollection.Items)
            {
                ReminderListItem reminderItem = item as ReminderListItem;
                reminderItem.Dismiss();
            }
        }

        private void btCloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btMinimizeWindow_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void dpHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is down, so other buttons are ignored.
            if(e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Handles both the split button and its menu entries. The target comes from the sender's
        /// Tag and is handed to PerformActionOnUri; any other sender leaves the target empty, which
        /// PerformActionOnUri ignores.
        /// </summary>
        private void OnActionMenuItemClick(object sender, RoutedEventArgs e)
        {
            if(sender != null)
            {
                string data = String.Empty;
                if(sender != null && sender is MenuItem)
                {
                    var menuItem = sender as MenuItem;
                    data = (string)menuItem.Tag;
                }
                else if (sender != null && sender is Button)
                {
                    var button = sender as Button;
                    data = (string)button.Tag;
                }

                PerformActionOnUri(data);
            }
        }

        /// <summary>
        /// The item's EventAction.Invoke becomes the Click handler directly, so its signature must
        /// match RoutedEventHandler.
        /// </summary>
        public MenuItem CreateContextMenuItem(string label, EventAction action)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Header = label;
            menuItem.Click += new RoutedEventHandler(action.Invoke);
            menuItem.RenderSize = new System.Windows.Size(152, 22);
            return menuItem;
        }

        /// <summary>
        /// This method updates details about the selected Reminder Item like Type, Subject, Time and Location.
        /// </summary>
        /// <param name="item"></param>
        private void UpdateSelectedItem(ReminderListItem item)
        {
            // Options are rebuilt per item. Before-start options are added first, so they appear
            // above the shared default intervals.
            cbSnoozeOptions.Items.Clear();

            if (!item.IsOverdue && lvReminderCollection.SelectedItems.Count < 2)
            {
                AddDynamicSnoozeElement(item);
            }
            //Add default snooze options to the list of Snooze option combobox
            AddDefaultSnoozeItem(item);

            imReminderTypeImage.Visibility = System.Windows.Visibility.Visible;
            imReminderTypeImage.Source = item.ImageSourceLarge;
            tbMeetingAgenda.Text = item.Subject;
            tbMeetingTime.Text = item.Time != null ? item.Time : string.Empty;
            tbMeetingLocation.Text = item.Location != null ? item.Location : string.Empty;
            ucSBJoinConf.Visibility = System.Windows.Visibility.Visible;
            // Reconfigures the call or join split button for this item.
            SetupActionButton(item);
        }

        /// <summary>
        /// Adds default snooze element to the list of snooze combobox, also selects the automatically added snooze to the default 5 minutes
        /// </summary>
        /// <param name="item"></param>
        private void AddDefaultSnoozeItem(ReminderListItem item)
        {
            // Adds every shared default element and decides which one gets selected. Because &&
            // binds tighter than ||, the first test is "due within 0 to 5 minutes, or overdue".
            foreach (SnoozeElement se in SnoozeElementCollection.SnoozeElements)
            {
                if (item.DueMinutes >= 0 && item.DueMinutes <= 5 || item.IsOverdue)
                {
                    // For such an item with no remembered choice, the 5-minute default is
                    // selected. For example, an item due in 3 minutes gets 5 minutes preselected.
                    // This replaces any selection made by AddDynamicSnoozeElement.
                    if(se.SnoozeTime == 5 && item.LastSelectedSnoozeItem == null)
                    {
                        cbSnoozeOptions.SelectedIndex = cbSnoozeOptions.Items.Add(se);
                        // Skips the general add below so the element is not listed twice.
                        continue;
                    }
                }

                // Otherwise the remembered element, compared with ==, is selected when it is among
                // the defaults.
                if (item.LastSelectedSnoozeItem == se)
                {
                    cbSnoozeOptions.SelectedIndex = cbSnoozeOptions.Items.Add(se);
                }
                else
                {
                    cbSnoozeOptions.Items.Add(se);
                }
            }
        }

        /// <summary>
        /// Computes and adds snooze dynamic options, if item is more than 15 minutes due time, then it adds following dynamic Snooze options; 
        /// like; Snooze 5 mintues before, Snooze 10 minutes before and Snooze 15 minutes before start time
        /// 
        /// </summary>
        /// <param name="item"></param>
        private void AddDynamicSnoozeElement(ReminderListItem item)
        {
            // Each before-start offset is offered only if the item is due later than that offset.
            // For an item due in 12 minutes, this adds 10, 5 and 0 minutes before start, but not
            // 15.
            if (item.DueMinutes > 15)
            {
                cbSnoozeOptions.Items.Add(new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, 15), new TimeSpan(0, 0, 15, 0)));
            }

            if (item.DueMinutes > 10)
            {
                cbSnoozeOptions.Items.Add(new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, 10), new TimeSpan(0, 0, 10, 0)));
            }

            if (item.DueMinutes > 5)
            {
                // The 5-before option is preselected only when nothing is remembered.
                // AddDefaultSnoozeItem can still move the selection to a remembered default.
                if(item.LastSelectedSnoozeItem == null)
                {
                    //default item will be shown selected in the case when last snoozed option chosen is not available
                    cbSnoozeOptions.SelectedIndex = cbSnoozeOptions.Items.Add(new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, 5), new TimeSpan(0, 0, 5, 0)));
                }
                else
                {
                    cbSnoozeOptions.Items.Add(new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, 5), new TimeSpan(0, 0, 5, 0)));
                }
            }

            if (item.DueMinutes > 0)
            {
                // A zero offset snoozes until the start time itself.
                cbSnoozeOptions.Items.Add(new SnoozeElement(String.Format(VALTETIA.Languages.Properties.Resources.dueMinutesBeforeFormat, 0), new TimeSpan(0, 0, 0, 0)));
            }
        }

        /// <summary>
        /// Updates due time of the reminder item.
        /// </summary>
        private void UpdateReminderDueTime()
        {
            // Queued on the window's dispatcher. Refresh makes the list redraw the due times that
            // UpdateDueTime changed on the items.
            Dispatcher.BeginInvoke(new System.Action(() => 
            {
                foreach (ReminderListItem reminderItem in this.lvReminderCollection.Items)
                {
                    reminderItem.UpdateDueTime();
                }
                this.lvReminderCollection.Items.Refresh();
            }));
        }

        /// <summary>
        /// creates and sets the join conference action button
        /// </summary>
        /// <param name="reminderItem"></param>
        private void SetupActionButton(ReminderListItem reminderItem)
        {
            // Clears entries from the previously shown item before new ones are added.
            ucSBJoinConf.ResetContextMenu();
            if (reminderItem != null)
            {
                CalledParty calledParty = reminderItem.CalledParty;
                string webCollabortionUrl = reminderItem.WebCollaborationUrl;
                // "Web only" means the item has a collaboration URL but no contacts to call. It
                // only changes the tooltip text in UpdateButtonImage.
                bool webCallabOnly = !String.IsNullOrEmpty(webCollabortionUrl) && (calledParty == null || calledParty.Contacts == null || calledParty.Contacts.Count == 0);
                UpdateButtonImage(reminderItem, calledParty, webCallabOnly);

                // Several contacts, or one contact plus a URL, produce a dropdown. One contact
                // alone makes a plain button that calls it. A URL alone makes a button that opens
                // it.
                if (calledParty != null && calledParty.Contacts != null && calledParty.Contacts.Count > 0)
                {
                    //Menu item only has more than one contact
                    if (calledParty.Contacts.Count > 1 || (calledParty.Contacts.Count == 1 && !String.IsNullOrEmpty(webCollabortionUrl)))
                    {
                        CreateMenuItem(calledParty, webCollabortionUrl);
                    }
                    else if (calledParty.Contacts.Count == 1)
                    {
                        UpdateJoinConf(calledParty.Contacts[0].Uri);
                    }
                }
                else if(!String.IsNullOrEmpty(webCollabortionUrl))
                {
                    //No called party but only WebCallabortionUrl
                    ucSBJoinConf.ToolTip = webCollabortionUrl;
                    UpdateJoinConf(webCollabortionUrl);
                }
            }
        }

        /// <summary>
        /// Creates and adds new menu items to the join conference button
        /// </summary>
        /// <param name="calledParty"></param>
        /// <param name="webCollabortionUrl"></param>
        private void CreateMenuItem(CalledParty calledParty, string webCollabortionUrl)
        {
            // One entry per contact, each carrying the contact's URI in Tag for
            // OnActionMenuItemClick.
            foreach (ContactNumber contact in calledParty.Contacts)
            {
                MenuItem mi = new MenuItem();
                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img.Source = Utility.ConvertImageToImageSource(Properties.Resources.makecallmenu2013);
                mi.Icon = img;
                mi.Header = contact.ToString();
                mi.ToolTip = contact.Uri;
                mi.Click += new RoutedEventHandler(this.OnActionMenuItemClick);
                mi.Tag = contact.Uri;
                ucSBJoinConf.AddContextMenuItem(mi);
            }

            // With a URL, two extra entries are added: one opens the URL, and one combines the
            // first contact's call with the URL.
            if (!String.IsNullOrEmpty(webCollabortionUrl))
            {
                MenuItem wcItem = new MenuItem();
                wcItem.Header = VALTETIA.Languages.Properties.Resources.conferenceWebCollaboration;
                wcItem.ToolTip = webCollabortionUrl;
                wcItem.Click += new RoutedEventHandler(this.OnActionMenuItemClick);
                wcItem.Tag = webCollabortionUrl;
                ucSBJoinConf.AddContextMenuItem(wcItem);

                MenuItem bothItem = new MenuItem();
                bothItem.Header = string.Format(VALTETIA.Languages.Properties.Resources.bothOptions, calledParty.Contacts[0].ToString());
                bothItem.ToolTip = $"{calledParty.Contacts[0].Uri}, {webCollabortionUrl}";
                bothItem.Click += new RoutedEventHandler(this.OnActionMenuItemClick);
                // Encodes both targets as "both|<contact uri>|<url>", which PerformActionOnUri
                // splits on '|'.
                bothItem.Tag = "both" + '|' + calledParty.Contacts[0].Uri + '|' + webCollabortionUrl;
                ucSBJoinConf.AddContextMenuItem(bothItem);
            }

            // In dropdown mode the button itself carries no target; actions come from the menu
            // entries.
            ucSBJoinConf.Tag = String.Empty;
            ucSBJoinConf.Mode = VALTETIA.UserControls.SplitButtonWpfMode.Dropdown;
        }
        
        /// <summary>
        /// Updates and sets join confernece button's tag and sets the mode of splitbutton to button
        /// </summary>
        /// <param name="tag"></param>
        private void UpdateJoinConf(string tag)
        {
            ucSBJoinConf.Tag = tag;
            // Removing before adding keeps exactly one handler attached across repeated calls.
            // Removal matches a delegate built from the same method and target.
            ucSBJoinConf.Click -= new RoutedEventHandler(OnActionMenuItemClick);
            ucSBJoinConf.Click += new RoutedEventHandler(OnActionMenuItemClick);
            ucSBJoinConf.Mode = VALTETIA.UserControls.SplitButtonWpfMode.Button;
        }

        /// <summary>
        /// Updates the tooltip of action button, Called party name for quickcall and based on the reminder Item it is join or host conference
        /// </summary>
        /// <param name="reminderItem"></param>
        private void UpdateButtonImage(ReminderListItem reminderItem, CalledParty calledParty, bool webCallabOnly)
        {
            // Picks the icon and tooltip for the item's action. None, or any unlisted value, hides
            // the button.
            switch (reminderItem.ReminderAction)
            {
                case ReminderAction.CallContact:
                    ucSBJoinConf.Visibility = System.Windows.Visibility.Visible;
                    ucSBJoinConf.PartImageSource = Utility.ConvertBitmapToImageSource(Properties.Resources.makecall2013);
                    // The tooltip names the called party's display name.
                    ucSBJoinConf.ToolTip = String.Format(VALTETIA.Languages.Properties.Resources.quickCallFormat, calledParty.DisplayName);
                    break;
                case ReminderAction.JoinConference:
                    ucSBJoinConf.Visibility = System.Windows.Visibility.Visible;
                    ucSBJoinConf.PartImageSource = Utility.ConvertBitmapToImageSource(Properties.Resources.conference2013);
                    ucSBJoinConf.ToolTip = webCallabOnly ? VALTETIA.Languages.Properties.Resources.conferenceWebCollaboration : VALTETIA.Languages.Properties.Resources.tipClickToJoin;
                    break;
                case ReminderAction.HostConference:
                    ucSBJoinConf.Visibility = System.Windows.Visibility.Visible;
                    ucSBJoinConf.PartImageSource = Utility.ConvertBitmapToImageSource(Properties.Resources.conference2013);
                    ucSBJoinConf.ToolTip = webCallabOnly ? VALTETIA.Languages.Properties.Resources.conferenceWebCollaboration : VALTETIA.Languages.Properties.Resources.tipClickToHost;
                    break;
                case ReminderAction.None:
                default:
                    ucSBJoinConf.ToolTip = String.Empty;
                    ucSBJoinConf.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Routes a target three ways: a "both" entry places a call and opens the URL, a URL opens
        /// web collaboration, and anything else is dialed.
        /// </summary>
        private void PerformActionOnUri(string uri)
        {
            if(!string.IsNullOrEmpty(uri))
            {
                if (uri.StartsWith("both"))
                {
                    string[] data = uri.Split(new char[] { '|' });
                    // An entry that splits into anything other than three parts, for example
                    // because a part contains '|', does nothing.
                    if (data.Length == 3)
                    {
                        string uriPhone = data[1];
                        string uriWebCollaboration = data[2];
                        Utility.MakeCall(uriPhone);
                        WebCollaboration.StartWebCollaborationAsync(uriWebCollaboration);
                    }
                }
                else if (Galdevia.Collaboration.CustomMatching.WebConference.IsUrl(uri))
                {
                    WebCollaboration.StartWebCollaborationAsync(uri);
                }
                else
                {
                    Utility.MakeCall(uri);
                }
            }
        }

        /// <summary>
        /// When we have available information about reminder collection we update reminder window
        /// </summary>
        /// <param name="reminders"></param>
        public void UpdateReminderWindow(Reminders reminders, ReminderCollectionChangeType changeType)
        {
            //Update necessary details of reminder window based on Reminders returned by GetActiveServerReminders
            this.Dispatcher.BeginInvoke(new ExecuteMethod((Reminders rmds) =>
            {
                // Runs on the window's dispatcher, so callers may be on another thread. The
                // Reminders collection arrives as the lambda argument.
                List<ReminderListItem> itemCollection = new List<ReminderListItem>();

                //Iterate trough reminders and create item list for reminder window
                foreach (Reminder reminder in rmds)
                {
                    // Hidden reminders are left out of the list and of the count in the title.
                    if(reminder.IsVisible)
                    {
                        ReminderListItem item = new ReminderListItem(reminder, AddIn);
                        // Set the lastSelectedSnoozeItem Property, this property is used to highlight (select) the snooze element (combobox)
                        SnoozeElement lastSelectedSnoozeItem = null;
                        // TryGetValue leaves the out value null when the EntryID has no remembered
                        // choice.
                        lastSelectedSnoozeElements.TryGetValue(item.EntryID, out lastSelectedSnoozeItem);
                        if (lastSelectedSnoozeItem != null)
                        { 
                            item.LastSelectedSnoozeItem = lastSelectedSnoozeItem;
                        }
                        

                        itemCollection.Add(item);
                    }
                }
                
                // Sort the itemCollection, based on the due time, latest reminder item has the higest priority
                itemCollection.Sort((x, y) => DateTime.Compare(y.Due, x.Due));

                // Each call replaces the list source. The comparer sorts by Due in descending
                // order, so the earliest-due reminder ends up last.
                this.lvReminderCollection.ItemsSource = itemCollection;
                if(this.lvReminderCollection.Items.Count > 0)
                {
                    // Selects the last item, which is the earliest due, and re-enables the
                    // controls.
                    this.lvReminderCollection.SelectedIndex = this.lvReminderCollection.Items.Count - 1;
                    btDismiss.IsEnabled = btDismissAll.IsEnabled = btSnooze.IsEnabled = lvReminderCollection.IsEnabled = true;
                    ReminderListItem selectedItem = this.lvReminderCollection.Items[this.lvReminderCollection.Items.Count - 1] as ReminderListItem;

                    // One reminder gets the plain title; more get the count format, for example 3
                    // gives the format filled with 3.
                    if (itemCollection.Count == 1)
                    {
                        lbReminderWindowCaption.Content = this.Title = VALTETIA.Languages.Properties.Resources.titleReminder;
                    }
                    else
                    {
                        lbReminderWindowCaption.Content = this.Title = String.Format(VALTETIA.Languages.Properties.Resources.titleReminderFormat, itemCollection.Count);
                    }
                    UpdateSelectedItem(selectedItem);

                    //Show the window
                    Show();
                    // Show does not restore a minimized window, so its state is reset explicitly.
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Normal;
                    }
                }
                else if(this.lvReminderCollection.Items.Count == 0)
                {
                    // An empty list with change type None shows the window with a "no reminders"
                    // state and disabled controls. Any other change type, such as an empty list
                    // after the last reminder was snoozed, closes the window; Closing then stops
                    // the timer. WPF cannot show a closed Window again.
                    if (changeType == ReminderCollectionChangeType.None)
                    {
                        tbMeetingAgenda.Text = tbMeetingLocation.Text = String.Empty;
                        tbMeetingTime.Text = VALTETIA.Languages.Properties.Resources.titleNoReminders;
                        lbReminderWindowCaption.Content = this.Title = String.Format(VALTETIA.Languages.Properties.Resources.titleReminderFormat, 0);
                        btDismiss.IsEnabled = false;
                        btDismissAll.IsEnabled = false;
                        btSnooze.IsEnabled = false;
                        lvReminderCollection.IsEnabled = false;
                        Show();
                    }
                    else
                    {   //We can get empty collection after one reminder is snoozed
                        Close();
                    }
                }                
            }), reminders);
        }
    }
}
