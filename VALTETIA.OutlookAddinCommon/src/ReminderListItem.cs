/*
 * Wraps an Outlook reminder in a WinForms list view row that shows a localized countdown to the
 * item's due or start time. The constructor stores the reminder and then builds the row's text,
 * images, due sub-item and suggested action, branching on whether the reminder's item is an
 * appointment, task, mail or contact. It then builds two parallel context menus whose handlers act
 * on that same Outlook item. Task, mail and contact due dates are moved to 17:00, and fall back to
 * the reminder time when Outlook reports its empty date. UpdateDueTime recomputes the countdown
 * later, and OpenItem, Snooze and Dismiss pass straight through to Outlook.
 */
namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Reminder list item that wraps an Outlook Reminder value. Currently handles tasks, mail, contacts and appointments.
    /// </summary>
    public class ReminderListItem:ListViewItem
    {
        /// <summary>
        /// _image backs Image and largeImage backs ImageSourceLarge; both are set only by the
        /// per-type build methods, so they stay null when the reminder's item is none of the four
        /// handled types.
        /// </summary>
        private Image _image;
        private Image largeImage;
        /// <summary>
        /// Gets the reminder item associated with this list item.
        /// </summary>
        /// <value>
        /// The reminder item.
        /// </value>
        public Microsoft.Office.Interop.Outlook.Reminder ReminderItem { get;private set;}
        /// <summary>
        /// Subject is also copied into the tooltip by BuildDetails; for mail its source depends on
        /// FlagRequest, as set in BuildDetialsForMailItem.
        /// </summary>
        public string Subject { get; private set; }
        /// <summary>
        /// Details is a localized line built from a resource format; appointments get two lines,
        /// start time then location, joined by Environment.NewLine.
        /// </summary>
        public string Details { get; private set; }
        /// <summary>
        /// Time holds the formatted due or start time as set at construction; UpdateDueTime does
        /// not refresh it.
        /// </summary>
        public string Time { get; private set; }
        /// <summary>
        /// Location is filled only for appointments and stays null for the other item types.
        /// </summary>
        public string Location { get; private set; }
        /// <summary>
        /// Gets the item due date.
        /// </summary>
        /// <value>
        /// The due date of the item.
        /// </value>
        public DateTime Due { get; private set; }
        /// <summary>
        /// DueString is the countdown text shown in the due sub-item; UpdateDueTime writes the same
        /// value here and into the sub-item so the two stay in step.
        /// </summary>
        public string DueString { get; set; }
        /// <summary>
        /// IsOverdue is set as a side effect of DueInTime: true within 59 seconds either side of
        /// the due time and whenever the due time has passed, false otherwise.
        /// </summary>
        public bool IsOverdue { get; private set; }
        /// <summary>
        /// Gets the due minutes remaining for this item.
        /// </summary>
        /// <value>
        /// The remaining due minutes.
        /// </value>
        public Int32 DueMinutes { get; private set; }
        /// <summary>
        /// Gets the called party associated with this item.
        /// </summary>
        /// <value>
        /// The called party for an appointment or contact. 
        /// </value>
        public VALTETIA.OfficeAddinCommon.CalledParty CalledParty { get; private set; }
        /// <summary>
        /// Gets the web collaboration URL for this appointment or contact.
        /// </summary>
        /// <value>
        /// The web collaboration URL.
        /// </value>
        public string WebCollaborationUrl { get; private set; }
        /// <summary>
        /// Gets the suggested action for this item as indicated by the reminder pane.
        /// </summary>
        /// <value>
        /// The suggested action.
        /// </value>
        public ReminderAction ReminderAction { get; private set; }
        /// <summary>
        /// Gets the default image source, made from <see cref="Image"/> when it is read.
        /// </summary>
        /// <value>
        /// The default image source.
        /// </value>
        public System.Windows.Media.ImageSource ImageSource
        {
            // Converts on every read, so each call produces a new image source from the current
            // Image.
            get { return Utility.ConvertImageToImageSource(this.Image); }
        }
        /// <summary>
        /// Gets the default large image source, made when it is read.
        /// </summary>
        /// <value>
        /// The default large image source.
        /// </value>
        public System.Windows.Media.ImageSource ImageSourceLarge
        {
            // Like ImageSource, this converts on every read, here from largeImage, which only the
            // build methods assign.
            get { return Utility.ConvertImageToImageSource(this.largeImage); }
        }

        /// <summary>
        /// Gets the item image.
        /// </summary>
        /// <value>
        /// The item image.
        /// </value>
        public Image Image
        {
            get
            {
                return _image;
            }
            // Private setter: only the build methods pick the image, according to the item type.
            private set
            {
                _image = value;
            }
        }

        /// <summary>
        /// Handle to the sub-item added by a build method; UpdateDueTime rewrites its text in
        /// place. It stays null when no build branch matched, which makes UpdateDueTime do nothing.
        /// </summary>
        private System.Windows.Forms.ListViewItem.ListViewSubItem DueSubItem { get; set; }

        /// <summary>
        /// Gets the item context menu.
        /// </summary>
        /// <value>
        /// The item context menu.
        /// </value>
        public List<ToolStripItem> ContextMenu { get; private set; }

        /// <summary>
        /// ContextMenuItems mirrors ContextMenu action for action as label and handler pairs,
        /// without the separators; BuildContextMenu fills both, so they must be changed together.
        /// </summary>
        public List<ContextMenuItem> ContextMenuItems { get; private set; }

        public SnoozeElement LastSelectedSnoozeItem {get;set;}

        /// <summary>
        /// EntryID is copied from the Outlook item by each build method and stays null for
        /// unhandled item types.
        /// </summary>
        public string EntryID { get; set; }

        /// <summary>
        /// Maps two-letter resource culture names to specific cultures, e.g. "ko" becomes "ko-KR";
        /// GetCCECultureInfo passes any name not listed here through unchanged.
        /// </summary>
        private Dictionary<string, string> CCESupportedCultures = new Dictionary<string, string>() { { "en", "en-US" }, { "ko", "ko-KR" },  { "nl", "nl-NL" }, { "de", "de-DE" }, { "fr", "fr-FR" },{  "it", "it-IT" }, { "ru", "ru-RU" }, { "ja", "ja-JP" }, { "es", "es-ES" } };

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderListItem"/> class.
        /// </summary>
        /// <param name="reminder">Outlook Reminder object.</param>
        /// <param name="addin">COM Addin.</param>
        public ReminderListItem(Outlook.Reminder reminder, VALTETIA.OutlookAddinCommon.OutlookAddinCommon addin)
        {
            // Only the reminder is required; a null addin is accepted and simply leaves
            // CalledParty unset for mail and contacts.
            if (reminder == null)
            {
                throw new ArgumentNullException("reminder");
            }

            // Created before BuildContextMenu runs because that method appends to it; ReminderItem
            // must likewise be set before BuildDetails, which reads it.
            this.ContextMenuItems = new List<ContextMenuItem>();
            this.ReminderItem = reminder;
            BuildDetails(addin);
            // ContextMenu is null when the reminder has no item, while ContextMenuItems is then an
            // empty list.
            ContextMenu = BuildContextMenu();
        }

        /// <summary>
        /// The localized label serves as both Name and Text, so the name changes with the UI
        /// language; the size is fixed at 152 by 22 pixels.
        /// </summary>
        private ToolStripMenuItem CreateMenuItem(string label, EventHandler ev)
        {
            var itm = new ToolStripMenuItem();
            itm.Name = label;
            itm.Size = new System.Drawing.Size(152, 22);
            itm.Text = label;
            itm.Click += ev;
            return itm;
        }

        /// <summary>
        /// When the reminder has an item, Open comes first; tasks add mark complete and delete,
        /// mail and contacts add mark complete and clear flag, and appointments get only Open. Each
        /// action is added twice, once as a ToolStripItem and once as a ContextMenuItem, with the
        /// same behavior.
        /// </summary>
        private List<ToolStripItem> BuildContextMenu()
        {
            List<ToolStripItem> ret = null;
            if (this.ReminderItem.Item != null)
            {
                // The handlers capture the typed Outlook item at build time, so a click acts on
                // that captured object rather than reading ReminderItem.Item again.
                ret = new List<ToolStripItem> { CreateMenuItem(Languages.Properties.Resources.menuOpen, delegate { OpenItem(); }) };
                this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuOpen, (s,e) => OpenItem()));
                if (this.ReminderItem.Item is Outlook.TaskItem)
                {
                    var ti = this.ReminderItem.Item as Outlook.TaskItem;
                    // Separators appear only in the ToolStrip list, never in ContextMenuItems.
                    ret.Add(new ToolStripSeparator());
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuMarkComplete, delegate { ti.MarkComplete(); }));
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuDeleteTask, delegate { ti.Delete(); }));
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuMarkComplete, (s,e) => ti.MarkComplete()));
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuDeleteTask, (s,e) => ti.Delete()));
                }
                else if (this.ReminderItem.Item is Outlook.MailItem)
                {
                    var mi = this.ReminderItem.Item as Outlook.MailItem;
                    ret.Add(new ToolStripSeparator());
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuMarkComplete, delegate 
                    {
                        // Completion stamps the completed date and turns the reminder off; Save
                        // persists both changes to the item.
                        mi.TaskCompletedDate = DateTime.Now;
                        mi.ReminderSet = false;
                        mi.Save();
                    }));
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuClearFlag, delegate 
                    {
                        // Unlike mark complete, this removes the flag instead of stamping a
                        // completed date; both actions switch the reminder off and save.
                        mi.ClearTaskFlag();
                        mi.ReminderSet = false;
                        mi.Save();
                    }));
                    // These are the same two actions as the ToolStrip items above, duplicated for
                    // ContextMenuItems; an edit to one lambda must be repeated in its twin.
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuMarkComplete, (s,e)=>
                    {
                        mi.TaskCompletedDate = DateTime.Now;
                        mi.ReminderSet = false;
                        mi.Save();
                    }));
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuClearFlag, (s,e)=>
                    {
                        mi.ClearTaskFlag();
                        mi.ReminderSet = false;
                        mi.Save();
                    }));
                }
                else if (this.ReminderItem.Item is Outlook.ContactItem)
                {
                    // Contacts get the same pair of actions as mail, using the contact's own task
                    // flag properties.
                    var ci = this.ReminderItem.Item as Outlook.ContactItem;
                    ret.Add(new ToolStripSeparator());
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuMarkComplete, delegate 
                    {
                        ci.TaskCompletedDate = DateTime.Now;
                        ci.ReminderSet = false;
                        ci.Save();
                    }));
                    ret.Add(CreateMenuItem(Languages.Properties.Resources.menuClearFlag, delegate
                    {
                        ci.ClearTaskFlag();
                        ci.ReminderSet = false;
                        ci.Save();
                    }));
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuMarkComplete, (s,e)=>
                    {
                        ci.TaskCompletedDate = DateTime.Now;
                        ci.ReminderSet = false;
                        ci.Save();
                    }));
                    this.ContextMenuItems.Add(new ContextMenuItem(Languages.Properties.Resources.menuClearFlag, (s,e)=>
                    {
                        ci.ClearTaskFlag();
                        ci.ReminderSet = false;
                        ci.Save();
                    }));
                }
            }
            return ret;
        }

        /// <summary>
        /// Return localized string indicating the time remaining until the event.
        /// </summary>
        /// <param name="start">Start time of event.</param>
        /// <returns>Localized string indicating time until event begins.</returns>
        private string DueInTime(DateTime start)
        {
            var rc = string.Empty;
            DateTime now = DateTime.Now;
            // Duration() makes the gap non-negative, so past and future times are measured alike
            // here, and the direction is recovered later by comparing start with now.
            TimeSpan dur = (start - now).Duration();
            // Anything within 59 seconds either way reads as due now and is flagged overdue, even
            // if slightly in the future; e.g. 40 seconds ahead gives DueMinutes =
            // Convert.ToInt32(0.67) = 1.
            if (dur < TimeSpan.FromSeconds(59))
            {
                // Within the next minute - compare seconds
                rc = Languages.Properties.Resources.dueNow;
                this.IsOverdue = true;
                this.DueMinutes = Convert.ToInt32(dur.TotalMinutes);          
            }
            else
            {
                // now is passed along so the overdue test in CalculateDueMinutes uses the same
                // instant that produced dur.
                CalculateDueMinutes(start, ref rc, now, ref dur);
            }

            return rc;
        }
        /// <summary>
        /// Calculate the minutes until a the event starts.
        /// </summary>
        /// <param name="start">The start time of the event.</param>
        /// <param name="rc">The return value string.</param>
        /// <param name="now">Current date/time.</param>
        /// <param name="dur">The time span between <paramref name="start"/> and <paramref name="now"/>.</param>
        private void CalculateDueMinutes(DateTime start, ref string rc, DateTime now, ref TimeSpan dur)
        {
            // The unit is chosen from day counts rounded by Convert.ToInt32, which rounds to
            // nearest with ties to even: 1.4 days gives 1 and the single-day text, 3.6 days gives
            // 4 days, 6.5 days rounds to 6, 7.5 days rounds to 8, and 10 days gives 10/7 = 1.43,
            // rounded to a week count of 1.
            string due = string.Empty;
            if (dur.TotalDays < 1)
            {
                FormatDueString(ref dur, ref due);
            }
            else if (Convert.ToInt32(dur.TotalDays) == 1)
            {
                due = Languages.Properties.Resources.dueDay;
            }
            else if (Convert.ToInt32(dur.TotalDays) < 7)
            {
                due = string.Format(Languages.Properties.Resources.dueDaysFormat, Convert.ToInt32(dur.TotalDays));
            }
            else if (Convert.ToInt32(dur.TotalDays) == 7)
            {
                due = Languages.Properties.Resources.dueWeek;
            }
            else
            {
                due = string.Format(Languages.Properties.Resources.dueWeeksFormat, Convert.ToInt32(dur.TotalDays / 7));
            }

            // The direction comes from the raw times because dur is never negative; an overdue gap
            // wraps the same unit text in overdueFormat, e.g. 3 hours late gives the overdue form
            // of the 3 hours text.
            if (start < now)
            {
                rc = string.Format(Languages.Properties.Resources.overdueFormat, due);
                this.IsOverdue = true;
            }
            else
            {
                rc = due;
                this.IsOverdue = false;
            }

            // DueMinutes is the unsigned rounded gap, so 90 minutes early and 90 minutes late both
            // give 90; callers need IsOverdue for the direction.
            DueMinutes = Convert.ToInt32(dur.TotalMinutes);
        }

        private static void FormatDueString(ref TimeSpan dur, ref string due)
        {
            // Reached only for gaps of at least 59 seconds and under a day. Under an hour the
            // minute count is rounded: 59 to 89 seconds gives 1 and the singular text, and 90
            // seconds (1.5 minutes) rounds to 2 minutes.
            if (dur.TotalHours < 1)
            {
                if (Convert.ToInt32(dur.TotalMinutes) > 1)
                {
                    due = string.Format(Languages.Properties.Resources.dueMinutesFormat, Convert.ToInt32(dur.TotalMinutes));
                }
                else
                {
                    due = Languages.Properties.Resources.dueMinute;
                }
            }
            else if (Convert.ToInt32(dur.TotalHours) > 1)
            {
                due = string.Format(Languages.Properties.Resources.dueHoursFormat, Convert.ToInt32(dur.TotalHours));
            }
            else
            {
                due = Languages.Properties.Resources.dueHour;
            }
        }

        /// <summary>
        /// Set the time element of a date/time to 17:00.
        /// </summary>
        /// <param name="dt">The date/time value to change.</param>
        /// <returns>The new DateTime value.</returns>
        private DateTime DueEndOfDay(DateTime dt)
        {
            // Keeps the date and Kind and sets the time to 17:00, so a task due today counts down
            // to five in the afternoon; at 14:00 it shows 3 hours.
            return new DateTime(dt.Year, dt.Month, dt.Day, 17, 0, 0, 0, dt.Kind);
        }

        /// <summary>
        /// Build details for the list item.
        /// </summary>
        /// <param name="addin">The COM Addin.</param>
        private void BuildDetails(OutlookAddinCommon addin)
        {
            // The caption becomes the row's main text; everything else depends on the item type
            // below.
            this.Text = this.ReminderItem.Caption;
            // The action starts at None and is raised only by a successful called party or
            // collaboration lookup.
            this.ReminderAction = VALTETIA.OutlookAddinCommon.ReminderAction.None;
            CultureInfo cceCultureInfo = GetCCECultureInfo();
            // This sets the culture of the calling thread, not just of this item, so later
            // formatting and resource lookups on that thread use it too; it runs before the build
            // methods so their strings and date formats match.
            System.Threading.Thread.CurrentThread.CurrentCulture = cceCultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cceCultureInfo;
            // Items of any other type leave Subject, Details, images and the due sub-item unset,
            // so UpdateDueTime later does nothing for them.
            if (this.ReminderItem.Item is Outlook.AppointmentItem)
            {
                BuildDetailsForAppointmentItem(cceCultureInfo);
            }
            else if (this.ReminderItem.Item is Outlook.TaskItem)
            {
                BuildDetailsForTaskItem(cceCultureInfo);
            }
            else if (this.ReminderItem.Item is Outlook.MailItem) 
            {
                BuildDetialsForMailItem(addin, cceCultureInfo);
            }
            else if (this.ReminderItem.Item is Outlook.ContactItem)
            {
                BuildDetailForContactItem(addin, cceCultureInfo);
            }

            // ToolTipText ends up null when no branch matched.
            this.ToolTipText = this.Subject;
        }

        private void BuildDetailForContactItem(OutlookAddinCommon addin, CultureInfo cceCultureInfo)
        {
            // ImageIndex selects from the owning ListView's image list: 0 appointment, 1 task, 2
            // mail, 3 contact.
            ImageIndex = 3;
            this.Image = Properties.Resources.contactNew;
            this.largeImage = Properties.Resources.contact_lrg;

            var contactItem = this.ReminderItem.Item as Outlook.ContactItem;
            EntryID = contactItem.EntryID;
            this.Subject = contactItem.TaskSubject; 
            // The 17:00 adjustment comes before the null-date test; IsOutlookNullDate ignores the
            // time, so the order works, and the reminder time fallback keeps its own clock time.
            var taskDueDate = DueEndOfDay(contactItem.TaskDueDate);
            if (IsOutlookNullDate(taskDueDate))
            {
                taskDueDate = contactItem.ReminderTime;
            }
            // Contacts show only the long date, with no time, in both Details and Time.
            Details = string.Format(Languages.Properties.Resources.lbTaskDueFormat, taskDueDate.ToString(cceCultureInfo.DateTimeFormat.LongDatePattern));                    
            this.Time = taskDueDate.ToString(cceCultureInfo.DateTimeFormat.LongDatePattern);
            this.DueString = DueInTime(taskDueDate);
            DueSubItem = this.SubItems.Add(this.DueString);
            
            if (addin != null)
            {
                // The called party comes from the add-in; only a party with at least one contact
                // turns the action into a call.
                CalledParty = addin.GetCalledPartyFromOutlookObject(this.ReminderItem.Item);
                if (CalledParty != null && CalledParty.Contacts.Count > 0)
                {
                    ReminderAction = VALTETIA.OutlookAddinCommon.ReminderAction.CallContact;
                }
            }

            // Due keeps the adjusted 17:00 or fallback value, the same one the countdown used.
            this.Due = taskDueDate;
        }

        private void BuildDetialsForMailItem(OutlookAddinCommon addin, CultureInfo cceCultureInfo)
        {
            ImageIndex = 2;
            this.Image = Properties.Resources.mailNew;
            this.largeImage = Properties.Resources.mail_lrg;

            var mailItem = this.ReminderItem.Item as Outlook.MailItem;
            EntryID = mailItem.EntryID;
            var taskDueDate = DueEndOfDay(mailItem.TaskDueDate);
            if (IsOutlookNullDate(taskDueDate))
            {
                taskDueDate = mailItem.ReminderTime;
            }

            // With no flag request, the task text is TaskSubject and the row subject is the mail
            // subject; with one, the request becomes the task text and TaskSubject becomes the row
            // subject.
            var task = String.IsNullOrEmpty(mailItem.FlagRequest) ? mailItem.TaskSubject : mailItem.FlagRequest;
            this.Subject = String.IsNullOrEmpty(mailItem.FlagRequest) ? mailItem.Subject : mailItem.TaskSubject; 
            // Long date plus short time, both in the culture picked by GetCCECultureInfo.
            var due = taskDueDate.ToString(cceCultureInfo.DateTimeFormat.LongDatePattern) + " " + taskDueDate.ToString(cceCultureInfo.DateTimeFormat.ShortTimePattern);
            Details = string.Format(Languages.Properties.Resources.formatTaskAction, task, due);
            this.Time = due;
            this.DueString = DueInTime(taskDueDate);
            DueSubItem = this.SubItems.Add(this.DueString);

            if (addin != null)
            {
                CalledParty = addin.GetCalledPartyFromOutlookObject(this.ReminderItem.Item);
                if (CalledParty != null && CalledParty.Contacts.Count > 0)
                {
                    ReminderAction = VALTETIA.OutlookAddinCommon.ReminderAction.CallContact;
                }
            }

            this.Due = taskDueDate;
        }

        private void BuildDetailsForTaskItem(CultureInfo cceCultureInfo)
        {
            ImageIndex = 1;
            this.Image = Properties.Resources.taskNew;
            this.largeImage = Properties.Resources.task_lrg;

            var taskItem = this.ReminderItem.Item as Outlook.TaskItem;
            EntryID = taskItem.EntryID;
            Subject = taskItem.Subject;
            // Tasks read DueDate rather than TaskDueDate, with the same 17:00 and fallback rules
            // as mail and contacts.
            var taskDueDate = DueEndOfDay(taskItem.DueDate);
            if (IsOutlookNullDate(taskDueDate))
            {
                taskDueDate = taskItem.ReminderTime;
            }
            var due = taskDueDate.ToString(cceCultureInfo.DateTimeFormat.LongDatePattern) + " " + taskDueDate.ToString(cceCultureInfo.DateTimeFormat.ShortTimePattern);
            // Unlike contacts, task Details include the time as well as the date.
            Details = string.Format(Languages.Properties.Resources.lbTaskDueFormat, due);
            this.Time = due;
            this.DueString = DueInTime(taskDueDate);
            DueSubItem = this.SubItems.Add(this.DueString);

            this.Due = taskDueDate;
        }

        private void BuildDetailsForAppointmentItem(CultureInfo cceCultureInfo)
        {
            var appointment = this.ReminderItem.Item as Outlook.AppointmentItem;
            this.EntryID = appointment.EntryID;
            ImageIndex = 0;
            this.Image = Properties.Resources.meetingNew;
            this.largeImage = Properties.Resources.meeting_lrg;
            Subject = appointment.Subject;
            // Appointments count down to their actual start, not to 17:00, and have no null-date
            // fallback.
            var start = appointment.Start.ToString(cceCultureInfo.DateTimeFormat.LongDatePattern) + " " + appointment.Start.ToString(cceCultureInfo.DateTimeFormat.ShortTimePattern);
            Details = string.Format(Languages.Properties.Resources.lbStartTimeFormat, start) + System.Environment.NewLine + string.Format(Languages.Properties.Resources.lbLocationFormat, appointment.Location);
            this.Time = start;
            this.Location = appointment.Location;
            this.DueString = DueInTime(appointment.Start);
            this.DueSubItem = this.SubItems.Add(this.DueString);

            // find web collaboration
            var details = CollaborationItem.FindCollaborationDetails(appointment, true);
            // A host is offered to host the conference, anyone else to join it; the called party
            // comes from the collaboration, not the add-in.
            if (details != null)
            {
                CalledParty = details.ConferenceParty;
                ReminderAction = (details.IsHost) ? VALTETIA.OutlookAddinCommon.ReminderAction.HostConference : VALTETIA.OutlookAddinCommon.ReminderAction.JoinConference;
                WebCollaborationUrl = details.WebCollaborationUrl;
            }
            // Due is the unadjusted start, matching the countdown computed above.
            Due = appointment.Start;
        }

        
        private CultureInfo GetCCECultureInfo()
        {
            // Reads the resource culture name, e.g. "fr", and swaps in its mapped specific name
            // "fr-FR"; any other name is used as it is.
            var cultureName = Languages.Properties.Resources.Culture.ToString();
            if (CCESupportedCultures.ContainsKey(cultureName))
            {
                cultureName = CCESupportedCultures[cultureName];
            }

            return new CultureInfo(cultureName);
        }

        private bool IsOutlookNullDate(DateTime time)
        {
            // Only year, month and day are compared, so any time on 1 January 4501 counts,
            // including the 17:00 set by DueEndOfDay.
            return (time.Year == 4501 && time.Month == 1 && time.Day == 1)?true:false;
        }

        /// <summary>
        /// Refreshes only the countdown text, IsOverdue and DueMinutes; Due, Time and Details keep
        /// their constructor values. It repeats each build method's due-date rule, so a change to
        /// one of those rules must be copied here.
        /// </summary>
        public void UpdateDueTime()
        {
            if (this.DueSubItem != null)
            {
                // Dates are read again from the reminder's item on each call rather than taken
                // from Due.
                if(this.ReminderItem.Item != null)
                {
                    if (this.ReminderItem.Item is Outlook.AppointmentItem)
                    {
                        var appt = this.ReminderItem.Item as Outlook.AppointmentItem;
                        // The chained assignment keeps DueString and the visible sub-item text
                        // identical.
                        this.DueSubItem.Text = this.DueString = DueInTime(appt.Start);
                    }
                    else if (this.ReminderItem.Item is Outlook.TaskItem)
                    {
                        var task = this.ReminderItem.Item as Outlook.TaskItem;
                        var taskDueDate = DueEndOfDay(task.DueDate);
                        if (IsOutlookNullDate(taskDueDate))
                        {
                            taskDueDate = task.ReminderTime;
                        }
                        this.DueSubItem.Text = this.DueString = DueInTime(taskDueDate);
                    }
                    else if (this.ReminderItem.Item is Outlook.MailItem)
                    {
                        var mail = this.ReminderItem.Item as Outlook.MailItem;
                        var taskDueDate = DueEndOfDay(mail.TaskDueDate);
                        if (IsOutlookNullDate(taskDueDate))
                        {
                            taskDueDate = mail.ReminderTime;
                        }
                        this.DueSubItem.Text = this.DueString = DueInTime(taskDueDate);
                    }
                    else if (this.ReminderItem.Item is Outlook.ContactItem)
                    {
                        var contact = this.ReminderItem.Item as Outlook.ContactItem;
                        var taskDueDate = DueEndOfDay(contact.TaskDueDate);
                        if (IsOutlookNullDate(taskDueDate))
                        {
                            taskDueDate = contact.ReminderTime;
                        }
                        this.DueSubItem.Text = this.DueString = DueInTime(taskDueDate);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the item in Outlook.
        /// </summary>
        public void OpenItem()
        {
            // Items of any other type are not opened.
            if (this.ReminderItem.Item is Outlook.AppointmentItem)
            {
                var appointment = this.ReminderItem.Item as Outlook.AppointmentItem;
                appointment.Display();
            }
            else if (this.ReminderItem.Item is Outlook.TaskItem)
            {
                var task = this.ReminderItem.Item as Outlook.TaskItem;
                task.Display();
            }
            else if (this.ReminderItem.Item is Outlook.MailItem)
            {
                var mailItem = this.ReminderItem.Item as Outlook.MailItem;
                mailItem.Display();
            }
            else if (this.ReminderItem.Item is Outlook.ContactItem)
            {
                var contactItem = this.ReminderItem.Item as Outlook.ContactItem;
                contactItem.Display();
            }
        }

        /// <summary>
        /// The minute count passes straight to the Outlook reminder, with five as the default;
        /// nothing here refreshes the row afterward.
        /// </summary>
        public void Snooze(long minutes = 5)
        {
            this.ReminderItem.Snooze(minutes);
        }

        /// <summary>
        /// Dismisses the reminder item.
        /// </summary>
        public void Dismiss()
        {
            // Dismisses through Outlook; this call does not remove the list item itself.
            this.ReminderItem.Dismiss();
        }
    }
}
