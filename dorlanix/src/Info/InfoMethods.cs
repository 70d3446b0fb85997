/*
 * Tracks presence subscriptions and contact search results for the client. PresenceRegistry
 * reference-counts presence handles, so only the first Add of a handle and the last Remove of it
 * are reported back for subscribing or unsubscribing. SearchContacts sends basic and advanced
 * searches under a shared lock and request counter, and it accepts result batches only for its
 * newest request id. It feeds new result addresses into the presence registry and releases them
 * when results are cleared. Contacts keeps its all, personal, favorite and VIP lists in step with
 * contact update and delete events, and ContactList provides the lookups used by both.
 */
namespace dorlanix.Info
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Xml.Serialization;

    /// <summary>
    /// Maps each normalized handle to a reference count and the latest presence data, so several
    /// holders can share one subscription per user. Each public method normalizes its input with
    /// NormalizeHandle first, so "Bob@x" and " bob " count as the same entry.
    /// </summary>
    public class PresenceRegistry
    {
        /// <summary>
        /// Returns null for a blank or unknown handle. For a known handle it returns whatever
        /// Update last stored, which stays null until the first Update call for that handle.
        /// </summary>
        public SparkManager.PresenceData this[string uri]
        {
            get
            {
                if (string.IsNullOrWhiteSpace(uri) || !this.presenceTable.ContainsKey(PresenceRegistry.NormalizeHandle(uri)))
                {
                    return null;
                }
                return this.presenceTable[PresenceRegistry.NormalizeHandle(uri)].Presence;
            }
        }

        /// <summary>
        /// Counts distinct normalized handles, not the sum of their reference counts.
        /// </summary>
        public int Count
        {
            get
            {
                return this.presenceTable.Count;
            }
        }

        /// <summary>
        /// Keys are always normalized handles, so the raw strings passed to Add and Remove never
        /// appear as keys.
        /// </summary>
        private Dictionary<string, PresenceTableElement> presenceTable = new Dictionary<string, PresenceTableElement>();


        /// <summary>
        /// Blank items are skipped. A handle that is already present only has its count
        /// incremented. A handle that is not yet present starts at a count of 1, and the caller's
        /// original string, not the normalized key, goes into newSubscriptions. Repeats within one
        /// call are counted as well: for ["a@x", "A"], the first adds "a" at count 1 and reports
        /// "a@x", and the second raises the count to 2 and reports nothing.
        /// </summary>
        public void Add(IEnumerable<string> uris, out string[] newSubscriptions)
        {
            List<string> list = new List<string>();
            foreach (string item in uris)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    var handle = PresenceRegistry.NormalizeHandle(item);
                    if (this.presenceTable.ContainsKey(handle))
                    {
                        // An already known handle needs no new subscription, so it is left out of
                        // newSubscriptions.
                        this.presenceTable[handle].ReferencesCount++;
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH(string.Concat(new string[]
                        {
                        "PRESENCE : REGISTRY : User [ ",
                        handle,
                        " ] now has ",
                        this.presenceTable[handle].ReferencesCount.ToString(),
                        " references in the presence registry."
                        }), new object[0]);
                        continue;
                    }
                    else
                    {
                        this.presenceTable.Add(handle, new PresenceTableElement
                        {
                            ReferencesCount = 1
                        });
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : REGISTRY : Added user [ " + handle + " ] to the presence registry.", new object[0]);
                        // The original string is reported so the caller can subscribe with the
                        // exact address it passed in.
                        list.Add(item);
                    }
                }
            }
            newSubscriptions = list.ToArray();
        }

        /// <summary>
        /// This mirrors Add. Each non-blank, known handle loses one reference, and unknown or blank
        /// items are ignored. When a count falls below 1, the entry is removed and the caller's
        /// original string is reported in removedSubscriptions. For a handle at count 2, one Remove
        /// leaves it at 1 and reports nothing, and a second Remove deletes it and reports it.
        /// </summary>
        public void Remove(IEnumerable<string> uris, out string[] removedSubscriptions)
        {
            List<string> list = new List<string>();
            foreach (string item in uris)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    var handle = PresenceRegistry.NormalizeHandle(item);
                    if (this.presenceTable.ContainsKey(handle))
                    {
                        PresenceTableElement presenceTableElement = this.presenceTable[handle];
                        presenceTableElement.ReferencesCount--;
                        // The entry is dropped only when no holder is left, so its subscription
                        // can then be released by the caller.
                        if (presenceTableElement.ReferencesCount < 1)
                        {
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : REGISTRY : User [ " + handle + " ] has been removed from the presence registry.", new object[0]);
                            this.presenceTable.Remove(handle);
                            list.Add(item);
                        }
                        else
                        {
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH(string.Concat(new object[]
                            {
                            "PRESENCE : REGISTRY : User [ ",
                            handle,
                            " ] now has ",
                            this.presenceTable[handle].ReferencesCount,
                            " references in the presence registry."
                            }), new object[0]);
                        }
                    }
                }
            }
            removedSubscriptions = list.ToArray();
        }

        /// <summary>
        /// A blank input is treated as absent rather than being looked up as the empty key.
        /// </summary>
        public bool Contains(string uriString)
        {
            return !string.IsNullOrWhiteSpace(uriString) && this.presenceTable.ContainsKey(PresenceRegistry.NormalizeHandle(uriString));
        }

        /// <summary>
        /// Drops every entry and count at once and reports nothing, so callers receive no list of
        /// handles to unsubscribe.
        /// </summary>
        public void Clear()
        {
            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : REGISTRY : Presence registry has been cleared.", new object[0]);
            this.presenceTable.Clear();
        }

        /// <summary>
        /// Stores presence only for handles that are already registered, so data for users nobody
        /// has added is rejected and false is returned. The lookup normalizes an already normalized
        /// handle a second time, which gives the same key because the normalization does not change
        /// its own output.
        /// </summary>
        public bool Update(string uri, SparkManager.PresenceData data)
        {
            var normalizeHandle = PresenceRegistry.NormalizeHandle(uri);
            if (!string.IsNullOrWhiteSpace(uri) && this.presenceTable.ContainsKey(PresenceRegistry.NormalizeHandle(normalizeHandle)))
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH(string.Concat(new string[]
                {
                "PRESENCE : REGISTRY : Presence for user [ ",
                normalizeHandle,
                " ] has been updated to ",
                data.presentity,
                "in the presence registry."
                }), new object[0]);
                // Replaces the whole presence object. This is the value the indexer returns
                // afterwards.
                this.presenceTable[normalizeHandle].Presence = data;
                return true;
            }
            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : REGISTRY : Presence for user [ " + normalizeHandle + " ] could not be updated because they were not found in the presence registry.", new object[0]);
            return false;
        }

        public static string NormalizeHandle(string Handle)
        {
            if (string.IsNullOrWhiteSpace(Handle))
            {
                return string.Empty;
            }
            var text = Handle.ToLower().Trim();
            var atIndex = text.IndexOf("@");
            if (atIndex >= 0)
            {
                text = text.Substring(0, atIndex);
            }
            return text;
        }


        /// <summary>
        /// One registry entry. Presence stays null until Update is called for the handle.
        /// </summary>
        private class PresenceTableElement
        {
            public SparkManager.PresenceData Presence
            {
                get;
                set;
            }

            public int ReferencesCount
            {
                get;
                set;
            }
        }
    }

    /// <summary>
    /// Carries the request id and the search phase (request sent or response received) to
    /// ActivityUpdated listeners.
    /// </summary>
    public class SearchActivityEventArgs : EventArgs
    {
        private int id;
        private SearchAction action;

        public SearchActivityEventArgs(int id, SearchAction action)
        {
            this.id = id;
            this.action = action;
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public SearchAction Action
        {
            get
            {
                return action;
            }
        }
    }

    /// <summary>
    /// Runs one search stream at a time. requestId holds the newest outstanding request, and Load
    /// drops batches with any other id. The id counter, lock and previous search text are static,
    /// so they are shared by every instance.
    /// </summary>
    public class SearchContacts
    {
        /// <summary>
        /// The next request id to hand out. Each call to GetNextId advances it.
        /// </summary>
        private static int id = 0;
        /// <summary>
        /// Serializes Search, SearchAdvanced and Load across all instances, so requestId and
        /// results are not changed while a batch is being loaded.
        /// </summary>
        private static object lockObject = new object();
        private int requestId = -1;
        private ContactList results = new ContactList();
        /// <summary>
        /// False until the first batch for the current basic request arrives, which is when Load
        /// clears the previous results.
        /// </summary>
        private bool firstResultReceived;
        /// <summary>
        /// The last trimmed basic search text. Search uses it to skip repeated queries, and Clear
        /// resets it so the same text can be searched again.
        /// </summary>
        private static string previousSearchText;
        /// <summary>
        /// Kept so Clear(Basic) and Clear(Advanced) can remove only the store contacts tagged with
        /// the matching search id.
        /// </summary>
        private int lastBasicSearchId = -1;
        private int lastAdvancedSearchId = -1;
        private ContactsManager contactsManager;

        public delegate void SearchActivityEventHandler(object source, SearchActivityEventArgs e);

        /// <summary>
        /// Returns the current value and then increments it. For example, with id at 5, the call
        /// returns 5 and leaves 6. Callers in this class call it while holding lockObject.
        /// </summary>
        public static int GetNextId()
        {
            return id++;
        }

        public SearchContacts()
        {
        }

        /// <summary>
        /// Subscribes to the manager's search and contact events only when a manager is given. The
        /// parameterless constructor leaves every handler unhooked.
        /// </summary>
        public SearchContacts(ContactsManager contactsManager)
        {
            this.contactsManager = contactsManager;
            if (contactsManager != null)
            {
                contactsManager.SearchResultsReceived += new EventHandler<SearchEventArgs>(contactsManager_SearchResultsReceived);
                contactsManager.ContactDeleted += new ContactsManager.ContactDeletedEventHandler(contactsManager_ContactDeleted);
                contactsManager.SearchPresenceUpdated += new ContactsManager.SearchPresenceUpdatedEventHandler(contactsManager_SearchPresenceUpdated);
                contactsManager.SearchResultsFailed += new EventHandler(contactsManager_SearchResultsFailed);
            }
        }

        /// <summary>
        /// Reports a failed search as RESPONSE_RECEIVED so listeners stop waiting. The id passed is
        /// the shared counter's current value, which after a request is one past that request's id.
        /// </summary>
        void contactsManager_SearchResultsFailed(object sender, EventArgs e)
        {
            if (this.ActivityUpdated != null)
            {
                SearchActivityEventArgs ev = new SearchActivityEventArgs(SearchContacts.id, SearchAction.RESPONSE_RECEIVED);
                this.ActivityUpdated(this, ev);
            }
        }

        /// <summary>
        /// Applies a presence update to matching search results. The address comes from the stored
        /// contact when a contact id is set; otherwise it comes from the user id with any "tel:"
        /// prefix removed. Only results whose Id is -1 are updated, and they are matched to the
        /// address case-insensitively.
        /// </summary>
        void contactsManager_SearchPresenceUpdated(SparkManager.PresenceData presData)
        {
            if (presData != (SparkManager.PresenceData)null)
            {
                if (this.results.Count != 0)
                {
                    string presenceAddress = string.Empty;
                    if (presData.contactId != -1)
                    {
                        Contact contact = contactsManager.Contacts.GetContact(presData.contactId);
                        if (contact != null)
                        {
                            presenceAddress = contact.PresenceAddress;
                        }
                    }
                    else if (presData.userId != null)
                    {
                        // Strips the scheme in place, so the caller's presData also sees the
                        // shortened user id. For example, "tel:+15551234" becomes "+15551234".
                        if (presData.userId.StartsWith("tel:"))
                        {
                            presData.userId = presData.userId.Substring(presData.userId.IndexOf(":") + 1);
                        }
                        presenceAddress = presData.userId;
                    }
                    if (presenceAddress == null)
                    {
                        presenceAddress = string.Empty;
                    }
                    if (presenceAddress != string.Empty)
                    {
                        foreach (Contact result in this.results)
                        {
                            // Results with an Id other than -1 are skipped here, so only results
                            // that are not tied to a stored contact id take presence from this
                            // path.
                            if (result.Id == -1 && result.PresenceAddress.Equals(presenceAddress, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string note = string.Empty;
                                string systemMessage = string.Empty;
                                List<PresenceChannel> channels = PresenceManager.GetPresenceChannelsFromPresenceData(presData, ref note, ref systemMessage);
                                // Starts as Offline and changes only when person data is present,
                                // so an update that carries only channels shows the user as
                                // offline.
                                AvailabilityState availability = AvailabilityState.Offline;
                                if (presData.personData != (SparkManager.PresenceElement)null)
                                {
                                    availability = PresenceManager.GetAvailabilityFromPresenceState(presData.personData.state);
                                }
                                PresenceMode locationMode = PresenceManager.GetLocationModeFromChannels(presData.channelData);
                                result.UpdateAvailability(availability);
                                result.UpdateNote(note);
                                result.UpdateSystemMessage(systemMessage);
                                result.UpdateLocationMode(locationMode);
                                result.Presence.UpdatePresenceChannels(new Collection<PresenceChannel>(channels));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops deleted contacts from the current results. Ids that are not among the results are
        /// ignored.
        /// </summary>
        private void contactsManager_ContactDeleted(object source, ContactDeletedEventArgs e)
        {
            if (e.ContactIds != null)
            {
                foreach (int contactId in e.ContactIds)
                {
                    Contact contact = this.results.GetContact(contactId);
                    if (contact != null)
                    {
                        this.results.Remove(contact);
                    }
                }
            }
        }

        /// <summary>
        /// Sends every results batch to Load, which decides whether the batch belongs to the
        /// current request.
        /// </summary>
        private void contactsManager_SearchResultsReceived(object source, SearchEventArgs e)
        {
            this.Load(e.Id, e.Contacts);
        }

        public ContactList Results
        {
            get
            {
                return this.results;
            }
        }

        public event SearchActivityEventHandler ActivityUpdated;

        /// <summary>
        /// Accepts a batch only when id equals the newest requestId, and stale batches are just
        /// logged. Listeners get RESPONSE_RECEIVED for each accepted batch. On the first batch, the
        /// old results are also cleared with Clear(None) and the event is raised a second time. New
        /// contacts are then appended once each, and their presence addresses are registered.
        /// </summary>
        private void Load(int id, Contact[] list)
        {
            lock (lockObject)
            {
                if (id == this.requestId)
                {
                    if (this.ActivityUpdated != null)
                    {
                        SearchActivityEventArgs eventArgs = new SearchActivityEventArgs(id, SearchAction.RESPONSE_RECEIVED);
                        this.ActivityUpdated(this, eventArgs);
                    }
                    if (!this.firstResultReceived)
                    {
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Search results received for search {0}", new object[]
                        {
                        id
                        });
                        this.firstResultReceived = true;
                        // Clear(None) releases the presence references of the previous results and
                        // empties them, but leaves the contact store untouched. It also resets
                        // previousSearchText, so repeating the same text after this point sends a
                        // new request.
                        this.Clear(SearchContactsClearType.None);
                        if (this.ActivityUpdated != null)
                        {
                            SearchActivityEventArgs eventArgs = new SearchActivityEventArgs(id, SearchAction.RESPONSE_RECEIVED);
                            this.ActivityUpdated(this, eventArgs);
                        }
                    }
                    if (list != null)
                    {
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Loading results for search {0}.", new object[]
                        {
                        id
                        });
                        List<string> presenceAddresses = new List<string>();
                        foreach (Contact contact in list)
                        {
                            // Stops a contact that appears in more than one batch from being added
                            // twice or registered twice for presence.
                            if (!this.results.Contains(contact))
                            {
                                this.results.Add(contact);
                                // Skips the signed-in user's own address. The address is compared
                                // raw against the normalized IM user name.
                                if (!string.IsNullOrEmpty(contact.PresenceAddress) && PresenceRegistry.NormalizeHandle(SparkManager.Configuration.Instance.InstantMsgUserName) != contact.PresenceAddress)
                                {
                                    presenceAddresses.Add(contact.PresenceAddress);
                                }
                            }
                        }
                        if (WindowLaunchPad.SparkConfig.EnablePresence)
                        {
                            string[] newHandles;
                            // Registry.Add reports only handles that were not registered before,
                            // so only those get a new subscription. Handles already held elsewhere
                            // just gain a reference.
                            WindowLaunchPad.PresenceManager.Registry.Add(presenceAddresses.ToArray(), out newHandles);
                            WindowLaunchPad.PresenceManager.Queue.Subscribe(newHandles);
                        }
                    }
                }
                else
                {
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Search results received, but ignored for stale search {0}", new object[]
                    {
                    id
                    });
                }
            }
        }

        /// <summary>
        /// None only releases presence and empties results. Basic and Advanced also remove store
        /// contacts tagged with the last basic or advanced search id, and All removes every store
        /// contact that has any search id.
        /// </summary>
        public enum SearchContactsClearType
        {
            None,
            Basic,
            Advanced,
            All
        }

        /// <summary>
        /// Always logs, releases presence and empties the results. Store contacts are removed only
        /// when ClearType is not None, and this step reads contactsManager without a null check.
        /// </summary>
        public void Clear(SearchContactsClearType ClearType)
        {
            if (ClearType == SearchContactsClearType.Advanced)
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Clearing advanced search results [ " + this.lastAdvancedSearchId.ToString() + " ]", new object[0]);
            }
            else if (ClearType == SearchContactsClearType.Basic)
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Clearing basic search results [ " + this.lastBasicSearchId.ToString() + " ]", new object[0]);
            }
            else
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Clearing search results [ All ]", new object[0]);
            }

            // Every result address gives back one reference. Only handles whose count reaches zero
            // are returned, and for those a pending subscribe is cancelled and the subscription is
            // dropped.
            if (WindowLaunchPad.SparkConfig.EnablePresence)
            {
                string[] releasedHandles;
                List<string> list = new List<string>();
                foreach (Contact contact in this.results)
                {
                    if (!string.IsNullOrEmpty(contact.PresenceAddress))
                    {
                        list.Add(contact.PresenceAddress);
                    }
                }
                WindowLaunchPad.PresenceManager.Registry.Remove(list.ToArray(), out releasedHandles);
                WindowLaunchPad.presenceManager.Queue.CancelSubscribe(releasedHandles);
                WindowLaunchPad.presenceManager.Queue.Unsubscribe(releasedHandles);
            }

            if (ClearType != SearchContactsClearType.None)
            {
                // Walks the store from the end, so RemoveAt does not shift contacts that have not
                // been checked yet.
                for (int i = this.contactsManager.Contacts.Count - 1; i >= 0; i--)
                {
                    Contact contact = this.contactsManager.Contacts[i];
                    if (contact.SearchID.HasValue)
                    {
                        if (ClearType == SearchContactsClearType.Advanced)
                        {
                            int? lastSearchId = new int?(this.lastAdvancedSearchId);
                            int? contactSearchId = contact.SearchID;
                            // This is a nullable equality: a contact matches only when both ids
                            // have values and they are equal.
                            if (lastSearchId.GetValueOrDefault() == contactSearchId.GetValueOrDefault() && (lastSearchId.HasValue & contactSearchId.HasValue))
                            {
                                this.contactsManager.Contacts.RemoveAt(i);
                            }
                        }
                        else if (ClearType == SearchContactsClearType.Basic)
                        {
                            int? lastSearchId = new int?(this.lastBasicSearchId);
                            int? contactSearchId = contact.SearchID;
                            if (lastSearchId.GetValueOrDefault() == contactSearchId.GetValueOrDefault() && (lastSearchId.HasValue & contactSearchId.HasValue))
                            {
                                this.contactsManager.Contacts.RemoveAt(i);
                            }
                        }
                        else
                        {
                            // For All, any contact that has a search id is removed, whichever
                            // search produced it.
                            this.contactsManager.Contacts.RemoveAt(i);
                        }
                    }
                }
            }

            this.results.Clear();
            SearchContacts.previousSearchText = "";
        }

        public void ClearSearchResultPresence(List<string> handles)
        {
            if (this.contactsManager != null)
            {
                this.contactsManager.ClearSearchResultPresence(handles);
            }
        }

        /// <summary>
        /// Blank text does nothing. Text that matches the previous search, ignoring case after
        /// trimming, sends no request and just raises RESPONSE_RECEIVED. Otherwise a new request id
        /// is taken, firstResultReceived is reset so the first batch replaces the old results, and
        /// listeners get REQUEST_SENT.
        /// </summary>
        public void Search(string searchText, bool allowNumberSearch)
        {
            lock (lockObject)
            {
                if (string.IsNullOrWhiteSpace(searchText))
                {
                }
                else
                {
                    searchText = searchText.Trim();
                    if (searchText.Equals(SearchContacts.previousSearchText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (this.ActivityUpdated != null)
                        {
                            SearchActivityEventArgs eventArgs = new SearchActivityEventArgs(SearchContacts.id, SearchAction.RESPONSE_RECEIVED);
                            this.ActivityUpdated(this, eventArgs);
                        }
                    }
                    else
                    {
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Basic search for \"{0}\"", new object[]
                        {
                        searchText
                        });
                        var phoneNumber = string.Empty;
                        var text = string.Empty;
                        // Numeric detection runs only when the caller allows it and
                        // EndpointManager.IsOneXpsUsed is true. Exactly one of phoneNumber and
                        // text is filled, and the other stays empty.
                        if (allowNumberSearch && EndpointManager.IsOneXpsUsed)
                        {
                            bool isPhoneNumber = Utility.IsNumber(searchText, false);
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("CONTACTS : SEARCH : Basic search for \"{0}\" is {1} phone number.", new object[]
                            {
                            searchText,
                            isPhoneNumber ? "a" : "not a"
                            });
                            if (isPhoneNumber)
                            {
                                phoneNumber = searchText;
                            }
                            else
                            {
                                text = searchText;
                            }
                        }
                        else
                        {
                            text = searchText;
                        }
                        // Set before the request goes out, so a repeat of the same text during the
                        // request is treated as already issued.
                        SearchContacts.previousSearchText = searchText;
                        this.firstResultReceived = false;
                        // Changing requestId here makes Load drop any batches still arriving for
                        // earlier searches.
                        this.requestId = SearchContacts.GetNextId();
                        this.lastBasicSearchId = this.requestId;
                        SparkManager.APIInterface.RequestSearchContacts(this.requestId, text, phoneNumber, Utility.GetSearchDirectory());
                        if (this.ActivityUpdated != null)
                        {
                            SearchActivityEventArgs eventArgs = new SearchActivityEventArgs(this.requestId, SearchAction.REQUEST_SENT);
                            this.ActivityUpdated(this, eventArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes a new request id and sends the parameters with the fixed directory string "LDAP".
        /// Unlike Search, it does not check previousSearchText and does not reset
        /// firstResultReceived. It logs the parameters after sending, in the form [ a="1", b="2" ].
        /// </summary>
        public void SearchAdvanced(Dictionary<string, string> searchParams)
        {
            lock (lockObject)
            {
                this.requestId = SearchContacts.GetNextId();
                this.lastAdvancedSearchId = this.requestId;
                SparkManager.APIInterface.RequestAdvancedSearchContacts(this.requestId, searchParams, "LDAP");
                var stringBuilder = new StringBuilder();
                stringBuilder.Append("CONTACTS : SEARCH : Advanced search with parameters [ ");
                var paramCount = 0;
                foreach (string paramName in searchParams.Keys)
                {
                    // A separator is written only before the second and later pairs, so the list
                    // has no leading or trailing comma.
                    if (paramCount > 0)
                    {
                        stringBuilder.Append(", ");
                    }
                    stringBuilder.Append(paramName);
                    stringBuilder.Append("=");
                    stringBuilder.Append("\"");
                    stringBuilder.Append(searchParams[paramName]);
                    stringBuilder.Append("\"");
                    paramCount++;
                }
                stringBuilder.Append(" ]");
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH(stringBuilder.ToString(), new object[0]);
            }
        }
    }

    /// <summary>
    /// Keeps four views over the Contact objects in the manager's store and updates them from that
    /// manager's update and delete events. The same Contact instance can be in several lists at
    /// once.
    /// </summary>
    public class Contacts
    {
        private ContactsManager contactsManager;
        /// <summary>
        /// Kept in step with contact.Favorite on every update, adding or removing as needed.
        /// </summary>
        private ContactList favorites = new ContactList();
        /// <summary>
        /// Holds non-enterprise contacts. UpdateEntry only ever adds to this list; entries leave it
        /// only through RemoveEntry or Clear.
        /// </summary>
        private ContactList personal = new ContactList();
        /// <summary>
        /// Kept in step with contact.IsVIP on every update, adding or removing as needed.
        /// </summary>
        private ContactList vip = new ContactList();
        private ContactList all = new ContactList();

        public Contacts()
        {
        }

        /// <summary>
        /// The parameterless constructor registers no handlers and leaves contactsManager null, so
        /// the lists change only through Clear.
        /// </summary>
        public Contacts(ContactsManager contactsManager)
        {
            this.contactsManager = contactsManager;
            this.RegisterForContactEvents(contactsManager);
        }

        private void RegisterForContactEvents(ContactsManager contactsManager)
        {
            if (contactsManager != null)
            {
                contactsManager.ContactUpdated += new ContactsManager.ContactUpdatedEventHandler(this.contactsManager_ContactUpdated);
                contactsManager.ContactDeleted += new ContactsManager.ContactDeletedEventHandler(this.contactsManager_ContactDeleted);
            }
        }

        private void contactsManager_ContactUpdated(object source, ContactUpdatedEventArgs e)
        {
            this.OnContactListUpdated(e.Contacts);
        }

        private void contactsManager_ContactDeleted(object source, ContactDeletedEventArgs e)
        {
            this.OnContactsDeleted(e.ContactIds);
        }

        public ContactList Favorites
        {
            get
            {
                return this.favorites;
            }
        }

        public ContactList Personal
        {
            get
            {
                return this.personal;
            }
        }

        public ContactList All
        {
            get
            {
                return this.all;
            }
        }

        public ContactList Vip
        {
            get
            {
                return this.vip;
            }
        }

        /// <summary>
        /// Empties the four views only; the contacts in the manager's store are not touched.
        /// </summary>
        public void Clear()
        {
            this.all.Clear();
            this.favorites.Clear();
            this.personal.Clear();
            this.vip.Clear();
        }

        /// <summary>
        /// Null arrays and null elements are skipped.
        /// </summary>
        private void OnContactListUpdated(SparkManager.Contact[] list)
        {
            if (list != null)
            {
                foreach (SparkManager.Contact data in list)
                {
                    if (data != (SparkManager.Contact)null)
                    {
                        this.UpdateEntry(data);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores entries with id -1 and ids not found in the store. Otherwise it places the
        /// store's Contact object, not the incoming data, into the lists that match its current
        /// flags. Adds are guarded by Contains, so repeated updates do not create duplicates.
        /// </summary>
        private void UpdateEntry(SparkManager.Contact data)
        {
            if (data != (SparkManager.Contact)null)
            {
                if (data.id != -1)
                {
                    Contact contact = this.contactsManager.Contacts.GetContact(data.id);
                    if (contact != null)
                    {
                        if (!this.all.Contains(contact))
                        {
                            this.all.Add(contact);
                        }
                        if (!contact.Enterprise && !this.personal.Contains(contact))
                        {
                            this.personal.Add(contact);
                        }
                        if (contact.Favorite && !this.favorites.Contains(contact))
                        {
                            this.favorites.Add(contact);
                        }
                        if (!contact.Favorite && this.favorites.Contains(contact))
                        {
                            this.favorites.Remove(contact);
                        }
                        if (!contact.IsVIP && this.vip.Contains(contact))
                        {
                            this.vip.Remove(contact);
                        }
                        if (contact.IsVIP && !this.vip.Contains(contact))
                        {
                            this.vip.Add(contact);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored, because RemoveEntry checks each list separately.
        /// </summary>
        private void OnContactsDeleted(int[] idList)
        {
            if (idList != null)
            {
                foreach (int id in idList)
                {
                    this.RemoveEntry(id);
                }
            }
        }

        /// <summary>
        /// Each list is searched on its own, since a contact can be in any mix of them.
        /// </summary>
        private void RemoveEntry(int id)
        {
            Contact contact = this.all.GetContact(id);
            if (contact != null)
            {
                this.all.Remove(contact);
            }
            contact = this.personal.GetContact(id);
            if (contact != null)
            {
                this.personal.Remove(contact);
            }
            contact = this.favorites.GetContact(id);
            if (contact != null)
            {
                this.favorites.Remove(contact);
            }
            contact = this.vip.GetContact(id);
            if (contact != null)
            {
                this.vip.Remove(contact);
            }
        }
    }

    /// <summary>
    /// An observable list of contacts, so bound views are notified of each Add and Remove. The
    /// lookups scan in order, skip null entries where they check for them, and return the first
    /// match or null.
    /// </summary>
    public class ContactList : ObservableCollection<Contact>
    {
        public ContactList()
        {
        }

        /// <summary>
        /// Negative ids, including -1, always return null, so contacts without a stored id cannot
        /// be found this way.
        /// </summary>
        public Contact GetContact(int id)
        {
            if (id > -1)
            {
                foreach (Contact contact in this)
                {
                    if (contact != null && contact.Id == id)
                    {
                        return contact;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// SingleOrDefault returns null when nothing matches and throws when more than one contact
        /// has the same request id.
        /// </summary>
        public Contact GetContactByIMSessionRequestId(int requestId)
        {
            return this.Where<Contact>(x => x.StartIMSessionRequestId == requestId).SingleOrDefault<Contact>();
        }

        /// <summary>
        /// A contact matches when one of its numbers has the requested type and equal data,
        /// ignoring case. Null or empty input returns null.
        /// </summary>
        public Contact GetContact(string number, SparkManager.ContactNumberType.TYPE numberType)
        {
            if (!string.IsNullOrEmpty(number))
            {
                foreach (Contact contact in this)
                {
                    if (contact != null)
                    {
                        Collection<SparkManager.ContactNumber> numbers = contact.Numbers;
                        foreach (SparkManager.ContactNumber contactNumber in numbers)
                        {
                            if (contactNumber != (SparkManager.ContactNumber)null && (contactNumber.type == numberType && contactNumber.data.Equals(number, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                return contact;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Prefers a match that has a stored id. A match with Id -1 is returned only when no stored
        /// match exists. For example, with [A(Id -1), B(Id 4)] sharing the id, B is returned. Empty
        /// input returns null.
        /// </summary>
        public Contact GetContact(string onexid)
        {
            if (onexid != "")
            {
                Contact fallback = null;
                foreach (Contact contact in this)
                {
                    if (contact != null && contact.OneXId == onexid)
                    {
                        if (contact.Id != -1)
                        {
                            return contact;
                        }
                        if (fallback == null)
                        {
                            fallback = contact;
                        }
                    }
                }
                return fallback;
            }
            return null;
        }

        /// <summary>
        /// Clears presence on every contact with that exact user id, not only the first one, using
        /// a case-sensitive comparison.
        /// </summary>
        public void ClearPresence(string userId)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                foreach (Contact contact in this)
                {
                    if (contact != null && userId == contact.UserId)
                    {
                        contact.ClearPresence();
                    }
                }
            }
        }

        /// <summary>
        /// Appends the OneXId of each contact that has no numbers to the caller's list, skipping
        /// ids that are already in it. The list is added to, not replaced, and a null list does
        /// nothing.
        /// </summary>
        public void GetUniqueIds(ref List<string> keys)
        {
            if (keys != null)
            {
                foreach (Contact contact in this)
                {
                    if (contact.Numbers == null || contact.Numbers.Count == 0)
                    {
                        string oneXId = contact.OneXId;
                        if (!string.IsNullOrEmpty(oneXId))
                        {
                            if (!keys.Contains(oneXId))
                            {
                                keys.Add(oneXId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects user ids from enterprise contacts only, and skips blanks and duplicates.
        /// Existing entries in the caller's list are kept.
        /// </summary>
        public void GetUniqueUserIds(ref List<string> userIds)
        {
            if (userIds != null)
            {
                foreach (Contact contact in this)
                {
                    if (contact.Enterprise)
                    {
                        string userId = contact.UserId;
                        if (!string.IsNullOrEmpty(userId))
                        {
                            if (!userIds.Contains(userId))
                            {
                                userIds.Add(userId);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bundles one presence change for event listeners; its values are fixed once it is built.
    /// </summary>
    public class PresenceUpdatedEventArgs : EventArgs
    {
        private List<PresenceChannel> channels;
        private PresenceMode locationMode;
        /// <summary>
        /// These initial values are always overwritten by the only constructor, so a null argument
        /// is stored as null.
        /// </summary>
        private AvailabilityState availability = AvailabilityState.Offline;
        private string note = string.Empty;
        private string systemMessage = string.Empty;

        public PresenceUpdatedEventArgs(AvailabilityState state, List<PresenceChannel> channels, PresenceMode locationMode, string note, string systemStatus)
        {
            this.availability = state;
            this.channels = channels;
            this.locationMode = locationMode;
            this.note = note;
            this.systemMessage = systemStatus;
        }

        public List<PresenceChannel> Channels
        {
            get
            {
                return this.channels;
            }
        }

        public AvailabilityState Availability
        {
            get
            {
                return this.availability;
            }
        }

        public string Note
        {
            get
            {
                return this.note;
            }
        }

        public string SystemMessage
        {
            get
            {
                return this.systemMessage;
            }
        }

        public PresenceMode LocationMode
        {
            get
            {
                return this.locationMode;
            }
        }
    }
}
