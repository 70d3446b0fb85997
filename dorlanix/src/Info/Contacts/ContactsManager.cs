/*
 * Keeps a local contact list, a sorted group list and two search result sets in step with messages
 * from the engine, and turns user edits into engine requests. The public add, update, delete,
 * search, import and export methods only send requests. Replies and events come back through
 * Engine_MessageReceived, which branches on the message type into UpdateContacts,
 * UpdateSearchResult or UpdateGroups, and those raise the public events. Presence subscriptions
 * follow the favorite flag of stored contacts and, when enabled, cover search-only contacts; each
 * change is queued with commit false and flushed by one CommitPendingSubscriptions call.
 * searchLock guards both result sets and the shared request counter, while stored contacts sit in
 * a concurrent dictionary keyed by id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info.Presence;
using dorlanix.Info.Services;

namespace dorlanix.Info.Contacts
{
    /// <summary>
    /// The constructor should run on the thread that owns the windows, because it captures that
    /// thread's dispatcher and the import and abort-import branches later re-post themselves to it
    /// before touching windows.
    /// </summary>
    public class ContactsManager : IContactsManager
    {
        /// <summary>
        /// State for one search stream: the request id it waits for, the contacts gathered so far,
        /// whether the first reply for that id has arrived, and the last simple-search text.
        /// </summary>
        private class SearchResult
        {
            /// <summary>
            /// UpdateSearchResult drops replies whose id matches neither stream, so replies to an
            /// older request are ignored once a new id is stored here.
            /// </summary>
            public int SearchRequestId { get; set; }

            public List<Contact> Contacts { get; private set; }

            /// <summary>
            /// Set to false when a request is sent. The first matching reply sets it back to true
            /// and clears Contacts, so the old results stay visible until the new ones start to
            /// arrive.
            /// </summary>
            public bool FirstResultReceived { get; set; }

            /// <summary>
            /// Only Search sets and compares this, always with trimmed text. ClearAll resets it to
            /// empty so that the same text can be searched again.
            /// </summary>
            public string PreviousSearchText { get; set; }

            public SearchResult()
            {
                Contacts = new List<Contact>();
            }
        }

        /// <summary>
        /// Stored contacts keyed by their engine id. UpdateContacts fills it and the
        /// deleted-contacts branch and ClearAll empty it; it is never locked, because the
        /// dictionary handles concurrent access itself.
        /// </summary>
        private readonly ConcurrentDictionary<int, Contact> contacts;
        /// <summary>
        /// Guards searchResult, advancedSearchResult and nextSearchRequestId. The search methods,
        /// ClearAll, the presence handler and the lookup methods all take it before touching either
        /// result set.
        /// </summary>
        private readonly object searchLock;
        /// <summary>
        /// One counter serves both searches, so a simple and an advanced request never share an id,
        /// and UpdateSearchResult can route each reply by id alone. The first request gets 1
        /// because the increment happens before the value is read.
        /// </summary>
        private int nextSearchRequestId;
        private readonly SearchResult searchResult;
        private readonly SearchResult advancedSearchResult;
        /// <summary>
        /// Replaced as a whole by UpdateGroups and sorted there; GetGroupNameById searches it by
        /// id. It is not locked.
        /// </summary>
        private readonly List<ContactsGroup> groups;
        private readonly IPresenceManager presenceManager;
        private readonly IInteractionService interactionService;
        private readonly Configuration configuration;
        private readonly IEngine engine;
        /// <summary>
        /// Favorites are subscribed and unsubscribed with this one type, so each unsubscribe
        /// matches the subscribe made in UpdateContacts.
        /// </summary>
        private readonly List<PresenceSubscriptionType> favSubscriptionType = new List<PresenceSubscriptionType> { PresenceSubscriptionType.Buddy };
        /// <summary>
        /// Search-only contacts are subscribed with these types in UpdateSearchResult and
        /// unsubscribed with the same list in ClearAll and on a new first result.
        /// </summary>
        private readonly List<PresenceSubscriptionType> searchSubscriptionTypes = new List<PresenceSubscriptionType> { PresenceSubscriptionType.DynamicResourceList, PresenceSubscriptionType.AdhocFadeAway, PresenceSubscriptionType.PermanentIndividual};
        /// <summary>
        /// The dispatcher of the constructing thread; the import branches compare against it with
        /// CheckAccess.
        /// </summary>
        private Dispatcher dispatcher;

        /// <summary>
        /// Throws ArgumentNullException for each null dependency before any field is set, so a
        /// half-built manager is never subscribed to the engine.
        /// </summary>
        public ContactsManager(IPresenceManager presenceManager, IInteractionService interactionService, Configuration configuration, IEngine engine)
        {
            if (presenceManager == null)
            {
                throw new ArgumentNullException("presenceManager");
            }
            if (interactionService == null)
            {
                throw new ArgumentNullException("interactionService");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            this.contacts = new ConcurrentDictionary<int, Contact>();
            this.searchLock = new object();
            this.searchResult = new SearchResult();
            this.advancedSearchResult = new SearchResult();
            this.groups = new List<ContactsGroup>();
            this.presenceManager = presenceManager;
            this.interactionService = interactionService;
            this.configuration = configuration;
            this.engine = engine;
            // The presence handler is attached only when presence is enabled at construction;
            // turning the setting on later does not attach it.
            if (this.configuration.EnablePresence)
            {
                this.presenceManager.PresenceUpdated += this.PresenceManager_PresenceUpdated;
            }
            // From here on every engine message reaches Engine_MessageReceived, which may run
            // before the caller has finished wiring its own events.
            engine.MessageReceived += this.Engine_MessageReceived;
            // CurrentDispatcher returns the dispatcher of the calling thread, creating one if
            // needed, so this binds the import handling to the constructing thread.
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// A lazy projection over the dictionary. Each enumeration reads the current entries, and
        /// ConcurrentDictionary allows that while other threads change it. Callers that need a
        /// fixed set copy it, as ClearAll does with ToArray.
        /// </summary>
        public IEnumerable<Contact> Contacts
        {
            get
            {
                return this.contacts.Select(x => x.Value);
            }
        }

        public event EventHandler<ContactsUpdatedEventArgs> ContactsUpdated;

        public event EventHandler<ContactDetailsFetchedEventArgs> ContactDetailsFetched;

        public event EventHandler<ContactsDeletedEventArgs> ContactsDeleted;

        public event EventHandler<ContactGroupsUpdatedEventArgs> ContactGroupsUpdated;

        public event EventHandler<SearchResultEventArgs> SearchResultUpdated;

        public event EventHandler<SearchResultEventArgs> AdvancedSearchResultUpdated;

        /// <summary>
        /// Does nothing for a null contact. When both names are empty it shows a stop message and
        /// sends nothing. Otherwise it writes the numbers into the contact, fills an empty display
        /// name, builds an engine record and requests the add. The local list changes only when the
        /// engine later reports the contact.
        /// </summary>
        public void AddContact(Contact contact, bool isFavorite, string handle, string home, string email, string work, string mobile, bool displayNameFirstLast)
        {
            if (contact == null)
            {
                return;
            }

            // Only both names empty is refused; a contact with first name "Ann" and no last name
            // passes.
            if (string.IsNullOrEmpty(contact.FirstName) && string.IsNullOrEmpty(contact.LastName))
            {
                WindowMessageBox.Show(WindowLaunchPad.GetInstance(), Utility.GetResourceString("String_TitleContactError"), Utility.GetResourceString("String_MessageAddContactFailed") + Environment.NewLine + Utility.GetResourceString("String_MessageFillFirstLastName"), WindowMessageBox.MessageType.STOP);
                return;
            }

            // Must run before GetNumberList on the record below, since it rewrites the contact's
            // numbers from the handle and phone arguments that the record then copies.
            UpdateNumberList(contact, handle, home, email, work, mobile);
            // Only an exactly empty display name is generated; a null one is left as it is,
            // because null == "" is false.
            if (contact.DisplayName == "")
            {
                contact.DisplayName = Contact.GenerateDisplayName(contact, displayNameFirstLast);
            }
            var data = new Galdevia.UCA.SparkManager.Contact();
            data.id = -1; // -1 = new contact.
            data.firstName = Contact.FormatData(contact.FirstName);
            data.lastName = Contact.FormatData(contact.LastName);
            data.numberList = contact.GetNumberList();
            data.isBuddy = isFavorite;
            data.dataSource = contact.DataSource;
            data.group = contact.GroupId;
            // The company, address and other details travel with the record so the engine stores
            // them together with the names and numbers.
            data.details = DetailsOf(contact);
            // The URI is formatted from the handle as passed in. The presence domain that
            // UpdateNumberList appends to a handle without '@' exists only in the number list, not
            // here. A whitespace-only handle leaves URI unset.
            if (!string.IsNullOrWhiteSpace(handle))
                data.URI = Contact.FormatData(handle);
            this.engine.RequestAddContact(data);
        }

        /// <summary>
        /// Works in two modes. With fullUpdate false, only the non-null flag and group arguments
        /// are sent, each as its own request, and the number arguments are ignored. With fullUpdate
        /// true, the numbers are rewritten first and the whole contact may be sent as one change
        /// request. A null contact or one with both names empty stops early, as in AddContact.
        /// </summary>
        public void UpdateContact(Contact contact, Contact contactOriginal, bool fullUpdate = false, bool? isFavorite = null, bool? isVip = null, string groupId = null, string handle = "", string home = "", string email = "", string work = "", string mobile = "", bool displayNameFirstLast = false)
        {
            if (contact == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(contact.FirstName) && string.IsNullOrEmpty(contact.LastName))
            {
                WindowMessageBox.Show(WindowLaunchPad.GetInstance(), Utility.GetResourceString("String_TitleContactError"), Utility.GetResourceString("String_MessageChangeContactFailed") + Environment.NewLine + Utility.GetResourceString("String_MessageFillFirstLastName"), WindowMessageBox.MessageType.STOP);
                return;
            }

            // Partial mode: favorite, VIP and group can all change in one call, but they go out as
            // up to three separate engine requests in that order.
            if (!fullUpdate)
            {
                if (isFavorite != null)
                {
                    FavorContact(contact, (bool)isFavorite);
                }

                if (isVip != null)
                {
                    VipContact(contact, (bool)isVip);
                }

                if (groupId != null)
                {
                    ChangeContactGroup(contact, groupId);
                }

                return;
            }

            // The numbers are rewritten before the change test below, so an edited phone or handle
            // counts as a difference there.
            UpdateNumberList(contact, handle, home, email, work, mobile);

            // For enterprise contacts of this kind only the favorite and VIP flags can be sent;
            // the return below means their name and number edits never reach the engine.
            if (Contact.IsOneXContact(contact) && contact.IsEnterprise)
            {
                if (isFavorite != contactOriginal.IsFavorite || isFavorite == null)
                {
                    FavorContact(contact, (bool)isFavorite);
                }

                if (isVip != contactOriginal.IsVIP || isVip == null)
                {
                    VipContact(contact, (bool)isVip);
                }

                return;
            }

            // Contacts without a stored id (below 1), or with no original to compare against, are
            // not changed. The one request possible here is favoring a contact from the data
            // source tested on the next line, which FavorContact may turn into an add.
            if (contact.Id < 1 || contactOriginal == null)
            {
                if (fullUpdate && contact.DataSource == ContactDataSource.TYPE.Outlook && isFavorite != null &&
                    (bool)isFavorite)
                    FavorContact(contact, (bool)isFavorite);
                return;
            }

            // Nothing is sent when every compared field, both flags and the primary numbers all
            // match the original. For example, reopening and saving an unedited contact issues no
            // request.
            if (
			 contact.DisplayName == contactOriginal.DisplayName &&
                contact.FirstName == contactOriginal.FirstName &&
                contact.LastName == contactOriginal.LastName &&
                contact.MiddleInitials == contactOriginal.MiddleInitials &&
                contact.Nickname == contactOriginal.Nickname &&
                contact.Company == contactOriginal.Company &&
                contact.Address == contactOriginal.Address &&
                contact.City == contactOriginal.City &&
                contact.State == contactOriginal.State &&
                contact.ZipCode == contactOriginal.ZipCode &&
                contact.Country == contactOriginal.Country &&
                contact.IMAddress == contactOriginal.IMAddress &&
                isVip == contactOriginal.IsVIP &&
                isFavorite == contactOriginal.IsFavorite &&
                contact.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle) == contactOriginal.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle) &&
                contact.GetPrimaryNumber(ContactNumberType.TYPE.PHONE) == contactOriginal.GetPrimaryNumber(ContactNumberType.TYPE.PHONE) &&
                contact.GetPrimaryNumber(ContactNumberType.TYPE.MOBILE) == contactOriginal.GetPrimaryNumber(ContactNumberType.TYPE.MOBILE) &&
                contact.GetPrimaryNumber(ContactNumberType.TYPE.HomeHandle) == contactOriginal.GetPrimaryNumber(ContactNumberType.TYPE.HomeHandle) &&
                contact.GetPrimaryNumber(ContactNumberType.TYPE.EMailAddress) == contactOriginal.GetPrimaryNumber(ContactNumberType.TYPE.EMailAddress) &&
                contact.GetPrimaryIMHandle() == contactOriginal.GetPrimaryIMHandle())
                return;
            // The display name is regenerated only when a name changed and the display name was
            // left untouched. Original "Ann Lee" with first name changed to "Anna" and display
            // still "Ann Lee" is regenerated; a display name the user edited is kept.
            if (contact.FirstName != contactOriginal.FirstName || contact.LastName != contactOriginal.LastName)
                if (contact.DisplayName == contactOriginal.DisplayName)
                {
                    contact.DisplayName = Contact.GenerateDisplayName(contact, displayNameFirstLast);
                }

            // The record carries the existing id, so the engine changes the stored contact instead
            // of adding one.
            var data = new Galdevia.UCA.SparkManager.Contact();
            data.id = contact.Id;
            data.firstName = Contact.FormatData(contact.FirstName);
            data.lastName = Contact.FormatData(contact.LastName);
            data.numberList = contact.GetNumberList();
            data.isBuddy = (bool)isFavorite;
            data.dataSource = contact.DataSource;
            data.group = contact.GroupId;
            data.details = DetailsOf(contact);
            // Unlike AddContact, any non-empty handle is sent, whitespace included; the default ""
            // leaves URI unset.
            if (handle != "")
                data.URI = Contact.FormatData(handle);
            this.engine.RequestChangeContact(data);
        }

        /// <summary>
        /// Only sends the request. The local list drops the contact when a ContactListUpdatedEvent
        /// arrives, and a failed delete shows a message from the DeleteContactResponse branch.
        /// </summary>
        public void DeleteContact(int id)
        {
            this.engine.RequestDeleteContact(id);
        }

        /// <summary>
        /// Null or blank text returns with no event. Trimmed text equal to the last search raises
        /// ResultUpdated with null contacts and sends nothing, so listeners redraw what they
        /// already hold. Any other text starts a new request under a new id and raises RequestSent.
        /// </summary>
        public void Search(string searchText, bool allowNumberSearch)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }
            searchText = searchText.Trim();
            // Throttle search requests. If this search is same as last time, just provide the search results. Otherwise, send a new search request.
            lock (this.searchLock)
            {
                // The comparison is ordinal and case-sensitive, so "ann" after "Ann" sends a new
                // request.
                if (searchText.Equals(this.searchResult.PreviousSearchText))
                {
                    this.OnSearchResultUpdated(new SearchResultEventArgs(SearchAction.ResultUpdated, null));
                    return;
                }

                // The phone field is filled only when number search is allowed, that endpoint mode
                // is in use and Utility.IsNumber accepts the text. Text accepted as a number goes
                // into both fields; "Ann" goes only into the search string and the phone field
                // stays empty.
                var oneXPhoneNumber = string.Empty;
                var searchString = string.Empty;
                if (allowNumberSearch && EndpointManager.IsOneXpsUsed)
                {
                    var isPhoneNumber = Utility.IsNumber(searchText, false, false);
                    if (isPhoneNumber)
                    {
                        oneXPhoneNumber = searchText;
                    }
                }
                searchString = searchText;

                // Stored before the reply arrives, so repeating the same text while a request is
                // pending also takes the throttle path above.
                this.searchResult.PreviousSearchText = searchText;
                this.searchResult.FirstResultReceived = false;
                // A fresh id makes UpdateSearchResult ignore any later replies to the previous
                // simple search.
                this.searchResult.SearchRequestId = ++this.nextSearchRequestId;
                this.engine.RequestSearchContacts(this.searchResult.SearchRequestId, searchString, oneXPhoneNumber,
                                           Utility.GetSearchDirectory());
                // Raised while searchLock is held, so handlers run under the lock and must not
                // wait on a thread that needs it.
                this.OnSearchResultUpdated(new SearchResultEventArgs(SearchAction.RequestSent, null));
            }
        }

        /// <summary>
        /// No throttling or text check: each call takes a new id from the shared counter, sends the
        /// request and raises RequestSent under the lock. Replies to the previous advanced search
        /// are ignored from then on.
        /// </summary>
        public void SearchAdvanced(Dictionary<string, string> searchParams, string searchDir)
        {
            lock (this.searchLock)
            {
                this.advancedSearchResult.SearchRequestId = ++this.nextSearchRequestId;
                this.advancedSearchResult.FirstResultReceived = false;
                this.engine.RequestAdvancedSearchContacts(this.advancedSearchResult.SearchRequestId, searchParams, searchDir);
                this.OnAdvancedSearchResultUpdated(new SearchResultEventArgs(SearchAction.RequestSent, null));
            }
        }

        /// <summary>
        /// Each flag clears its own part; with all flags false the call only commits pending
        /// subscriptions. The unregistered-login branch passes all three.
        /// </summary>
        public void ClearAll(bool clearContacts = false, bool clearSearchResult = false,
                             bool clearAdvancedSearchResult = false)
        {
            if (clearContacts)
            {
                if (this.configuration.EnablePresence)
                {
                    // Favorites are unsubscribed before the dictionary is cleared, because
                    // Contacts is empty afterwards and their user ids could no longer be found.
                    this.UnsubscribePresence(this.Contacts.Where(c => c.IsFavorite), this.favSubscriptionType, false);
                }

                // Copied before Clear so the deleted event can list the removed contacts.
                var eventArgs = this.Contacts.ToArray();
                this.contacts.Clear();
                this.OnContactsDeleted(new ContactsDeletedEventArgs(eventArgs));
            }

            // One event args object with ResultCleared and no contacts is shared by both cleared
            // events.
            SearchResultEventArgs eventContactsSearchAndAdvŠŠcedSearchArgs;
            lock (searchLock)
            {
                eventContactsSearchAndAdvŠŠcedSearchArgs = new SearchResultEventArgs(SearchAction.ResultCleared, null);
                if (clearSearchResult)
                {
                    if (this.configuration.EnablePresence && AdminConfig.InstallConfig.EnablePresenceForSearchResult)
                    {
                        // Only entries with Id zero or below are unsubscribed from the search
                        // types; stored contacts shown in the results keep their favorite
                        // subscription.
                        this.UnsubscribePresence(this.searchResult.Contacts.Where(c => c.Id <= 0), this.searchSubscriptionTypes, false);
                    }

                    this.searchResult.FirstResultReceived = false;
                    this.searchResult.PreviousSearchText = string.Empty;
                    this.searchResult.Contacts.Clear();
                    this.OnSearchResultUpdated(eventContactsSearchAndAdvŠŠcedSearchArgs);
                }

                if (clearAdvancedSearchResult)
                {
                    if (this.configuration.EnablePresence && AdminConfig.InstallConfig.EnablePresenceForSearchResult)
                    {
                        this.UnsubscribePresence(this.advancedSearchResult.Contacts.Where(c => c.Id <= 0), this.searchSubscriptionTypes, false);
                    }

                    this.advancedSearchResult.FirstResultReceived = false;
                    this.advancedSearchResult.PreviousSearchText = string.Empty;
                    this.advancedSearchResult.Contacts.Clear();
                    this.OnAdvancedSearchResultUpdated(eventContactsSearchAndAdvŠŠcedSearchArgs);
                }
            }
            // A single commit flushes the unsubscribes queued above, made after the lock is
            // released.
            this.presenceManager.CommitPendingSubscriptions();
        }

        /// <summary>
        /// Looks first in the stored contacts, then in the simple results, then in the advanced
        /// results, and returns the first match or null.
        /// </summary>
        public Contact GetContactByImSessionRequestId(int requestId)
        {
            var contact = this.Contacts.GetByImSessionRequestId(requestId);

            if (contact != null)
            {
                return contact;
            }

            lock (this.searchLock)
            {
                // i == 0 reads the simple results and i == 1 the advanced ones; the loop stops at
                // the first hit.
                for (var i = 0; i < 2; i++)
                {
                    var result = i == 0 ? searchResult : advancedSearchResult;
                    contact = result.Contacts.GetByImSessionRequestId(requestId);
                    if (contact != null)
                    {
                        break;
                    }
                }
            }

            return contact;
        }

        /// <summary>
        /// The vCard 2.1 import with a file path is sent only in the local-contacts environment.
        /// The two other types tested below are sent with an empty path in any environment. Any
        /// other combination is ignored without a message.
        /// </summary>
        public void ImportContacts(ImportExportType.TYPE type, string filePath= "")
        {
            if (this.IsLocalContactsEnvironment && type == ImportExportType.TYPE.IET_VCARD_21)
            {
                this.engine.RequestImportContactList(type, filePath);
            }
            if (type == ImportExportType.TYPE.IET_EXCHANGE||type==ImportExportType.TYPE.IET_LOTUS)
            {
                this.engine.RequestImportContactList(type,"");
            }
        }

        /// <summary>
        /// Only vCard 2.1 export in the local-contacts environment sends a request; anything else
        /// does nothing and shows nothing.
        /// </summary>
        public void ExportContacts(ImportExportType.TYPE type, string filePath = "")
        {
            if (this.IsLocalContactsEnvironment && type == ImportExportType.TYPE.IET_VCARD_21)
            {
                this.engine.RequestExportContactList(type, filePath);
            }          
        }

        /// <summary>
        /// The local-contacts environment is defined as H.323 signalling.
        /// </summary>
        private bool IsLocalContactsEnvironment
        {
            get
            {
                return EndpointManager.SignalProtocol == etSignalProtocol.H323;
            }
        }

        /// <summary>
        /// Dispatches each engine message by its runtime type, and only the first matching branch
        /// runs. Most branches update state and raise events or show an error through
        /// interactionService. The import and abort-import branches open windows directly, so they
        /// re-post themselves to the captured dispatcher first.
        /// </summary>
        private void Engine_MessageReceived(object sender, ReceivedEventArgs e)
        {
            // Search events and search responses share one path; UpdateSearchResult uses the
            // request id to pick the result set or to drop a stale reply.
            if (e.msg is ContactsSearchEvent)
            {
                var result = (ContactsSearchEvent)e.msg;
                this.UpdateSearchResult(result.searchRequestId, result.results);
            }
            else if (e.msg is SearchContactsResponse)
            {
                var result = (SearchContactsResponse)e.msg;
                this.UpdateSearchResult(result.searchRequestId, result.results);
            }
            else if (e.msg is ContactDetailsFetchedEvent)
            {
                var result = (ContactDetailsFetchedEvent)e.msg;
                if (result.contact != null)
                {
                    // A negative id marks a search-only contact. It is refreshed inside the result
                    // lists, and the details event carries a new Contact built from the data, not
                    // the object held in the results. Other ids refresh the stored contact through
                    // UpdateContacts.
                    if (result.contact.id < 0)
                    {
                        this.UpdateSearchResult(result.contact);
                        var contactsList = new List<Contact>();
                        contactsList.Add(new Contact(result.contact));
                        this.OnContactDetailsFetched(new ContactDetailsFetchedEventArgs(contactsList));
                    }
                    else
                    {
                        this.UpdateContacts(new[] { result.contact });
                    }
                }
            }
            else if (e.msg is ContactListUpdatedEvent)
            {
                var result = (ContactListUpdatedEvent)e.msg;
                var contactsList = new List<Contact>();
                if (result.deletedContacts != null)
                {
                    // Ids missing from the dictionary are skipped. Each removed favorite is
                    // unsubscribed with commit false, and one commit after the loop sends them
                    // all.
                    foreach (var contactId in result.deletedContacts)
                    {
                        Contact oldContact;
                        if (this.contacts.TryRemove(contactId, out oldContact))
                        {
                            contactsList.Add(oldContact);
                            if (this.configuration.EnablePresence && oldContact.IsFavorite)
                            {
                                this.presenceManager.Unsubscribe(oldContact.UserId, this.favSubscriptionType, false);
                            }
                        }
                    }
                    this.presenceManager.CommitPendingSubscriptions();
                }

                // Raised even when nothing was removed or deletedContacts was null, in which case
                // the list is empty.
                this.OnContactsDeleted(new ContactsDeletedEventArgs(contactsList));
            }
            else if (e.msg is ContactsAddedEvent)
            {
                var result = (ContactsAddedEvent)e.msg;
                this.UpdateContacts(result.contacts);
            }
            else if (e.msg is ContactsUpdatedEvent)
            {
                var result = (ContactsUpdatedEvent)e.msg;
                this.UpdateContacts(result.contacts);
            }
            else if (e.msg is GetContactResponse)
            {
                var response = (GetContactResponse)e.msg;
                // A failed fetch is ignored without a message.
                if (response.statusCode == ReturnCode.SUCCESS)
                {
                    this.UpdateContacts(new[] { response.contact });
                }
            }
            else if (e.msg is AddContactResponse)
            {
                var response = (AddContactResponse)e.msg;
                // Success needs no action here. A failure picks its message key by status code:
                // the two limit codes have their own keys and any other code falls back to the
                // generic add failure.
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    string resourceString;
                    switch (response.statusCode)
                    {
                        case ReturnCode.MAX_CONTACTS_REACHED:
                            resourceString = "String_MessageContactLimitReached";
                            break;
                        case ReturnCode.MAX_FAVORITE_CONTACTS_REACHED:
                            resourceString = "String_MessageMaxFavoriteLimitReached";
                            break;
                        default:
                            resourceString = "String_MessageAddContactFailed";
                            break;
                    }
                    interactionService.ShowMessageBox("String_TitleContactError", resourceString, MessageType.Stop);
                }
            }
            else if (e.msg is GetContactListResponse)
            {
                var response = (GetContactListResponse)e.msg;
                if (response.statusCode == ReturnCode.SUCCESS)
                {
                    this.UpdateContacts(response.list);
                }
            }
            else if (e.msg is FetchContactDetailsResponse)
            {
                var response = (FetchContactDetailsResponse)e.msg;
            }
            else if (e.msg is DeleteContactResponse)
            {
                var response = (DeleteContactResponse)e.msg;
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    this.interactionService.ShowMessageBox("String_TitleContactError", "String_MessageDeleteContactFailed", MessageType.Stop);
                }
            }
            else if (e.msg is FavorContactResponse)
            {
                var response = (FavorContactResponse)e.msg;
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                   // Reaching the favorites limit has its own message; every other failure shows
                   // the generic favor failure.
                   this.interactionService.ShowMessageBox("String_TitleContactError", response.statusCode == ReturnCode.MAX_FAVORITE_CONTACTS_REACHED ? "String_MessageMaxFavoriteLimitReached" : "String_MessageAddFavoriteFailed", MessageType.Stop);
                }
            }
            else if (e.msg is ChangeContactResponse)
            {
                var response = (ChangeContactResponse)e.msg;
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    this.interactionService.ShowMessageBox("String_TitleContactError", response.statusCode == ReturnCode.MAX_FAVORITE_CONTACTS_REACHED ? "String_MessageMaxFavoriteLimitReached" : "String_MessageChangeContactFailed", MessageType.Stop);
                }
            }           
            else if (e.msg is ExportContactListResponse)
            {
                var response = (ExportContactListResponse)e.msg;
                // Each status shows a message and returns, success included: an empty contact
                // list, a success notice, or a generic error for any other code.
                switch (response.statusCode)
                {
                    case ReturnCode.EMPTY_ABRID_CONTACTS:
                        interactionService.ShowMessageBox("String_TitleContactError", "String_ContactEmptyError", MessageType.Stop);
                        return;
                    case ReturnCode.SUCCESS:
                        interactionService.ShowMessageBox("String_TitleContactNotify", "String_MessageContactExportSuccessful", Services.MessageType.Notify);
                        return;
                    default:
                        interactionService.ShowMessageBox("String_TitleContactError", "String_ContactError", MessageType.Stop);
                        return;
                }
            }
            else if (e.msg is ImportContactListResponse)
            {
                if (dispatcher != null)
                {
                    // Called off the dispatcher thread, it re-posts the same handler with the same
                    // arguments and returns. The re-posted call passes CheckAccess and runs the
                    // rest on the window thread.
                    if (!dispatcher.CheckAccess())
                    {
                        this.dispatcher.BeginInvoke(new EventHandler<ReceivedEventArgs>(this.Engine_MessageReceived),
                            sender, e);
                        return;
                    }

                    var mainWindow = WindowLaunchPad.GetInstance();
                    var response = (ImportContactListResponse)e.msg;
                    // When the import message window is open, it is closed and dropped, and each
                    // import menu item that the configuration offers is enabled again.
                    if (mainWindow.windowMessageContactsImport != null)
                    {
                        mainWindow.windowMessageContactsImport.Close();
                        mainWindow.windowMessageContactsImport = null;
                        if (WindowLaunchPad.UsingH323)
                        {
                            mainWindow.MenuItemImportContactList.IsEnabled = true;
                        }
                        if (WindowLaunchPad.SparkConfig.MicrosoftOutlookContacts)
                        {
                            mainWindow.MenuItemImportContactListMSOutlook.IsEnabled = true;
                        }
                        if (WindowLaunchPad.SparkConfig.LotusNotesContacts)
                        {
                            mainWindow.MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
                        }
                    }
                    var importStatus = response.statusCode;
                    // Counts marked as not specified become 0. For example, imported 5 specified
                    // with duplicates and notImported unspecified are shown as 5, 0, 0.
                    var imported = response.importedSpecified ? response.imported : 0;
                    var notImported = response.notImportedSpecified ? response.notImported : 0;
                    var duplicates = response.duplicatesSpecified ? response.duplicates : 0;
                    if (importStatus == ReturnCode.SUCCESS)
                    {
                        if (mainWindow.isContactsStatisticShow)
                        {
                            WindowMessageBox.Show(mainWindow,Utility.GetResourceString("String_LabelImportContactList").ToString(),
                                string.Format(Utility.GetResourceString("String_ImportedContactsStatistic"),
                                  imported, duplicates, notImported), WindowMessageBox.MessageType.NOTIFY);
                        }
                    }
                    else if (importStatus == ReturnCode.MAX_CONTACTS_REACHED)
                    {
                        if (mainWindow.isContactsStatisticShow)
                        {
                            WindowMessageBox.Show(mainWindow, Utility.GetResourceString("String_LabelImportContactList").ToString(),
                              string.Format(Utility.GetResourceString("String_LabelImportContactsLimitReached"),
                              imported, duplicates, notImported), WindowMessageBox.MessageType.NOTIFY);
                        }
                    }
                    else
                    {
                        // Any other status always shows the error, whatever the statistics flag
                        // is.
                        WindowMessageBox.Show(mainWindow, Utility.GetResourceString("String_LabelImportContactList"),
                          Utility.GetResourceString("String_ImportContactError"), WindowMessageBox.MessageType.STOP);
                    }
                    mainWindow.isContactsStatisticShow = true;
                }
            }
            else if (e.msg is AbortContactsImportResponse)
            {
                if (dispatcher != null)
                {
                    if (!dispatcher.CheckAccess())
                    {
                        this.dispatcher.BeginInvoke(new EventHandler<ReceivedEventArgs>(this.Engine_MessageReceived),
                            sender, e);
                        return;
                    }
                    var response = (AbortContactsImportResponse)e.msg;
                    var importStatus = response.statusCode;
                    var reason = response.reason;
                    // Only the aborted status shows anything. An exact lowercase "success" reason
                    // gets the notice and any other reason gets the error; other statuses stay
                    // silent.
                    if (importStatus == ReturnCode.CONTACTS_IMPORT_ABORTED)
                    {
                        if (reason == "success")
                        {
                            WindowMessageBox.Show(WindowLaunchPad.GetInstance(), Utility.GetResourceString("String_LabelImportContactList"),
                              Utility.GetResourceString("String_DeleteImportedContacts"), WindowMessageBox.MessageType.NOTIFY);
                        }
                        else
                        {
                            WindowMessageBox.Show(WindowLaunchPad.GetInstance(), Utility.GetResourceString("String_LabelImportContactList"),
                              Utility.GetResourceString("String_DeleteImportedContactsError"), WindowMessageBox.MessageType.STOP);
                        }
                    }
                }
            }
            else if (e.msg is GetContactGroupsResponse)
            {
                var response = (GetContactGroupsResponse)e.msg;
                if (response.statusCode == ReturnCode.SUCCESS)
                {
                    // A failed group fetch leaves the current groups and contact group names as
                    // they are.
                    this.UpdateGroups(response.contactsGroupList);
                }
            }
            else if (e.msg is ContactGroupsUpdatedEvent)
            {
                var evt = (ContactGroupsUpdatedEvent)e.msg;
                this.UpdateGroups(evt.contactsGroupList);
            }
            else if (e.msg is AddContactsGroupResponse)
            {
                // The add-group response goes only to an open group window; without one it is
                // dropped.
                var window = WindowContactsGroup.GetInstance();
                if (window != null)
                {
                    window.OnMessageReceived(e.msg);
                }
            }
            else if (e.msg is ChangeContactsGroupResponse)
            {
                // An open group window takes the response; otherwise a failure is reported here.
                var window = WindowContactsGroup.GetInstance();
                if (window != null)
                {
                    window.OnMessageReceived(e.msg);
                    return;
                }

                var response = (ChangeContactsGroupResponse)e.msg;
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    this.interactionService.ShowMessageBox("String_LabelChangeContactsGroup", "String_MessageChangeContactsGroupFailed", MessageType.Stop);
                }
            }
            else if (e.msg is DeleteContactsGroupResponse)
            {
                var response = (DeleteContactsGroupResponse)e.msg;
                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    this.interactionService.ShowMessageBox("String_LabelDeleteContactsGroup", "String_MessageDeleteContactsGroupFailed", MessageType.Stop);
                }
            }
            else if (e.msg is LoginStatusEvent)
            {
                var evt = (LoginStatusEvent)e.msg;
                // Losing registration clears stored contacts and both result sets, which also
                // unsubscribes their presence.
                if (!evt.registered)
                {
                    this.ClearAll(true, true, true);
                }
            }
        }
        
        /// <summary>
        /// Acts only when H.323 is in use. It rebuilds the number list of every stored contact and
        /// every search contact whose user id matches the update; the search sets are read under
        /// searchLock.
        /// </summary>
        private void PresenceManager_PresenceUpdated(object sender, PresenceUpdatedEventArgs e)
        {
            if (EndpointManager.UsingH323)
            {
                foreach (var contact in this.Contacts.GetByUserId(e.UserId))
                {
                    this.UpdateContactNumbers(contact, e.Presence);
                }

                lock (this.searchLock)
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var result = i == 0 ? this.searchResult : this.advancedSearchResult;
                        foreach (var contact in result.Contacts.GetByUserId(e.UserId))
                        {
                            this.UpdateContactNumbers(contact, e.Presence);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new number list: every number that is not an IM handle is kept, then one IM
        /// handle is appended for each IM channel, and for each voice channel whose address does
        /// not start with "sips:". The channels come from the contact's own Presence. Assigning the
        /// new collection at the end replaces all the previous handles.
        /// </summary>
        private void UpdateContactNumbers(Contact contact, PresenceInfo presence)
        {
            var list = new Collection<ContactNumber>();
            if (contact.Numbers != null)
            {
                foreach (var number in from number in contact.Numbers where !Contact.IsImHandle(number) select number)
                {
                    list.Add(number);
                }
            }

            // Example: channels IM "a@x", voice "sip:b@x" and voice "sips:c@x" add two handles;
            // the "sips:" one is skipped.
            foreach (var presenceElement in contact.Presence.Channels.GetIm().Where(
                    x =>
                    x.channel == PresenceChannel.TYPE.IM ||
                    (x.channel == PresenceChannel.TYPE.VOICE && !x.contact.StartsWith("sips:"))))
            {
                // Each handle defaults to an IM presence handle with empty favorite, position, key
                // and short-form fields, and the vendor class below may change its subtype or
                // type.
                var number = new ContactNumber
                                 {
                                     data = Utility.GetNormalizedIMAddress(presenceElement.contact),
                                     type = ContactNumberType.TYPE.IMHandle,
                                     handleType = HandleType.TYPE.IM,
                                     handleSubtype = HandleSubtype.TYPE.PRESENCEHANDLE,
                                     favorite = String.Empty,
                                     favPos = String.Empty,
                                     fnKey = String.Empty,
                                     shortForm = String.Empty,
                                     speedDial = false
                                 };
                // The first two vendor classes become SIP handles. XMPP becomes a mobile handle
                // type and subtype. Any other class keeps the presence-handle defaults.
                switch (presenceElement.vClass)
                {
                    case VendorClass.TYPE.LYNC:
                    case VendorClass.TYPE.UCM:
                        number.handleSubtype = HandleSubtype.TYPE.SIPHANDLE;
                        break;

                    case VendorClass.TYPE.XMPP:
                        number.handleType = HandleType.TYPE.MOBILE;
                        number.handleSubtype = HandleSubtype.TYPE.MOBILEHANDLE;
                        break;
                }

                list.Add(number);
            }

            contact.Numbers = list;
        }

        /// <summary>
        /// Contacts without a user id are skipped. The commit flag is passed on to each call; the
        /// callers here pass false and commit once afterwards.
        /// </summary>
        private void UnsubscribePresence(IEnumerable<Contact> list, List<PresenceSubscriptionType> typeList, bool commit = true)
        {
            foreach (var contact in list)
            {
                if (!string.IsNullOrEmpty(contact.UserId))
                {
                    this.presenceManager.Unsubscribe(contact.UserId, typeList, commit);
                }
            }
        }

        /// <summary>
        /// A null array returns with no event. Existing contacts are updated in place, so every
        /// list holding them sees the change, and new ones are built and added. Presence follows
        /// favorite and user id changes, and one commit covers the batch. A group event is raised
        /// if any contact moved group, then ContactsUpdated with the processed contacts in input
        /// order.
        /// </summary>
        private void UpdateContacts(Galdevia.UCA.SparkManager.Contact[] contactData)
        {
            if (contactData == null)
            {
                return;
            }

            var canUpdateFavGroup = false;
            var updatedContacts = new List<Contact>();
            foreach (var cd in contactData)
            {
                var contact = this.GetContact(cd.id);
                if (contact != null) // Exists.
                {
                    var oldIsFav = contact.IsFavorite;
                    var oldGroupId = contact.GroupId;
                    var oldUserId = contact.UserId;
                    // Read from the incoming record before Update so it can be compared with the
                    // group the contact had.
                    var groupId = Contact.GetGroupId(cd);
                    // When the group changed, GroupId and GroupName are also set here after
                    // Update(cd).
                    contact.Update(cd);
                    // The name is looked up again only when the group id changed; an unknown id
                    // yields the fallback label from GetGroupNameById.
                    if (oldGroupId != groupId)
                    {
                        contact.GroupId = groupId;
                        // The group may not exist. 
                        contact.GroupName = this.GetGroupNameById(groupId);
                    }
                    if (this.configuration.EnablePresence)
                    {
                        // A favorite whose user id changed loses the old subscription, and
                        // oldIsFav is set to false so the next block subscribes the new id.
                        // Example: favorite moving from "a" to "b": unsubscribe "a", then
                        // IsFavorite true differs from false, so "b" is subscribed.
                        if (contact.UserId != oldUserId && !string.IsNullOrEmpty(oldUserId))
                        {
                            if (oldIsFav)
                            {
                                this.presenceManager.Unsubscribe(oldUserId, this.favSubscriptionType, false);
                                oldIsFav = false;
                                if (!contact.IsFavorite)
                                {
                                    contact.Presence = PresenceInfo.Empty;
                                }
                            }
                        }

                        // Acts only when the favorite flag flipped and a user id exists. An
                        // unchanged favorite keeps its subscription and current presence, and a
                        // favorite without a user id is never subscribed.
                        if (contact.IsFavorite != oldIsFav && !string.IsNullOrEmpty(contact.UserId))
                        {
                            if (contact.IsFavorite)
                            {
                                contact.Presence = this.presenceManager.Subscribe(contact.UserId, contact.SipUserId, this.favSubscriptionType, false);
                            }
                            else
                            {
                                this.presenceManager.Unsubscribe(contact.UserId, this.favSubscriptionType, false);
                                contact.Presence = PresenceInfo.Empty;
                            }
                        }
                    }
                    // Compared after Update as well, so it catches group changes made by Update
                    // itself as well as those set above.
                    if (contact.GroupId != oldGroupId)
                    {
                        canUpdateFavGroup = true;
                    }
                }
                else // New.
                {
                    contact = new Contact(cd);
                    // The group may not exist. 
                    contact.GroupName = this.GetGroupNameById(contact.GroupId);
                    if (this.configuration.EnablePresence && contact.IsFavorite && !string.IsNullOrEmpty(contact.UserId))
                    {
                        contact.Presence = this.presenceManager.Subscribe(contact.UserId, contact.SipUserId, this.favSubscriptionType, false);
                    }
                    // TryAdd keeps the existing entry if another thread added the same id first;
                    // this method's contact is still reported below.
                    this.contacts.TryAdd(contact.Id, contact);
                }
                updatedContacts.Add(contact);
            }
            // One commit sends every subscribe and unsubscribe queued for the batch.
            this.presenceManager.CommitPendingSubscriptions();

            if (canUpdateFavGroup)
            {
                // A copy of the groups goes out so listeners can regroup contacts after a move
                // without holding the internal list.
                this.OnContactGroupsUpdated(
                    new ContactGroupsUpdatedEventArgs(this.groups.ToList()));
            }
            this.OnContactsUpdated(new ContactsUpdatedEventArgs(updatedContacts));
        }

        /// <summary>
        /// Routes the reply by request id; an unknown id returns with no event and no commit. The
        /// first batch for a request drops the old search-only subscriptions, empties the list and
        /// reports ResponseReceived, while later batches append and report ResultUpdated. Null data
        /// still raises the event, with null contacts.
        /// </summary>
        private void UpdateSearchResult(int requestId, Galdevia.UCA.SparkManager.Contact[] searchResultData)
        {
            SearchResult sr = null;
            var action = SearchAction.ResultUpdated;
            List<Contact> updatedContacts = null;
            lock (this.searchLock)
            {
                if (this.searchResult.SearchRequestId == requestId)
                {
                    sr = this.searchResult;
                }
                else if (this.advancedSearchResult.SearchRequestId == requestId)
                {
                    sr = this.advancedSearchResult;
                }
                else
                {
                    return;
                }

                if (!sr.FirstResultReceived)
                {
                    sr.FirstResultReceived = true;
                    if (this.configuration.EnablePresence && AdminConfig.InstallConfig.EnablePresenceForSearchResult)
                    {
                        this.UnsubscribePresence(sr.Contacts.Where(c => c.Id <= 0), this.searchSubscriptionTypes, false);
                    }
                    sr.Contacts.Clear();
                    action = SearchAction.ResponseReceived;
                }

                if (searchResultData != null)
                {
                    updatedContacts = new List<Contact>();
                    foreach (var cd in searchResultData)
                    {
                        Contact contact = null;
                        // A non-negative id shows only a contact already stored: the stored object
                        // is refreshed and placed in the results, so both views share it. Ids not
                        // in the dictionary are skipped.
                        if (cd.id >= 0)
                        {
                            contact = this.GetContact(cd.id);
                            if (contact == null)
                            {
                                continue;
                            }
                            contact.Update(cd);
                        }
                        else
                        {
                            // For a search-only contact of this kind, an entry already in this
                            // result set with the same string id is reused. Any other negative-id
                            // record becomes a new Contact.
                            if (Contact.IsOneXContact(cd))
                            {
                                contact = sr.Contacts.GetByOneXId(cd.stringId);
                            }
                            if (contact != null)
                            {
                                contact.Update(cd);
                            }
                            else
                            {
                                contact = new Contact(cd);
                                if (this.configuration.EnablePresence && AdminConfig.InstallConfig.EnablePresenceForSearchResult)
                                {
                                    if (!string.IsNullOrEmpty(contact.UserId))
                                    {
                                        if (EndpointManager.UsingSIP && contact.UserId.ToLower().EndsWith(this.configuration.SipUserAccount.ToLower()))
                                        {
                                            contact.Presence = this.presenceManager.Subscribe(String.Empty, this.configuration.SipUserAccount, this.searchSubscriptionTypes, false);
                                        }
                                        else
                                        {
                                            contact.Presence = this.presenceManager.Subscribe(contact.UserId, contact.SipUserId, this.searchSubscriptionTypes, false);
                                        }
                                    }
                                }
                            }
                        }
                        // The group name is refreshed for every listed contact, whether reused,
                        // stored or new.
                        contact.GroupName = this.GetGroupNameById(contact.GroupId);
                        updatedContacts.Add(contact);
                        // Contains keeps a reused entry from being added twice, while
                        // updatedContacts still reports it.
                        if (!sr.Contacts.Contains(contact))
                        {
                            sr.Contacts.Add(contact);
                        }
                    }
                }
                this.presenceManager.CommitPendingSubscriptions();
            }
            // Events are raised after the lock is released; the result set that matched the id
            // decides which event fires.
            var sEvent = new SearchResultEventArgs(action, updatedContacts);
            if (sr == this.searchResult)
            {
                this.OnSearchResultUpdated(sEvent);
            }
            else
            {
                this.OnAdvancedSearchResultUpdated(sEvent);
            }
        }

        /// <summary>
        /// Applies fetched details to a search-only contact of this kind. Every result set holding
        /// that string id is updated in place and gets its group name refreshed; other data is
        /// ignored. No event is raised here, because the caller raises the details event.
        /// </summary>
        private void UpdateSearchResult(Galdevia.UCA.SparkManager.Contact data)
        {
            if (data == null || !Contact.IsOneXContact(data))
            {
                return;
            }

            lock (this.searchLock)
            {
                for (var i = 0; i < 2; i++)
                {
                    var result = i == 0 ? searchResult : advancedSearchResult;
                    var contact = result.Contacts.GetByOneXId(data.stringId);
                    if (contact != null)
                    {
                        contact.Update(data);
                        contact.GroupName = GetGroupNameById(contact.GroupId);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the group list, sorts it and refreshes the group names of stored contacts;
        /// names in search results are not touched. A null list empties the groups, leaves contact
        /// names as they are and still raises the event with an empty list.
        /// </summary>
        private void UpdateGroups(IEnumerable<ContactsGroup> list)
        {
            this.groups.Clear();
            if (list != null)
            {
                foreach (var group in list)
                {
                    this.groups.Add(group);
                }
                this.groups.Sort(new ContactsGroupComparer());
                foreach (var contact in this.Contacts)
                {
                    contact.GroupName = this.GetGroupNameById(contact.GroupId);
                }
            }
            this.OnContactGroupsUpdated(
                new ContactGroupsUpdatedEventArgs(this.groups.ToList()));
        }

        /// <summary>
        /// Writes the edited handle and numbers into the contact. Each field is compared with the
        /// contact's current primary value and passed to Contact.UpdateNumber only when it differs,
        /// using the matching entry from a number list read once at the start.
        /// </summary>
        private void UpdateNumberList(Contact contact, string handle = "", string home = "", string email = "", string work = "", string mobile = "")
        {
            if (contact == null)
            {
                return;
            }

            var list = contact.GetNumberList();
            handle = Contact.FormatData(handle);
            // A bare handle gets the presence domain appended; for example, "ann" becomes "ann@"
            // followed by Utility.GetPresenceDomain().
            if (!string.IsNullOrEmpty(handle) && !handle.Contains('@'))
            {
                handle = handle + "@" + Utility.GetPresenceDomain();
            }

            if (handle != contact.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle))
            {
                // An existing presence handle is updated in place. Without one, an IM-handle entry
                // equal to the contact's Handle is blanked, and a non-empty new handle is added as
                // a presence handle and stored as Handle with HasHandle set.
                var number = list.FirstOrDefault(item => item.handleSubtype == HandleSubtype.TYPE.PRESENCEHANDLE);
                if (number != null)
                {
                    Contact.UpdateNumber(contact, ContactNumberType.TYPE.IMHandle, handle, number, true);
                }
                else
                {
                    var imNumber = list.FirstOrDefault(item => item.type == ContactNumberType.TYPE.IMHandle);
                    if (imNumber != null && Contact.IsImHandle(imNumber) && imNumber.data == contact.Handle)
                    {
                        Contact.UpdateNumber(contact, ContactNumberType.TYPE.IMHandle, string.Empty, imNumber, false);
                    }
                    if (!string.IsNullOrEmpty(handle))
                    {
                        number = new ContactNumber() { type = ContactNumberType.TYPE.IMHandle, handleType = HandleType.TYPE.IM, handleSubtype = HandleSubtype.TYPE.PRESENCEHANDLE, data = handle };
                        Contact.UpdateNumber(contact, ContactNumberType.TYPE.IMHandle, number.data, number, false);
                        contact.Handle = handle;
                        contact.HasHandle = true;
                    }
                }
            }

            if (work != contact.GetPrimaryNumber(ContactNumberType.TYPE.PHONE))
            {
                var number = list.FirstOrDefault(item => item.type == ContactNumberType.TYPE.PHONE);
                Contact.UpdateNumber(contact, ContactNumberType.TYPE.PHONE, work, number, false);
            }

            if (mobile != contact.GetPrimaryNumber(ContactNumberType.TYPE.MOBILE))
            {
                var number = list.FirstOrDefault(item => item.type == ContactNumberType.TYPE.MOBILE);
                Contact.UpdateNumber(contact, ContactNumberType.TYPE.MOBILE, mobile, number, false);
            }

            if (home != contact.GetPrimaryNumber(ContactNumberType.TYPE.HomeHandle))
            {
                var number = list.FirstOrDefault(item => item.type == ContactNumberType.TYPE.HomeHandle);
                Contact.UpdateNumber(contact, ContactNumberType.TYPE.HomeHandle, home, number, false);
            }

            if (email != contact.GetPrimaryNumber(ContactNumberType.TYPE.EMailAddress))
            {
                var number = list.FirstOrDefault(item => item.type == ContactNumberType.TYPE.EMailAddress);
                Contact.UpdateNumber(contact, ContactNumberType.TYPE.EMailAddress, email, number, false);
            }
        }

        /// <summary>
        /// The company, address and other details as the contact holds them, for the engine to
        /// keep with the names and numbers.
        /// </summary>
        private static ContactDetails DetailsOf(Contact contact)
        {
            // Used by AddContact and UpdateContact; FavorContact and ChangeContactGroup build
            // their records without details.
            return new ContactDetails
            {
                company = contact.Company,
                street = contact.Address,
                city = contact.City,
                state = contact.State,
                zipCode = contact.ZipCode,
                country = contact.Country,
                middleInitials = contact.MiddleInitials,
                nickName = contact.Nickname,
                department = contact.Department
            };
        }

        /// <summary>
        /// Contacts of the directory kind get a dedicated favor request keyed by string id. Other
        /// contacts are sent as a full record with the new buddy flag. A negative id is first
        /// swapped for a matching stored contact when GetContact finds one, so favoriting a search
        /// result changes the stored copy instead of adding a duplicate.
        /// </summary>
        private void FavorContact(Contact contact, bool favor)
        {
            if (contact == null)
            {
                return;
            }

            if (Contact.IsOneXContact(contact))
            {
                var request = new FavorContactRequest();
                request.favor = favor;
                request.stringId = contact.OneXId;
                this.engine.SendMessage(request);
            }
            else
            {
                if (contact.Id < 0)
                {
                    var result = this.GetContact(contact);
                    if (result != null)
                    {
                        contact = result;
                    }
                }
                var data = new Galdevia.UCA.SparkManager.Contact
                {
                    id = contact.Id,
                    firstName = Contact.FormatData(contact.FirstName),
                    lastName = Contact.FormatData(contact.LastName),
                    numberList = contact.GetNumberList(),
                    isBuddy = favor,
                    URI = Contact.FormatData(contact.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle)),
                    dataSource = contact.DataSource,
                    group = contact.GroupId
                };
                // An id of -1 is sent as an add request and any other id as a change request.
                if (data.id != -1)
                {
                    this.engine.RequestChangeContact(data);
                }
                else
                {
                    this.engine.RequestAddContact(data);
                }
            }
        }
        
        /// <summary>
        /// Sends a VIP tag request that identifies the contact by string id when that is not empty,
        /// otherwise by its positive numeric id.
        /// </summary>
        private void VipContact(Contact contact, bool vip)
        {
            if (contact == null)
            {
                return;
            }

            var request = new TagVipContactRequest();
            request.vip = vip;

            if (contact.OneXId != "")
            {
                request.stringId = contact.OneXId;
            }
            else if (contact.Id > 0)
            {
                request.id = contact.Id;
            }

            this.engine.SendMessage(request);
        }

        /// <summary>
        /// Sends the contact's current record with only the group replaced; the local group id and
        /// name change only when the engine reports the updated contact.
        /// </summary>
        private void ChangeContactGroup(Contact contact, string groupId)
        {
            if (contact == null)
            {
                return;
            }

            var data = new Galdevia.UCA.SparkManager.Contact
            {
                id = contact.Id,
                stringId = contact.OneXId,
                firstName = contact.FirstName,
                lastName = contact.LastName,
                numberList = contact.GetNumberList(),
                isBuddy = contact.IsFavorite,
                URI = Contact.FormatData(contact.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle)),
                dataSource = contact.DataSource,
                group = groupId
            };
            this.engine.RequestChangeContact(data);
        }

        /// <summary>
        /// A stored contact matches when its first and last names are equal ignoring case and every
        /// number of the given contact has one with the same handle type and the same data,
        /// ignoring case. Extra numbers on the stored side are allowed. Example: given {IM "a@x"}
        /// matches stored {IM "A@X", phone "123"}. Returns the first match, or null when the given
        /// contact has no number list.
        /// </summary>
        private Contact findEqualLocalContact(Contact contact)
        {
            if (contact.Numbers != null)
            {
                foreach (var localContact in this.Contacts)
                {
                    if (localContact.Numbers != null && localContact.FirstName.ToLower() == contact.FirstName.ToLower() && localContact.LastName.ToLower() == contact.LastName.ToLower())
                    {
                        var numCounter = 0;
                        foreach (var number in contact.Numbers)
                        {
                            foreach (var number2 in localContact.Numbers)
                            {
                                if (number.handleType == number2.handleType && number.data.ToLower() == number2.data.ToLower())
                                {
                                    numCounter++;
                                    break;
                                }
                            }
                        }
                        if (numCounter == contact.Numbers.Count)
                        {
                            return localContact;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the stored copy in order: by string id for contacts of the directory kind, by SIP
        /// user id under SIP when one is set, otherwise by the name and number match.
        /// </summary>
        public Contact GetContact(Contact contact)
        {
            if (Contact.IsOneXContact(contact))
            {
                return this.Contacts.GetByOneXId(contact.OneXId);
            }
            if (EndpointManager.UsingSIP && !string.IsNullOrEmpty(contact.SipUserId))
            {
                return this.Contacts.GetBySipUserId(contact.SipUserId);
            }
            return findEqualLocalContact(contact);
        }

        /// <summary>
        /// Returns null when the id is not stored.
        /// </summary>
        private Contact GetContact(int id)
        {
            Contact contact = null;
            this.contacts.TryGetValue(id, out contact);
            return contact;
        }

        /// <summary>
        /// Ordinal, case-sensitive match on the group id. An unknown or null id gets the localized
        /// "other contacts" label, which is how a contact whose group does not exist is shown.
        /// </summary>
        private string GetGroupNameById(string groupId)
        {
            var group = this.groups.Where(g => string.Equals(g.id, groupId, StringComparison.Ordinal)).FirstOrDefault();
            return group != null ? group.name : Utility.GetResourceString("String_LabelOtherContacts");
        }

        /// <summary>
        /// The delegate is copied to a local before the null check so a handler removed on another
        /// thread between the check and the call cannot cause a null call; the other raisers below
        /// follow the same pattern.
        /// </summary>
        private void OnContactsUpdated(ContactsUpdatedEventArgs eventArgs)
        {
            var handle = this.ContactsUpdated;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }

        private void OnContactDetailsFetched(ContactDetailsFetchedEventArgs eventArgs)
        {
            var handle = this.ContactDetailsFetched;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }

        private void OnContactsDeleted(ContactsDeletedEventArgs eventArgs)
        {
            var handle = this.ContactsDeleted;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }

        private void OnContactGroupsUpdated(ContactGroupsUpdatedEventArgs eventArgs)
        {
            var handle = this.ContactGroupsUpdated;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }

        /// <summary>
        /// Search and ClearAll call this while holding searchLock, while UpdateSearchResult calls
        /// it after releasing the lock.
        /// </summary>
        private void OnSearchResultUpdated(SearchResultEventArgs eventArgs)
        {
            var handle = this.SearchResultUpdated;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }

        private void OnAdvancedSearchResultUpdated(SearchResultEventArgs eventArgs)
        {
            var handle = this.AdvancedSearchResultUpdated;
            if (handle != null)
            {
                handle(this, eventArgs);
            }
        }
    }
}
