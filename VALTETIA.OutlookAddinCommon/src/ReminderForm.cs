namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Galdevia.Collaboration.CustomMatching;
    using Microsoft.Office.Interop.Outlook;
    using VALTETIA.Languages.Properties;
    using VALTETIA.OfficeAddinCommon;

    /// <summary>
    /// The reminder window of Outlook 2010 and earlier: the visible reminders, latest due first,
    /// the selected one's details with its call or conference action, and open, dismiss and
    /// snooze. Snoozing "before start" snoozes until that many minutes before the item is due.
    /// </summary>
    public class ReminderForm : Form
    {
        private readonly OutlookAddinCommon addin;
        private readonly ListView lvReminders = new ListView();
        private readonly Label lbSubject = new Label();
        private readonly Label lbDetails = new Label();
        private readonly Button btAction = new Button();
        private readonly ComboBox cbSnooze = new ComboBox();
        private readonly Button btSnooze = new Button();
        private readonly Button btDismiss = new Button();
        private readonly Button btDismissAll = new Button();
        private readonly Button btOpen = new Button();
        private readonly ContextMenuStrip actionMenu = new ContextMenuStrip();
        /// <summary>
        /// A Windows Forms timer, so ticks run on the window's thread. It fires every minute to
        /// refresh the due times and stops when the window closes.
        /// </summary>
        private readonly Timer dueTimer = new Timer();
        /// <summary>
        /// Marks which snooze entries mean "minutes before start" rather than "snooze for". Rebuilt
        /// with each selection.
        /// </summary>
        private readonly HashSet<SnoozeElement> beforeStartElements = new HashSet<SnoozeElement>();

        public ReminderForm(OutlookAddinCommon addin)
        {
            this.addin = addin;
            // The language pack is set up before any resource text below is read.
            VALTETIA.Languages.LangUtils.SetupLanguagePack();

            this.Text = Resources.titleReminder;
            this.ClientSize = new Size(440, 330);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.lbSubject.SetBounds(12, 10, 300, 18);
            this.lbSubject.Font = new Font(this.Font, FontStyle.Bold);
            this.lbDetails.SetBounds(12, 30, 300, 34);
            this.btAction.SetBounds(318, 10, 110, 50);
            this.btAction.TextImageRelation = TextImageRelation.ImageAboveText;
            this.btAction.Click += (s, e) => this.OnActionClick();

            ImageList images = new ImageList();
            // The order of these images fixes their indexes in the list.
            images.Images.AddRange(new Image[] { Properties.Resources.meetingNew, Properties.Resources.taskNew, Properties.Resources.mailNew, Properties.Resources.contactNew });
            this.lvReminders.SetBounds(12, 70, 416, 150);
            this.lvReminders.View = View.Details;
            this.lvReminders.FullRowSelect = true;
            this.lvReminders.HideSelection = false;
            this.lvReminders.ShowItemToolTips = true;
            this.lvReminders.SmallImageList = images;
            this.lvReminders.Columns.Add(Resources.titleReminder, 280);
            this.lvReminders.Columns.Add(string.Empty, 110);
            this.lvReminders.ListViewItemSorter = new ReminderListItemComparer();
            this.lvReminders.SelectedIndexChanged += (s, e) => this.UpdateSelectedItem();
            this.lvReminders.DoubleClick += (s, e) => this.OpenSelected();
            this.lvReminders.MouseUp += this.OnReminderListMouseUp;

            this.btDismissAll.SetBounds(12, 226, 100, 24);
            this.btDismissAll.Text = Resources.btDismissAllReminders;
            // Dismiss all passes every entry, selected or not.
            this.btDismissAll.Click += (s, e) => this.Dismiss(this.lvReminders.Items);
            this.btOpen.SetBounds(222, 226, 100, 24);
            this.btOpen.Text = Resources.menuOpen;
            this.btOpen.Click += (s, e) => this.OpenSelected();
            this.btDismiss.SetBounds(328, 226, 100, 24);
            this.btDismiss.Text = Resources.btDismissReminder;
            this.btDismiss.Click += (s, e) => this.Dismiss(this.lvReminders.SelectedItems);

            Label lbSnooze = new Label { Text = Resources.lbSnoozeReminder };
            lbSnooze.SetBounds(12, 262, 300, 18);
            this.cbSnooze.SetBounds(12, 284, 310, 24);
            this.cbSnooze.DropDownStyle = ComboBoxStyle.DropDownList;
            this.btSnooze.SetBounds(328, 283, 100, 24);
            this.btSnooze.Text = Resources.btSnoozeReminder;
            this.btSnooze.Click += (s, e) => this.SnoozeSelected();

            this.Controls.AddRange(new Control[] { this.lbSubject, this.lbDetails, this.btAction, this.lvReminders, this.btDismissAll, this.btOpen, this.btDismiss, lbSnooze, this.cbSnooze, this.btSnooze });

            this.dueTimer.Interval = 60000;
            this.dueTimer.Tick += (s, e) => this.UpdateDueTimes();
            this.dueTimer.Start();
            this.FormClosed += (s, e) => this.dueTimer.Stop();
        }

        /// <summary>
        /// Lists the visible reminders and shows the window; after a change that leaves none, the
        /// window closes. Runs on the window's thread.
        /// </summary>
        public void UpdateReminderWindow(Reminders reminders, ReminderCollectionChangeType changeType)
        {
            // BeginInvoke needs a window handle. Until one exists, the call runs on the calling
            // thread.
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.UpdateReminderWindow(reminders, changeType)));
                return;
            }

            // BeginUpdate and EndUpdate give a single repaint for the rebuilt list.
            this.lvReminders.BeginUpdate();
            this.lvReminders.Items.Clear();
            foreach (Reminder reminder in reminders)
            {
                if (reminder.IsVisible)
                {
                    this.lvReminders.Items.Add(new ReminderListItem(reminder, this.addin));
                }
            }

            this.lvReminders.EndUpdate();

            int count = this.lvReminders.Items.Count;
            if (count > 0)
            {
                this.Text = count == 1 ? Resources.titleReminder : string.Format(Resources.titleReminderFormat, count);
                // The last entry is the one due first.
                this.lvReminders.Items[count - 1].Selected = true;
                this.UpdateSelectedItem();
                this.Show();
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Normal;
                }
            }
            else if (changeType == ReminderCollectionChangeType.None)
            {
                this.Text = string.Format(Resources.titleReminderFormat, 0);
                this.lbSubject.Text = string.Empty;
                this.lbDetails.Text = Resources.titleNoReminders;
                this.UpdateSelectedItem();
                this.Show();
            }
            else
            {
                this.Close();
            }
        }

        private ReminderListItem SelectedItem
        {
            get
            {
                int selected = this.lvReminders.SelectedItems.Count;
                // With several entries selected, the last one is taken.
                return selected > 0 ? (ReminderListItem)this.lvReminders.SelectedItems[selected - 1] : null;
            }
        }

        private void UpdateSelectedItem()
        {
            ReminderListItem item = this.SelectedItem;
            // The per-item buttons need a selection; Dismiss all needs at least one entry.
            this.btDismiss.Enabled = this.btOpen.Enabled = this.btSnooze.Enabled = this.cbSnooze.Enabled = item != null;
            this.btDismissAll.Enabled = this.lvReminders.Items.Count > 0;
            this.btAction.Visible = item != null && item.ReminderAction != ReminderAction.None;
            if (item == null)
            {
                return;
            }

            this.lbSubject.Text = item.Subject;
            this.lbDetails.Text = item.Details;
            this.FillSnoozeOptions(item);
            switch (item.ReminderAction)
            {
                case ReminderAction.CallContact:
                    this.btAction.Image = Properties.Resources.makecall;
                    this.btAction.Text = string.Format(Resources.quickCallFormat, item.CalledParty.DisplayName);
                    break;
                case ReminderAction.JoinConference:
                    this.btAction.Image = Properties.Resources.conference;
                    this.btAction.Text = Resources.tipClickToJoin;
                    break;
                case ReminderAction.HostConference:
                    this.btAction.Image = Properties.Resources.conference;
                    this.btAction.Text = Resources.tipClickToHost;
                    break;
            }
        }

        /// <summary>
        /// "Before start" choices for an item not yet due, then the fixed times; the one of five
        /// minutes is chosen.
        /// </summary>
        private void FillSnoozeOptions(ReminderListItem item)
        {
            this.cbSnooze.Items.Clear();
            this.beforeStartElements.Clear();
            SnoozeElement chosen = null;
            // "Before start" is offered only for a single entry not yet overdue, and only for
            // minutes strictly below the time left. For example, due in 12 minutes offers 15? no,
            // 10, 5 and 0, and 5 is chosen. Due in 4 offers only 0, so the fixed entry of 5
            // minutes is chosen instead.
            if (!item.IsOverdue && this.lvReminders.SelectedItems.Count < 2)
            {
                foreach (int minutes in new[] { 15, 10, 5, 0 })
                {
                    if (item.DueMinutes > minutes)
                    {
                        SnoozeElement element = new SnoozeElement(string.Format(Resources.dueMinutesBeforeFormat, minutes), TimeSpan.FromMinutes(minutes));
                        this.beforeStartElements.Add(element);
                        this.cbSnooze.Items.Add(element);
                        chosen = minutes == 5 ? element : chosen;
                    }
                }
            }

            foreach (SnoozeElement element in SnoozeElementCollection.SnoozeElements)
            {
                this.cbSnooze.Items.Add(element);
                // The first fixed entry of 5 minutes is chosen only if no "before start" entry
                // was.
                chosen = chosen ?? (element.SnoozeTime == 5 ? element : null);
            }

            // The choice last made for this item is restored while the list still holds it.
            this.cbSnooze.SelectedItem = item.LastSelectedSnoozeItem != null && this.cbSnooze.Items.Contains(item.LastSelectedSnoozeItem) ? item.LastSelectedSnoozeItem : chosen;
        }

        private void SnoozeSelected()
        {
            SnoozeElement element = this.cbSnooze.SelectedItem as SnoozeElement;
            if (element == null)
            {
                return;
            }

            // The selection is copied first, so the loop does not run over a list that may change
            // while items are snoozed.
            foreach (ReminderListItem item in new List<ReminderListItem>(this.ItemsOf(this.lvReminders.SelectedItems)))
            {
                // For example, due in 12 minutes with "5 before start" snoozes for 7. If the item
                // has since become overdue or too close, the minutes are used as a plain snooze.
                bool beforeStart = this.beforeStartElements.Contains(element) && !item.IsOverdue && item.DueMinutes >= element.SnoozeTime;
                item.Snooze(beforeStart ? item.DueMinutes - element.SnoozeTime : element.SnoozeTime);
            }
        }

        private void Dismiss(System.Collections.IList items)
        {
            // Copied first, as in SnoozeSelected, because dismissing may change the list.
            foreach (ReminderListItem item in new List<ReminderListItem>(this.ItemsOf(items)))
            {
                item.Dismiss();
            }
        }

        private IEnumerable<ReminderListItem> ItemsOf(System.Collections.IList items)
        {
            foreach (object item in items)
            {
                yield return (ReminderListItem)item;
            }
        }

        private void OpenSelected()
        {
            ReminderListItem item = this.SelectedItem;
            if (item != null)
            {
                item.OpenItem();
            }
        }

        private void UpdateDueTimes()
        {
            foreach (ReminderListItem item in this.lvReminders.Items)
            {
                item.UpdateDueTime();
            }
        }

        private void OnReminderListMouseUp(object sender, MouseEventArgs e)
        {
            ReminderListItem item = this.SelectedItem;
            // The count check ensures the item is not null. The menu is rebuilt from the item on
            // each right click.
            if (e.Button == MouseButtons.Right && this.lvReminders.SelectedItems.Count == 1 && item.ContextMenu != null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.AddRange(item.ContextMenu.ToArray());
                menu.Show(this.lvReminders, e.Location);
            }
        }

        /// <summary>
        /// One number or link is used at once; several, or a number with a link, are offered in a
        /// menu.
        /// </summary>
        private void OnActionClick()
        {
            ReminderListItem item = this.SelectedItem;
            CalledParty party = item != null ? item.CalledParty : null;
            string url = item != null ? item.WebCollaborationUrl : null;
            int numbers = party != null ? party.Contacts.Count : 0;
            // A single number alone, or a link alone, is acted on at once. With neither, the null
            // URL makes PerformActionOnUri do nothing.
            if (numbers > 1 || (numbers == 1 && !string.IsNullOrEmpty(url)))
            {
                this.actionMenu.Items.Clear();
                foreach (ContactNumber contact in party.Contacts)
                {
                    this.AddActionMenuItem(contact.ToString(), contact.Uri);
                }

                if (!string.IsNullOrEmpty(url))
                {
                    this.AddActionMenuItem(Resources.conferenceWebCollaboration, url);
                    // The combined entry always uses the first number, tagged "both|number|url".
                    this.AddActionMenuItem(string.Format(Resources.bothOptions, party.Contacts[0]), "both|" + party.Contacts[0].Uri + "|" + url);
                }

                this.actionMenu.Show(this.btAction, new Point(0, this.btAction.Height));
            }
            else
            {
                PerformActionOnUri(numbers == 1 ? party.Contacts[0].Uri : url);
            }
        }

        private void AddActionMenuItem(string text, string uri)
        {
            this.actionMenu.Items.Add(text, null, (s, e) => PerformActionOnUri(uri));
        }

        private static void PerformActionOnUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return;
            }

            // The combined form is exactly three parts with the both-option marker first. The call
            // is placed before the web session starts.
            string[] both = uri.Split('|');
            if (both.Length == 3 && both[0] == Utility.BothOptionString)
            {
                Utility.MakeCall(both[1]);
                WebCollaboration.StartWebCollaborationAsync(both[2]);
            }
            else if (WebConference.IsUrl(uri))
            {
                WebCollaboration.StartWebCollaborationAsync(uri);
            }
            else
            {
                Utility.MakeCall(uri);
            }
        }
    }
}
