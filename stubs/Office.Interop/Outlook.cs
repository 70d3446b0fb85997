// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook) that the Outlook add-in
// (012) and its proxy (013) call. Outlook is not on these machines. Like the running Outlook that
// every `new Application()` reaches, all Application objects of a process share one session: its
// address book, folders, windows, reminders and COM add-ins. Items keep the values set on them;
// each item's body is a Word document of the Word stand-in.
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using Microsoft.Office.Core;

    public enum OlDefaultFolders
    {
        olFolderCalendar = 9,
        olFolderContacts = 10
    }

    public enum OlMeetingStatus
    {
        olNonMeeting = 0,
        olMeetingCanceled = 5,
        olMeetingReceivedAndCanceled = 7
    }

    public enum OlUserPropertyType
    {
        olText = 1,
        olInteger = 20
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olSmtpAddressEntry = 30
    }

    public delegate void ApplicationEvents_11_ItemContextMenuDisplayEventHandler(CommandBar CommandBar, Selection Selection);

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    public delegate void InspectorEvents_10_CloseEventHandler();

    public delegate void ExplorerEvents_10_CloseEventHandler();

    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);

    public delegate void ReminderCollectionEvents_BeforeReminderShowEventHandler(ref bool Cancel);

    public delegate void ReminderCollectionEvents_ReminderAddEventHandler(Reminder ReminderObject);

    public delegate void ReminderCollectionEvents_ReminderChangeEventHandler(Reminder ReminderObject);

    public delegate void ReminderCollectionEvents_ReminderRemoveEventHandler();

    public delegate void ReminderCollectionEvents_SnoozeEventHandler(Reminder ReminderObject);

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_CloseEventHandler Close;
    }

    /// <summary>The running Outlook; every instance of a process reaches the same one.</summary>
    public class Application
    {
        private static readonly NameSpace session = new NameSpace();
        private static readonly COMAddIns comAddIns = new COMAddIns();
        private static readonly Reminders reminders = new Reminders();
        private static readonly Inspectors inspectors = new Inspectors();
        private static readonly Explorers explorers = new Explorers(session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar));
        private static string version = "16.0.0.0";
        private static ApplicationEvents_11_ItemContextMenuDisplayEventHandler itemContextMenuDisplay;

        public event ApplicationEvents_11_ItemContextMenuDisplayEventHandler ItemContextMenuDisplay
        {
            add { itemContextMenuDisplay += value; }
            remove { itemContextMenuDisplay -= value; }
        }

        /// <summary>The version, such as "14.0.0.0"; the major part tells the Outlook release.</summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public NameSpace Session
        {
            get { return session; }
        }

        public COMAddIns COMAddIns
        {
            get { return comAddIns; }
        }

        public Reminders Reminders
        {
            get { return reminders; }
        }

        public Inspectors Inspectors
        {
            get { return inspectors; }
        }

        public Explorers Explorers
        {
            get { return explorers; }
        }

        public NameSpace GetNamespace(string Type)
        {
            return session;
        }

        /// <summary>
        /// Opens the item context menu of Outlook 2010 and earlier for the selection, as a right
        /// click does: Outlook's own entries (its call entry, control 568), then those the add-ins
        /// add when told of the menu.
        /// </summary>
        public CommandBar ShowItemContextMenu(Selection selection)
        {
            CommandBar commandBar = new CommandBar();
            commandBar.Controls.Add(MsoControlType.msoControlButton, 568, Type.Missing, Type.Missing, true);
            if (itemContextMenuDisplay != null)
            {
                itemContextMenuDisplay(commandBar, selection);
            }

            return commandBar;
        }

        /// <summary>The main window opened last, or null when none is open.</summary>
        public Explorer ActiveExplorer()
        {
            return explorers.Last;
        }

        /// <summary>The item window opened last, or null when none is open.</summary>
        public Inspector ActiveInspector()
        {
            return inspectors.Last;
        }
    }

    /// <summary>The MAPI session: the current user, the address book and the default folders.</summary>
    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        public NameSpace()
        {
            this.CurrentUser = new Recipient(string.Empty);
            this.AddressEntries = new List<AddressEntry>();
        }

        public Recipient CurrentUser { get; set; }

        /// <summary>The address book entries the session resolves names and entry IDs against.</summary>
        public List<AddressEntry> AddressEntries { get; private set; }

        public AddressEntry GetAddressEntryFromID(string ID)
        {
            return this.AddressEntries.Find(e => string.Equals(e.ID, ID, StringComparison.OrdinalIgnoreCase));
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            lock (this.folders)
            {
                MAPIFolder folder;
                if (!this.folders.TryGetValue(FolderType, out folder))
                {
                    folder = new MAPIFolder();
                    this.folders.Add(FolderType, folder);
                }

                return folder;
            }
        }

        /// <summary>A recipient named by display name or address, without an address entry until it is resolved.</summary>
        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(RecipientName) { Session = this };
        }

        internal ContactItem FindContact(string address)
        {
            foreach (object item in this.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Items)
            {
                ContactItem contact = item as ContactItem;
                if (contact != null && string.Equals(contact.Email1Address, address, StringComparison.OrdinalIgnoreCase))
                {
                    return contact;
                }
            }

            return null;
        }
    }

    public class MAPIFolder
    {
        public MAPIFolder()
        {
            this.Items = new Items();
        }

        public Items Items { get; private set; }
    }

    /// <summary>The items of a folder.</summary>
    public class Items : IEnumerable
    {
        private static readonly Regex Condition = new Regex(@"\[(\w+)\]\s*(<=|>=|<>|=|<|>)\s*'([^']*)'");
        private readonly List<object> items = new List<object>();

        public void Add(object item)
        {
            this.items.Add(item);
        }

        internal bool Contains(object item)
        {
            return this.items.Contains(item);
        }

        /// <summary>
        /// The items that meet every condition of a filter such as
        /// "[Start] > '1/2/2020' And [Start] &lt; '3/4/2020'"; dates are read in the current culture.
        /// </summary>
        public Items Restrict(string Filter)
        {
            Items result = new Items();
            MatchCollection conditions = Condition.Matches(Filter);
            foreach (object item in this.items)
            {
                bool keep = true;
                foreach (Match condition in conditions)
                {
                    keep &= Meets(item, condition.Groups[1].Value, condition.Groups[2].Value, condition.Groups[3].Value);
                }

                if (keep)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        private static bool Meets(object item, string property, string op, string text)
        {
            PropertyInfo info = item.GetType().GetProperty(property);
            if (info == null)
            {
                return false;
            }

            object value = info.GetValue(item, null);
            int compared = value is DateTime
                ? DateTime.Compare((DateTime)value, DateTime.Parse(text, CultureInfo.CurrentCulture))
                : string.Compare(Convert.ToString(value), text, StringComparison.OrdinalIgnoreCase);
            switch (op)
            {
                case "<": return compared < 0;
                case "<=": return compared <= 0;
                case ">": return compared > 0;
                case ">=": return compared >= 0;
                case "<>": return compared != 0;
                default: return compared == 0;
            }
        }
    }

    /// <summary>The item windows; Add opens one as showing an item does.</summary>
    public class Inspectors : IEnumerable
    {
        private readonly List<Inspector> inspectors = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal Inspector Last
        {
            get { return this.inspectors.Count > 0 ? this.inspectors[this.inspectors.Count - 1] : null; }
        }

        public Inspector Add(object Item)
        {
            OutlookItem outlookItem = Item as OutlookItem;
            Inspector inspector = outlookItem != null ? outlookItem.GetInspector : new Inspector(Item);
            if (!this.inspectors.Contains(inspector))
            {
                this.inspectors.Add(inspector);
                inspector.Closed += () => this.inspectors.Remove(inspector);
                if (this.NewInspector != null)
                {
                    this.NewInspector(inspector);
                }
            }

            return inspector;
        }

        public IEnumerator GetEnumerator()
        {
            return this.inspectors.GetEnumerator();
        }
    }

    /// <summary>The window of one item.</summary>
    public class Inspector : InspectorEvents_10_Event
    {
        private InspectorEvents_10_CloseEventHandler close;

        public Inspector(object currentItem)
        {
            this.CurrentItem = currentItem;
        }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { this.close += value; }
            remove { this.close -= value; }
        }

        internal event InspectorEvents_10_CloseEventHandler Closed;

        public object CurrentItem { get; private set; }

        /// <summary>The Word document that edits the item's body.</summary>
        public object WordEditor
        {
            get
            {
                OutlookItem item = this.CurrentItem as OutlookItem;
                return item != null ? item.BodyDocument : null;
            }
        }

        public void Close()
        {
            if (this.close != null)
            {
                this.close();
            }

            if (this.Closed != null)
            {
                this.Closed();
            }
        }
    }

    /// <summary>
    /// The main windows. Outlook's own opens at its start, on the calendar here, before any
    /// add-in loads, so add-ins find it among these rather than through NewExplorer.
    /// </summary>
    public class Explorers : IEnumerable
    {
        private readonly List<Explorer> explorers = new List<Explorer>();

        internal Explorers(MAPIFolder startFolder)
        {
            this.Open(new Explorer(startFolder));
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        internal Explorer Last
        {
            get { return this.explorers.Count > 0 ? this.explorers[this.explorers.Count - 1] : null; }
        }

        public IEnumerator GetEnumerator()
        {
            return this.explorers.GetEnumerator();
        }

        private void Open(Explorer explorer)
        {
            this.explorers.Add(explorer);
            explorer.Closed += () => this.explorers.Remove(explorer);
            if (this.NewExplorer != null)
            {
                this.NewExplorer(explorer);
            }
        }
    }

    /// <summary>A main window showing a folder, and the items selected in it.</summary>
    public class Explorer : ExplorerEvents_10_Event
    {
        private readonly MAPIFolder folder;
        private ExplorerEvents_10_CloseEventHandler close;

        internal Explorer(MAPIFolder folder)
        {
            this.folder = folder;
            this.Selection = new Selection();
        }

        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close
        {
            add { this.close += value; }
            remove { this.close -= value; }
        }

        internal event ExplorerEvents_10_CloseEventHandler Closed;

        public Selection Selection { get; private set; }

        /// <summary>
        /// Selects an item as a click on it does; one that is not in the folder shown is an error,
        /// as in Outlook.
        /// </summary>
        public void AddToSelection(object Item)
        {
            if (!this.folder.Items.Contains(Item))
            {
                throw new System.Runtime.InteropServices.COMException("The item cannot be selected in the current view.");
            }

            this.Selection.Add(Item);
        }

        public void Close()
        {
            if (this.close != null)
            {
                this.close();
            }

            if (this.Closed != null)
            {
                this.Closed();
            }
        }
    }

    /// <summary>Selected items, counted from 1.</summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> items;

        public Selection(params object[] items)
        {
            this.items = new List<object>(items);
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public object this[int Index]
        {
            get { return this.items[Index - 1]; }
        }

        internal void Add(object item)
        {
            this.items.Add(item);
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }

    public class Recipient
    {
        public Recipient(string name)
        {
            this.Address = name;
        }

        internal NameSpace Session { get; set; }

        public string Address { get; set; }

        public AddressEntry AddressEntry { get; set; }

        /// <summary>Looks the name up in the address book; true when an entry was found.</summary>
        public bool Resolve()
        {
            this.AddressEntry = this.Session.AddressEntries.Find(e =>
                string.Equals(e.Name, this.Address, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(e.Address, this.Address, StringComparison.OrdinalIgnoreCase));
            return this.AddressEntry != null;
        }
    }

    /// <summary>An address book entry; its ID is what item properties name the sender by.</summary>
    public class AddressEntry
    {
        public AddressEntry()
        {
            this.ID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            this.AddressEntryUserType = OlAddressEntryUserType.olSmtpAddressEntry;
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public OlAddressEntryUserType AddressEntryUserType { get; set; }

        /// <summary>The Exchange user of an Exchange entry, null for any other.</summary>
        public ExchangeUser GetExchangeUser()
        {
            return this as ExchangeUser;
        }

        /// <summary>The contact of the default contacts folder that has this address.</summary>
        public ContactItem GetContact()
        {
            return new Application().Session.FindContact(this.Address);
        }
    }

    public class ExchangeUser : AddressEntry
    {
        public ExchangeUser()
        {
            this.AddressEntryUserType = OlAddressEntryUserType.olExchangeUserAddressEntry;
        }

        public string PrimarySmtpAddress { get; set; }

        public string BusinessTelephoneNumber { get; set; }

        public string MobileTelephoneNumber { get; set; }
    }

    /// <summary>MAPI properties of an item by schema name; binary values are byte arrays.</summary>
    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The value; a property the item does not have is an error, as in Outlook.</summary>
        public object GetProperty(string SchemaName)
        {
            object value;
            if (!this.properties.TryGetValue(SchemaName, out value))
            {
                throw new System.Runtime.InteropServices.COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            }

            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            this.properties[SchemaName] = Value;
        }

        /// <summary>Hexadecimal text of a binary value, as entry IDs are written.</summary>
        public string BinaryToString(object Value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in (byte[])Value)
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }
    }

    public class UserProperty
    {
        private readonly UserProperties parent;

        internal UserProperty(UserProperties parent, string name)
        {
            this.parent = parent;
            this.Name = name;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public void Delete()
        {
            this.parent.Remove(this);
        }
    }

    /// <summary>The named fields added to an item; an unknown name gives null.</summary>
    public class UserProperties
    {
        private readonly List<UserProperty> properties = new List<UserProperty>();

        public UserProperty this[object Index]
        {
            get { return this.properties.Find(p => string.Equals(p.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Adds the field, or gives the one of that name already there.</summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            UserProperty property = this[Name];
            if (property == null)
            {
                property = new UserProperty(this, Name);
                this.properties.Add(property);
            }

            return property;
        }

        internal void Remove(UserProperty property)
        {
            this.properties.Remove(property);
        }
    }

    /// <summary>What the item types share here: an entry ID, MAPI properties and a body window.</summary>
    public abstract class OutlookItem
    {
        private Inspector inspector;
        private Word.Document bodyDocument;

        protected OutlookItem()
        {
            this.EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            this.PropertyAccessor = new PropertyAccessor();
        }

        public string EntryID { get; set; }

        public virtual string Subject { get; set; }

        public PropertyAccessor PropertyAccessor { get; private set; }

        public NameSpace Session
        {
            get { return new Application().Session; }
        }

        /// <summary>The window of the item, whether or not it is shown.</summary>
        public Inspector GetInspector
        {
            get { return this.inspector ?? (this.inspector = new Inspector(this)); }
        }

        internal Word.Document BodyDocument
        {
            get { return this.bodyDocument ?? (this.bodyDocument = new Word.Document()); }
        }

        /// <summary>Shows the item in its window.</summary>
        public void Display()
        {
            new Application().Inspectors.Add(this);
        }
    }

    public class AppointmentItem : OutlookItem
    {
        private string location;

        public AppointmentItem()
        {
            this.UserProperties = new UserProperties();
        }

        public event ItemEvents_10_PropertyChangeEventHandler PropertyChange;

        public string Location
        {
            get
            {
                return this.location;
            }

            set
            {
                this.location = value;
                if (this.PropertyChange != null)
                {
                    this.PropertyChange("Location");
                }
            }
        }

        public DateTime Start { get; set; }

        public OlMeetingStatus MeetingStatus { get; set; }

        public UserProperties UserProperties { get; private set; }
    }

    public class MeetingItem : OutlookItem
    {
    }

    public class JournalItem : OutlookItem
    {
    }

    /// <summary>The follow-up flag that mail and contacts share.</summary>
    public abstract class FlaggedItem : OutlookItem
    {
        public string TaskSubject { get; set; }

        public DateTime TaskDueDate { get; set; }

        public DateTime TaskCompletedDate { get; set; }

        public DateTime ReminderTime { get; set; }

        public bool ReminderSet { get; set; }

        /// <summary>Items live in memory here; there is nothing more to store.</summary>
        public void Save()
        {
        }

        public void ClearTaskFlag()
        {
            this.TaskSubject = string.Empty;
            this.TaskDueDate = new DateTime(4501, 1, 1);
        }
    }

    public class MailItem : FlaggedItem
    {
        public bool Sent { get; set; }

        public string FlagRequest { get; set; }
    }

    public class ContactItem : FlaggedItem
    {
        /// <summary>A contact's subject is its full name, as in Outlook.</summary>
        public override string Subject
        {
            get { return this.FullName; }
            set { this.FullName = value; }
        }

        public string FullName { get; set; }

        public string CompanyName { get; set; }

        public string Email1Address { get; set; }

        public string BusinessAddressCountry { get; set; }

        public string HomeAddressCountry { get; set; }

        public string MailingAddressCountry { get; set; }

        public string OtherAddressCountry { get; set; }

        public string AssistantTelephoneNumber { get; set; }

        public string Business2TelephoneNumber { get; set; }

        public string BusinessTelephoneNumber { get; set; }

        public string CompanyMainTelephoneNumber { get; set; }

        public string Home2TelephoneNumber { get; set; }

        public string HomeTelephoneNumber { get; set; }

        public string MobileTelephoneNumber { get; set; }

        public string CallbackTelephoneNumber { get; set; }

        public string CarTelephoneNumber { get; set; }

        public string OtherTelephoneNumber { get; set; }

        public string PrimaryTelephoneNumber { get; set; }

        public string RadioTelephoneNumber { get; set; }

        public string TTYTDDTelephoneNumber { get; set; }
    }

    public class TaskItem : OutlookItem
    {
        public DateTime DueDate { get; set; }

        public DateTime ReminderTime { get; set; }

        /// <summary>A completed task has no reminder left.</summary>
        public void MarkComplete()
        {
            new Application().Reminders.RemoveFor(this);
        }

        /// <summary>Removes the task and its reminder.</summary>
        public void Delete()
        {
            new Application().Reminders.RemoveFor(this);
        }
    }

    /// <summary>The reminders Outlook keeps; ShowReminders is its reminder window coming up.</summary>
    public class Reminders : IEnumerable
    {
        private readonly List<Reminder> reminders = new List<Reminder>();

        public event ReminderCollectionEvents_BeforeReminderShowEventHandler BeforeReminderShow;

        public event ReminderCollectionEvents_ReminderAddEventHandler ReminderAdd;

        public event ReminderCollectionEvents_ReminderChangeEventHandler ReminderChange;

        public event ReminderCollectionEvents_ReminderRemoveEventHandler ReminderRemove;

        public event ReminderCollectionEvents_SnoozeEventHandler Snooze;

        public Reminder Add(object item, DateTime nextReminderDate)
        {
            Reminder reminder = new Reminder(this, item, nextReminderDate);
            this.reminders.Add(reminder);
            if (this.ReminderAdd != null)
            {
                this.ReminderAdd(reminder);
            }

            return reminder;
        }

        /// <summary>
        /// Shows the reminders that are due: the add-ins may cancel Outlook's own window. Returns
        /// whether Outlook's window would show.
        /// </summary>
        public bool ShowReminders()
        {
            bool cancel = false;
            foreach (Reminder reminder in this.reminders)
            {
                reminder.IsVisible |= reminder.NextReminderDate <= DateTime.Now;
            }

            if (this.BeforeReminderShow != null)
            {
                this.BeforeReminderShow(ref cancel);
            }

            return !cancel;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Reminder>(this.reminders).GetEnumerator();
        }

        internal void OnSnooze(Reminder reminder)
        {
            if (this.Snooze != null)
            {
                this.Snooze(reminder);
            }

            if (this.ReminderChange != null)
            {
                this.ReminderChange(reminder);
            }
        }

        internal void Remove(Reminder reminder)
        {
            if (this.reminders.Remove(reminder) && this.ReminderRemove != null)
            {
                this.ReminderRemove();
            }
        }

        internal void RemoveFor(object item)
        {
            Reminder reminder = this.reminders.Find(r => r.Item == item);
            if (reminder != null)
            {
                this.Remove(reminder);
            }
        }
    }

    public class Reminder
    {
        private readonly Reminders parent;

        internal Reminder(Reminders parent, object item, DateTime nextReminderDate)
        {
            this.parent = parent;
            this.Item = item;
            this.NextReminderDate = nextReminderDate;
            OutlookItem outlookItem = item as OutlookItem;
            this.Caption = outlookItem != null ? outlookItem.Subject : string.Empty;
        }

        public string Caption { get; private set; }

        public object Item { get; private set; }

        public bool IsVisible { get; internal set; }

        public DateTime NextReminderDate { get; private set; }

        /// <summary>Hides the reminder until the given number of minutes from now.</summary>
        public void Snooze(object SnoozeTime)
        {
            this.NextReminderDate = DateTime.Now.AddMinutes(Convert.ToDouble(SnoozeTime));
            this.IsVisible = false;
            this.parent.OnSnooze(this);
        }

        public void Dismiss()
        {
            this.IsVisible = false;
            this.parent.Remove(this);
        }
    }
}
