/*
 * Keeps an in-memory call log built from CallHistoryList data, holding every entry in one master
 * list and also sorting it into an incoming, outgoing or missed list by its type. Load and Update
 * take in server data, and AddEntry tries to attach a contact to each new entry by contact key, by
 * contact id or by searching phone numbers. Events from the contacts manager refresh the contacts
 * on existing entries, and a half-hourly DispatcherTimer refreshes each entry's time string.
 * allCallsLock guards only the master list; the three type lists are changed outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using dorlanix.Log;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.Info
{
    /// <summary>
    /// This class provides access to the user's call log (recent calls), containing incoming, outgoing,
    /// and missed call lists.
    /// </summary>
    public class CallLog
    {
        /// <summary>
        /// Null when the parameterless constructor is used; AddEntry and UpdateEntry check it
        /// before lookups, and the event handlers that use it unchecked are only subscribed when it
        /// is set.
        /// </summary>
        private readonly IContactsManager contactsManager;

        /// <summary>
        /// Master list of every entry; GetEntry and EntryExists scan only this list, so an entry
        /// must be here to be found, deduplicated or removed.
        /// </summary>
        private CallLogList all = new CallLogList();
        private CallLogList incoming = new CallLogList();
        private CallLogList outgoing = new CallLogList();
        private CallLogList missed = new CallLogList();
        /// <summary>
        /// Its Tick handler runs on the dispatcher of the thread that created this instance.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer updateTimeStringTimer = new 
            System.Windows.Threading.DispatcherTimer();

        /// <summary>Object used to protect concurrent access to the all call list</summary>
        private object allCallsLock = new object();

        #region Properties

        /// <summary>
        /// Each property returns the live list instance, which Clear and the removals change in
        /// place, so a view bound to it keeps tracking it.
        /// </summary>
        public CallLogList All { get { return all; } }

        public CallLogList Incoming { get { return incoming; } }

        public CallLogList Outgoing { get { return outgoing; } }

        public CallLogList Missed { get { return missed; } }

        #endregion

        /// <summary>
        /// Creates a new call history instance.
        /// </summary>
        public CallLog()
        {
            // Without a contacts manager, only the time-string refresh is set up and no contact
            // events are heard.
            StartTimeStringTimer();
        }

        /// <summary>
        /// Creates a new call history instance.
        /// </summary>
        public CallLog(IContactsManager contactsManager)
        {
            if (contactsManager == null)
            {
                throw new ArgumentNullException("contactsManager");
            }

            this.contactsManager = contactsManager;
            // Both events lead into UpdateContact, so existing entries pick up changed or newly
            // fetched contacts.
            this.contactsManager.ContactsUpdated += new EventHandler<ContactsUpdatedEventArgs>(ContactsManager_ContactsUpdated);
            this.contactsManager.ContactDetailsFetched += new EventHandler<ContactDetailsFetchedEventArgs>(ContactsManager_ContactDetailsFetched);

            StartTimeStringTimer();
        }

        private void StartTimeStringTimer() {
            updateTimeStringTimer.Tick += new EventHandler(updateTimeStringTimer_Tick);
            // An interval of 0 hours, 30 minutes and 0 seconds, so each entry's time string is
            // recomputed every half hour.
            updateTimeStringTimer.Interval = new TimeSpan(0, 30, 0);
            updateTimeStringTimer.Start();
        }

        private void updateTimeStringTimer_Tick(object sender, EventArgs e) {
            // The lock keeps other threads from adding or removing entries in the master list
            // while it is being enumerated.
            lock (allCallsLock) {
                if (all != null) {
                    foreach (CallLogEntry entry in all) {
                        if (entry != null) {
                            entry.UpdateTimeString();
                        }
                    }
                }
            }
        }

        private void ContactsManager_ContactsUpdated(object source, ContactsUpdatedEventArgs e)
        {
            UpdateContact(e.Contacts);
        }

        private void ContactsManager_ContactDetailsFetched(object source, ContactDetailsFetchedEventArgs e)
        {
            UpdateContact(e.Contacts);
        }

        /// <summary>
        /// Loads the call history with the provided CallHistoryList. This clears the
        /// current list if the CallHistoryList contains a full list.
        /// </summary>
        public void Load(CallHistoryList list)
        {
            // A null list or a null data array is ignored and leaves the current contents.
            if (list != null && list.callHistoryData != null)
            {
                // A partial list is merged: existing entries stay, and AddEntry skips any incoming
                // entry whose Id is already present.
                if (!list.partialListSent)
                {
                    Clear();
                }
                foreach (CallHistoryData data in list.callHistoryData)
                {
                    AddEntry(data);
                }
            }
        }

        /// <summary>
        /// Updates entries currently in this call history based on what was provided in the
        /// CallHistoryList. Use this for recent changes coming from events.
        /// </summary>
        public void Update(CallHistoryList list)
        {
            if (list != null && list.callHistoryData != null)
            {
                // Only entries already in the log change; data whose id is unknown is ignored,
                // because GetEntry then returns null.
                foreach (CallHistoryData data in list.callHistoryData)
                {
                    UpdateEntry(data);
                }
            }
        }

        /// <summary>Clears this collection.</summary>
        public void Clear()
        {
            // Only the master list is cleared under the lock; the type lists are cleared
            // afterwards without it.
            lock (allCallsLock)
            {
                all.Clear();
            }
            incoming.Clear();
            outgoing.Clear();
            missed.Clear();
        }

        /// <summary>Adds the data to the end of this list.</summary>
        public void AddEntry(CallHistoryData data) {
            bool wasModified;
            AddEntry(data, out wasModified);
        }

        /// <summary>Adds the data to the end of this list.</summary>
        public void AddEntry(CallHistoryData data, out bool wasModified)
        {
            // Set to true when the number search picks a contact: on an exact match only if data
            // has a remote user whose name was overwritten, and on a fuzzy match always.
            wasModified = false;
            if (data != null)
            {
                CallLogEntry entry = new CallLogEntry();
                entry.Initialize(data);
                // Resolved entries are looked up by ContactKey, a positive ContactId is looked up
                // by id, and ContactId -1 starts a phone-number search; any other id leaves the
                // entry with no contact.
                if (entry.IsResolved)
                {
                    UpdateEntryContactData(entry);
                }
                else if (contactsManager != null && entry.ContactId > 0)
                {
                    Contact contact = contactsManager.Contacts.GetById(entry.ContactId);
                    if (contact != null)
                    {
                        entry.Contact = contact;
                    }
                }
                else if (contactsManager != null && entry.ContactId == -1)
                {
                    var contacts = contactsManager.Contacts;
                    // Partial matching is allowed only when the raw dialled number has at least
                    // the configured minimum number of characters.
                    var fuzzyMatch = entry.Number.Length >= WindowLaunchPad.SparkConfig.OutlookMinDigitMatch;
                    Contact fuzzyContact = null;
                    
                    // Both sides pass through Utility.CleanNumber, so differences in formatting do
                    // not block an exact string match.
                    var formattedPhoneCalled = Utility.CleanNumber(entry.Number);

                    // Every number of every contact is checked without stopping early, so a later
                    // exact match overwrites an earlier one, and fuzzyContact keeps the last
                    // partial match found.
                    foreach (var contact in contacts)
                    {
                        foreach (ContactNumber number in contact.Numbers)
                        {
                            var contactNumber = Utility.CleanNumber(number.data);
                            if (contactNumber == formattedPhoneCalled)
                            {
                                entry.ContactId = contact.Id;
                                entry.Name = contact.DisplayName;
                                entry.Contact = contact;
                                if (data.remoteUsers.Length > 0)
                                {
                                    data.remoteUsers[0].name = contact.DisplayName;
                                    wasModified = true;
                                    DorlaNixLogger.LoggerInstance.LogError("Found exact match for contact: {0} with {1}", formattedPhoneCalled, contactNumber);
                                }
                            }
                            else if (fuzzyMatch && Utility.AreNumbersPartiallyMatch(formattedPhoneCalled, contactNumber))
                            {
                                fuzzyContact = contact;
                            }
                        }
                    }
                    // Falls back to the partial match only when the exact-match path did not set
                    // wasModified.
                    if (!wasModified && fuzzyContact != null)
                    {
                        wasModified = true;
                        entry.ContactId = fuzzyContact.Id;
                        entry.Name = fuzzyContact.DisplayName;
                        entry.Contact = fuzzyContact;
                        if (data.remoteUsers.Length > 0)
                        {
                            data.remoteUsers[0].name = fuzzyContact.DisplayName;
                        }
                    }
                }
                // The entry is added even when no contact was found.
                AddEntry(entry);
            }
        }

        /// <summary>Adds the entry to the end of this list.</summary>
        public void AddEntry(CallLogEntry entry)
        {
            // An entry whose Id is already in the master list is dropped silently. A negative Id
            // always passes this check, because GetEntry returns null for ids below zero.
            if (entry != null && !EntryExists(entry.Id))
            {
                lock (allCallsLock)
                {
                    all.Add(entry);
                }

                // A type other than these three goes only into the master list.
                switch (entry.Type)
                {
                    case CallLogEntry.TYPE.INCOMING:
                        incoming.Add(entry);
                        break;
                    case CallLogEntry.TYPE.OUTGOING:
                        // Inserted in Time order, after entries of the same time, so the last item is
                        // the most recent outgoing call, which GetLastOutgoing reads. The list object
                        // stays the same, so anyone holding the Outgoing instance sees the change.
                        int index = outgoing.Count;
                        // Example: with outgoing times 10:00, 10:05, 10:05, a new 10:05 entry
                        // stops at index 3 because 10:05 > 10:05 is false, while a new 10:02 entry
                        // steps back past both 10:05 entries to index 1.
                        while (index > 0 && outgoing[index - 1].Time > entry.Time)
                        {
                            index--;
                        }
                        outgoing.Insert(index, entry);
                        break;

                    // Incoming and missed entries are appended in arrival order without sorting.
                    case CallLogEntry.TYPE.MISSED:
                        missed.Add(entry);
                        break;
                }
            }
        }

        /// <summary>Updates the entry.</summary>
        public void UpdateEntry(CallHistoryData data)
        {
            if (data != null)
            {
                // The entry is found by callHistoryId in the master list; if it is not there,
                // nothing changes.
                CallLogEntry entry = GetEntry(data.callHistoryId);
                // Only the first remote user is read.
                if (entry != null && data.remoteUsers.Any())
                {
                    entry.Name = data.remoteUsers[0].name;
                    entry.ContactId = data.remoteUsers[0].contactId;
                    // For a positive id the manager's contact replaces the old one if found, or
                    // the old one is kept. Otherwise the new name is written onto the entry's
                    // existing Contact object.
                    if (entry.ContactId > 0)
                    {
                        Contact contact = contactsManager != null ? contactsManager.Contacts.GetById(entry.ContactId) : null;
                        if (contact != null)
                        {
                            entry.Contact = contact;
                        }
                    }
                    else
                    {
                        entry.Contact.DisplayName = entry.Name;
                    }                    
                }
            }
        }

        public string GetLastOutgoing() {
            // Returns an empty string when there are no outgoing calls.
            if (outgoing.Count() == 0) {
                return string.Empty;
            }
            // The last item is the latest outgoing call by Time, because AddEntry inserts outgoing
            // entries in sorted order.
            CallLogEntry entry = outgoing.Last();
            return entry.Number;
        }

        /// <summary>Removes the entry with the specified ID.</summary>
        public void RemoveEntry(int id) {
            bool wasMissed;
            RemoveEntry(id, out wasMissed);
        }

        /// <summary>Removes the entry with the specified ID.</summary>
        public void RemoveEntry(int id, out bool wasMissed)
        {
            wasMissed = false;
            // An id of -1 clears the whole log, and wasMissed stays false.
            if (id == -1)
            {
                Clear();
                return;
            }

            CallLogEntry entry = GetEntry(id);
            if (entry != null)
            {
                lock (allCallsLock)
                {
                    all.Remove(entry);
                }
                incoming.Remove(entry);
                outgoing.Remove(entry);
                // wasMissed is true only if the entry was actually found in, and removed from, the
                // missed list.
                wasMissed = missed.Remove(entry);
            }
        }

        /// <summary>
        /// Removes the entries with the IDs specified in idList.
        /// </summary>
        /// <param name="idList">An array of IDs to remove.</param>
        public void RemoveEntry(int[] idList)
        {
            // A null array is ignored. Each id is removed on its own, so a -1 anywhere in the
            // array clears the whole log.
            if (idList == null)
                return;

            foreach (int id in idList)
            {
                RemoveEntry(id);
            }
        }

        /// <summary>Returns whether an entry with the specified ID exists in the list.</summary>
        private bool EntryExists(int id)
        {
            CallLogEntry entry = GetEntry(id);
            if (entry != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>Returns the entry with the matching entryid.</summary>
        public CallLogEntry GetEntry(int id)
        {
            // A negative id returns null without scanning, so the -1 that RemoveEntry uses for
            // clear-all never matches an entry. Other lookups scan the whole list.
            if (all == null || id < 0)
                return null;
            lock (allCallsLock)
            {
                foreach (CallLogEntry entry in all)
                    if (entry != null && entry.Id == id)
                        return entry;
            }
            return null;
        }

        /// <summary>Updates the displayed information for the contact objects that were updated.</summary>
        private void UpdateContact(IEnumerable<Contact> list)
        {
            if (list != null)
            {
                foreach (Contact c in list)
                {
                    UpdateContact(c);
                }
            }
        }

        /// <summary>Updates the displayed information for the contact object that had been updated.</summary>
        private void UpdateContact(Contact contact)
        {
            // Called once per changed contact; each call walks every entry while holding the lock.
            lock (allCallsLock)
            {
                foreach (CallLogEntry entry in all)
                {
                    // Resolved entries are tied to a contact by comparing their ContactKey with
                    // the contact's OneXId.
                    if (entry.IsResolved && entry.ContactKey.Equals(contact.OneXId))
                    {
                        // With a positive id, the manager's current copy is used. Otherwise the
                        // contact is replaced only if the entry's contact has no positive id,
                        // preferring the first manager contact with the same UserId over the
                        // event's own object.
                        if (contact.Id > 0)
                        {
                            Contact updatedContact = contactsManager.Contacts.GetById(contact.Id);
                            if (updatedContact != null)
                            {
                                entry.Contact = updatedContact;
                            }
                        }
                        else if (entry.Contact.Id <= 0)
                        {
                            //Get any contacts that belong to the contact userId
                            Contact c = contactsManager.Contacts.GetByUserId(contact.UserId).FirstOrDefault();
                            if (c != null)
                            {
                                entry.Contact = c;
                            }
                            else
                            {
                                entry.Contact = contact;
                            }
                        }
                    }
                    else if (entry.ContactId > 0)
                    {
                        Contact c = contactsManager.Contacts.GetById(entry.ContactId);
                        if (c != null)
                        {
                            entry.Contact = c;
                        }
                    }
                }
            }
        }

        /// <summary>Gets the contact from the contact manager for the provided call log entry.</summary>
        private void UpdateEntryContactData(CallLogEntry entry)
        {
            // The lookup is skipped when Contact.IsOneXContact accepts the entry's current
            // contact; otherwise a contact is looked up by ContactKey and kept only if found.
            if (contactsManager != null && entry != null && (!Contact.IsOneXContact(entry.Contact)))
            {
                Contact contact = contactsManager.Contacts.GetByOneXId(entry.ContactKey);
                if (contact != null)
                {
                    entry.Contact = contact;
                }
            }
        }

        #region Utility Methods

        /// <summary>
        /// Generates a string for displaying a call log entry's time.
        /// </summary>
        public static string GenerateTimeString(DateTime time)
        {
            DateTime now = DateTime.Now;
            string str = "";
            // The same calendar day (same year and day of year) gives only the time; any other day
            // gives the time followed by the date, both in the current culture's short formats.
            if (now.Year == time.Year && now.DayOfYear == time.DayOfYear)
            {
                str = time.ToShortTimeString();
            }
            else
            {
                str = time.ToShortTimeString() + " " + time.ToShortDateString();
            }
            return str;
        }

        /// <summary>
        /// Generates a string for displaying a call log entry's length.
        /// </summary>
        public static string GenerateLengthString(TimeSpan length)
        {
            string str = "";
            // Examples: 1 h 2 min 3 s gives "1:02:03", 12 h 5 min 9 s gives "12:05:09", and 45 s
            // gives "00:45".
            if (length.Hours > 0)
            {
                if (length.Hours > 9)
                    str = String.Format("{0:00}:{1:00}:{2:00}", length.Hours, length.Minutes, length.Seconds);
                else
                    str = String.Format("{0:0}:{1:00}:{2:00}", length.Hours, length.Minutes, length.Seconds);
            }
            else
            {
                str = String.Format("{0:00}:{1:00}", length.Minutes, length.Seconds);
            }
            return str;
        }

        #endregion
    }
}
