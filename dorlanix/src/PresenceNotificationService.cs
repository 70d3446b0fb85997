/*
 * Forwards contact presence from the client's presence manager to subscribers, referred to in the
 * code as CCE, through a NotificationService that Start creates with this object, the
 * DirectoryData settings and the entropy bytes. The public Subscribe and Unsubscribe list methods
 * accept subscriber addresses. Each accepted address is stored in the subscriptions map, keyed by
 * the address as given and valued with the normalized, domain-substituted URI used to query the
 * presence manager. Presence events from that manager are matched back through the map's values,
 * and UpdatePresence converts each PresenceInfo into a UserPresence and raises
 * UserPresenceUpdated. Under batch-polling or subscribe-publish modes, addresses with no known
 * contact wait in tmpSubscriptions until a capabilities message announcing ad hoc subscription
 * replays them. The subscriptions map is created only in Start, and syncLock serializes Start,
 * Stop, the list entry points and UpdatePresence.
 */
namespace dorlanix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Galdevia.UCA.PresenceNotificationService.Contract.DataContract;
    using Galdevia.UCA.PresenceNotificationService.Contract.Directory;
    using Galdevia.UCA.PresenceNotificationService.Contract.Events;
    using Galdevia.UCA.PresenceNotificationService.Contract.Interfaces;
    using Galdevia.UCA.PresenceNotificationService.Server;
    using Galdevia.UCA.SparkManager;
    using dorlanix.Info.Contacts;
    using dorlanix.Info.Presence;
    using dorlanix.Log;
    using Contact = dorlanix.Info.Contacts.Contact;

    /// <summary>
    /// Provides presence status information of contact during a communication session
    /// </summary>
    public class PresenceNotificationService : IPresenceController, IPresenceSubscription
    {
        /// <summary>
        /// The notification engine
        /// </summary>
        private IEngine engine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// The service instance
        /// </summary>
        private INotificationService notificationService;

        /// <summary>
        /// The set of CCE subscription type support.
        /// </summary>
        private readonly List<PresenceSubscriptionType> cceSubscriptionType = new List<PresenceSubscriptionType>() { PresenceSubscriptionType.AdhocPolling };

        /// <summary>
        /// The subscriptions collection, keyed by contact address used to subscribe
        /// </summary>
        private Dictionary<string, string> subscriptions;

        /// <summary>
        /// The tmpSubscriptions collection, keyed by contact address used to subscribe
        /// </summary>
        private List<string> tmpSubscriptions;

        /// <summary>
        /// The contacts manager.
        /// </summary>
        private readonly IContactsManager contactsManager;

        /// <summary>
        /// The presence manager.
        /// </summary>
        private readonly IPresenceManager presenceManager;

        /// <summary>
        /// The entropy byte array
        /// </summary>
        private readonly byte[] entropy = Encoding.UTF8.GetBytes("ENTROPY_PLACEHOLDER");

        /// <summary>
        /// Flag to determine whether to use imHandle domain substitution.
        /// </summary>
        private bool imHandleDomainSubstitution = true;

        /// <summary>
        /// Search directory to determine the type of impresence to be used (Directory or custom base)
        /// </summary>
        private SearchDirectory directory;

        /// <summary>
        /// Provides AD directory information
        /// </summary>
        private DirectoryData dirData;

        /// <summary>
        /// The synchronize lock
        /// </summary>
        private object syncLock = new object();

        /// <summary>
        /// Indicates whether Outlook Presence for Non-favorites Contacts is supported
        /// </summary>
        private bool enableOutlookPresenceForNonFav;

        /// <summary>
        /// Indicates whether the presence notification service is running
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Contact presence update event
        /// </summary>
        public event EventHandler<UserPresenceEventArgs> UserPresenceUpdated;

        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceNotificationService" /> class.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="contactsManager">The contacts manager.</param>
        /// <param name="presenceManager">The presence manager.</param>
        /// <param name="enableOutlookPresenceForNonFav">Indicates whether the presence for non-favourites contacts to be enabled in Outlook directly</param>
        public PresenceNotificationService(SearchDirectory directory, IContactsManager contactsManager, IPresenceManager presenceManager, bool enableOutlookPresenceForNonFav)
        {
            // The engine field initializer has already run before this body, so the
            // MessageReceived hookup below uses an engine taken from the service locator at
            // construction time.
            this.directory = directory;
            this.enableOutlookPresenceForNonFav = enableOutlookPresenceForNonFav;
            this.dirData = new DirectoryData();
            this.tmpSubscriptions = new List<String>();
            // Fills dirData from the directory before the null checks below. It also runs before
            // Start, so the first NotificationService gets populated directory settings.
            this.UpdateADForCCE(directory);
            if (contactsManager == null)
            {
                throw new ArgumentNullException("contactsManager");
            }

            this.contactsManager = contactsManager;
            if (presenceManager == null)
            {
                throw new ArgumentNullException("presenceManager");
            }

            this.presenceManager = presenceManager;
            // Both handlers are attached here in the constructor and are never detached in this
            // class. They return early while isRunning is false, so events arriving before Start
            // or after Stop are ignored.
            presenceManager.PresenceUpdated += this.UpdateCCEPresence;
            presenceManager.SelfPresenceUpdated += this.UpdateOwnCCEPresence;
            // Capability messages from the engine release or discard the addresses parked in
            // tmpSubscriptions.
            engine.MessageReceived += OnMessageReceived;
        }

        /// <summary>
        /// Start the presence notification service.
        /// </summary>
        public void Start()
        {
            // Start, Stop, the list Subscribe/Unsubscribe methods and UpdatePresence all take
            // syncLock. Because C# locks are re-entrant on the same thread, Stop can call
            // UpdatePresence while it already holds the lock.
            lock (this.syncLock)
            {
                try
                {
                    // A second Start while running is a no-op. It does not refresh directory data
                    // or reset subscriptions.
                    if (this.isRunning)
                    {
                        return;
                    }

                    if (directory != null)
                    {
                        // Re-reads the directory into the shared dirData so the
                        // NotificationService built below sees the current settings.
                        this.UpdateADForCCE(directory);
                    }

                    // Every start begins with an empty map, so subscriptions made before a Stop
                    // are not restored by Restart; subscribers must subscribe again.
                    this.subscriptions = new Dictionary<string, string>();

                    // isRunning is set only when a new NotificationService is created. Any
                    // exception from construction or Start is logged and swallowed by the catch
                    // below, leaving isRunning false, so later Subscribe calls are rejected.
                    if (this.notificationService == null)
                    {
                        this.notificationService = new NotificationService(this, dirData, entropy);
                        this.notificationService.Start();
                        this.isRunning = true;
                        DorlaNixLogger.LoggerInstance.LogError("Starting PresenceNotificationService");
                    }
                }
                catch (Exception ex)
                {
                    DorlaNixLogger.LoggerInstance.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Restarts the presence notification service.
        /// </summary>
        public void Restart()
        {
            // Stop sends reset presence to every current subscriber and drops the service. Start
            // then builds a fresh service and an empty subscription map, picking up any directory
            // change made through UpdateADForCCE.
            this.Stop();
            this.Start();
        }

        /// <summary>
        /// Stop the presence notification service.
        /// </summary>
        public void Stop()
        {
            List<string> list;
            lock (this.syncLock)
            {
                if (!this.isRunning)
                {
                    return;
                }

                // Takes a snapshot of the subscribed addresses before notifying them.
                list = new List<string>(this.subscriptions.Keys);

                // Send notification to reset presence for CCE subscribers
                foreach (string address in list)
                {
                    // A null presence makes UpdatePresence build NOT_CONNECTED voice, IM and
                    // calendar channels, so each subscriber sees the contact as offline before the
                    // service goes away.
                    UpdatePresence(address, null);
                }

                // The subscriptions map itself is left in place here and is only replaced by the
                // next Start.
                if (this.notificationService != null)
                {
                    this.notificationService.Stop();
                    this.notificationService = null;
                    this.isRunning = false;
                    DorlaNixLogger.LoggerInstance.LogError("Stopping PresenceNotificationService");
                }
            }
        }

        /// <summary>
        /// Update presence notification service.
        /// </summary>
        /// <param name="directory">The directory search information.</param>
        public void UpdateADForCCE(SearchDirectory directory)
        {
            this.directory = directory;
            // Numeric settings are stored as strings because the DirectoryData fields used here
            // take string values.
            dirData.DirServerAddress = directory.address;
            dirData.DirServerPort = Convert.ToString(directory.port);
            dirData.DirSearchTimeout = Convert.ToString(directory.searchTimeout);
            dirData.DirUsername = directory.userName;
            dirData.DirSearchRoot = directory.searchRoot;
            dirData.DirSearchMaxEntriesReturned = Convert.ToString(directory.maxEntriesReturned);
            dirData.DirBindOption = directory.bindOption.ToString();
            dirData.DirPassword = directory.userPassword;
            imHandleDomainSubstitution = directory.imHandleDomainSubstitution;
            // Selects which directory attribute holds the IM handle. For example, MOBILE yields
            // "mobile" and PHONE yields "telephonenumber".
            switch (directory.imHandle)
            {
                case ContactNumberType.TYPE.HomeHandle:
                    dirData.DirCustomFieldName = "homephone";
                    break;
                case ContactNumberType.TYPE.MOBILE:
                    dirData.DirCustomFieldName = "mobile";
                    break;
                case ContactNumberType.TYPE.PAGER:
                    dirData.DirCustomFieldName = "pager";
                    break;
                case ContactNumberType.TYPE.PHONE:
                    dirData.DirCustomFieldName = "telephonenumber";
                    break;
                // Only UNKNOWN uses the administrator-supplied attribute name, which is why
                // IsDirectoryChanged compares imHandleAttributeName only in that case.
                case ContactNumberType.TYPE.UNKNOWN:
                    dirData.DirCustomFieldName = directory.imHandleAttributeName;
                    break;
                // Any other handle type falls back to the "mail" attribute.
                default:
                    dirData.DirCustomFieldName = "mail";
                    break;
            }

            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: imHandleAttributeName equals {0}", dirData.DirCustomFieldName);
        }

        /// <summary>
        /// Determines whether directory is changed
        /// </summary>
        /// <param name="newDirectory">directory to be compared with new directory</param>
        /// <returns>true if directory is changed,false otherwise</returns>
        public bool IsDirectoryChanged(SearchDirectory newDirectory)
        {
            // Returns true when any compared connection or handle setting differs. The
            // attribute-name clause is satisfied whenever the current handle is not UNKNOWN, so
            // with imHandle PHONE on both sides a changed imHandleAttributeName alone still
            // returns false. searchTimeout and imHandleDomainSubstitution are not compared, so a
            // change to only those also returns false.
            return !(directory.address == newDirectory.address 
                && directory.port == newDirectory.port
                && directory.userName == newDirectory.userName
                && directory.searchRoot == newDirectory.searchRoot
                && directory.maxEntriesReturned == newDirectory.maxEntriesReturned
                && directory.bindOption == newDirectory.bindOption
                && directory.userPassword == newDirectory.userPassword
                && directory.imHandle == newDirectory.imHandle
                && (directory.imHandleAttributeName == newDirectory.imHandleAttributeName || (directory.imHandle != ContactNumberType.TYPE.UNKNOWN)));
        }

        /// <summary>
        /// Subscribes for the specified im addresses.
        /// </summary>
        /// <param name="imAddresses">The im addresses.</param>
        public void Subscribe(List<string> imAddresses)
        {
            string message;
            lock (this.syncLock)
            {
                // Requests are refused while the service is stopped or the client is not logged
                // in. Refused addresses are logged and dropped, not queued, so the caller must
                // send them again later.
                if (!this.isRunning || !WindowLaunchPad.IsLoggedIn)
                {
                    message = "Cannot subscribe presence notification. ";

                    if (!this.isRunning)
                    {
                        message += "PresenceNotificationService is not running";
                    }
                    else
                    {
                        message += "1XC is not signed in.";
                    }

                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Subscribe: {0}.\n", message);
                    return;
                }

                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: processing subscribe from Collaboration Services.\n");
                // The whole batch runs under syncLock, so presence updates raised by
                // UpdatePresence for these addresses cannot interleave with another Start or Stop.
                foreach (string imAddress in imAddresses)
                {
                    this.Subscribe(imAddress);
                }
            }
        }

        /// <summary>
        /// Unsubscribes for the specified im addresses.
        /// </summary>
        /// <param name="imAddresses">The im addresses.</param>
        public void Unsubscribe(List<string> imAddresses)
        {
            string message;
            lock (this.syncLock)
            {
                // Uses the same gate as Subscribe, so while the service is stopped, an unsubscribe
                // request leaves the map and any ad hoc presence-manager subscription unchanged.
                if (!this.isRunning || !WindowLaunchPad.IsLoggedIn)
                {
                    message = "Cannot unsubscribe presence notification. ";

                    if (!this.isRunning)
                    {
                        message += "PresenceNotificationService is not running";
                    }
                    else
                    {
                        message += "1XC is not signed in.";
                    }

                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Unsubscribe: {0}.\n", message);
                    return;
                }

                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: processing unsubscribe from Collaboration Services.\n");
                foreach (var imAddress in imAddresses)
                {
                    this.Unsubscribe(imAddress);
                }
            }
        }

        /// <summary>
        /// Updates the presence.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PresenceUpdatedEventArgs" /> instance containing the event data.</param>
        public void UpdateCCEPresence(object sender, PresenceUpdatedEventArgs e)
        {
            // Runs on the presence manager's event without taking syncLock. Only UpdatePresence,
            // called at the end, locks.
            if (!this.isRunning)
            {
                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: PresenceNotificationService is not running or 1XC is not signed in.\n");
                return;
            }

            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Manage presence event from PresenceManager for {0}.", e.UserId);
            string presenceAddress = e.UserId;
            PresenceInfo presence = e.Presence;

            if (string.IsNullOrWhiteSpace(presenceAddress))
            {
                return;
            }

            // Normalizes the address the same way Subscribe does, so it can match the URI values
            // stored in the subscriptions map.
            presenceAddress = Utility.GetNormalizedIMAddress(presenceAddress);

            // Several contacts may share one user id. The loop below then repeats the
            // notifications once per contact.
            IList<Contact> contacts = this.contactsManager.Contacts.GetByUserId(presenceAddress).ToList();

            // A placeholder non-favorite contact guarantees one pass through the loop when the
            // user is not in the contact list. Outside ad hoc mode it causes the presence to be
            // reset.
            if (!contacts.Any())
            {
                Contact fakeContact = new Contact { IsFavorite = false };
                contacts.Add(fakeContact);
            }

            foreach (var contact in contacts)
            {
                // Finds every subscriber key whose stored URI equals this address. Several
                // subscriber addresses can map to the same URI.
                if (this.subscriptions.ContainsValue(presenceAddress))
                {
                    List<string> keys = this.subscriptions.Where(s => s.Value.Equals(presenceAddress)).Select(s => s.Key).ToList();
                    foreach (var imAddress in keys)
                    {
                        PresenceInfo presenceInfo = PresenceInfo.Empty;
                        // When a key turns out to be the signed-in user, the return leaves the
                        // whole method. Keys and contacts after it get no update from this event,
                        // since own presence comes through UpdateOwnCCEPresence.
                        if (this.IsOwnContact(imAddress, out presenceInfo))
                        {
                            return;
                        }

                        // Outside ad hoc mode, subscribers of non-favorite contacts are sent
                        // NOT_CONNECTED channels instead of the real presence. The reset presence
                        // is built for the subscriber key, not the presence URI.
                        if (this.presenceManager.PresenceSubsriptionType != SubscriptionType.TYPE.ADHOC && !contact.IsFavorite)
                        {
                            presence = this.ResetPresenceInfo(imAddress);
                        }

                        // presence may already hold a reset value from an earlier key in this
                        // loop. Once reset, it stays reset for the remaining keys and contacts of
                        // this event.
                        this.UpdatePresence(imAddress, presence);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the presence of UCA client on PresenceNotificationService.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelfPresenceUpdatedEventArgs" /> instance containing the event data.</param>
        public void UpdateOwnCCEPresence(object sender, SelfPresenceUpdatedEventArgs e)
        {
            if (!this.isRunning)
            {
                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: PresenceNotificationService is not running or 1XC is not signed in.\n");
                return;
            }

            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Manage self presence event from PresenceManager for {0}.", e.Presence.Uri);
            string ownUri = e.Presence.Uri;
            PresenceInfo presence = e.Presence;

            if (string.IsNullOrWhiteSpace(ownUri))
            {
                return;
            }

            // The own URI is normalized but not domain-substituted here. It matches only when the
            // stored value was written in the same form, for example the substituted URI that
            // IsOwnContact stores.
            ownUri = Utility.GetNormalizedIMAddress(ownUri);
            // Own presence is pushed to every subscriber mapped to this URI, with no favorite or
            // subscription-mode filtering.
            if (this.subscriptions.ContainsValue(ownUri))
            {
                List<string> keys = this.subscriptions.Where(s => s.Value.Equals(ownUri)).Select(s => s.Key).ToList();
                foreach (var imAddress in keys)
                {
                    this.UpdatePresence(imAddress, presence);
                }
            }
        }

        /// <summary>
        /// Applies the domain substitution rule.
        /// </summary>
        /// <param name="m_bImHandleDomainSubstitution">if set to <c>true</c> [im handle domain substitution].</param>
        /// <param name="uri">The uri.</param>
        public void ApplyDomainSubstitutionRule(bool m_bImHandleDomainSubstitution, ref string uri)
        {
            // Does nothing when the flag is false or no presence domain is configured, leaving uri
            // exactly as passed in.
            if (m_bImHandleDomainSubstitution && !string.IsNullOrEmpty(Utility.GetPresenceDomain()))
            {
                // Only an address that contains '@' is cut down with GetLeftSubstring. A bare user
                // name is kept whole.
                if (uri.Contains("@"))
                {
                    uri = Utility.GetLeftSubstring(uri, "@");
                }

                // In both cases the result ends with '@' plus the configured presence domain. A
                // bare "user1" therefore becomes "user1@" followed by that domain.
                uri = uri + "@" + Utility.GetPresenceDomain();
            }
        }

        /// <summary>
        /// Resets the presence information.
        /// </summary>
        /// <param name="uri">The uri.</param>
        private PresenceInfo ResetPresenceInfo(string uri)
        {
            // Gives a presence for the uri whose channels are all NOT_CONNECTED. Other
            // PresenceInfo fields are left at whatever the PresenceInfo(uri) constructor sets.
            return new PresenceInfo(uri) { Channels = this.ResetPresenceChannel(uri) };
        }

        /// <summary>
        /// Resets the presence channel.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <returns></returns>
        private IEnumerable<PresenceElement> ResetPresenceChannel(string uri)
        {
            // Three channels, voice, IM and calendar, all NOT_CONNECTED for the same contact uri.
            // This is the shape subscribers receive for an unknown or hidden presence.
            IEnumerable<PresenceElement> presenceElements = new PresenceElement[]
            {
                new PresenceElement
                {
                    channel = PresenceChannel.TYPE.CHANNEL_VOICE,
                    state = PresenceState.TYPE.NOT_CONNECTED,
                    contact = uri
                },
                new PresenceElement
                {
                    channel = PresenceChannel.TYPE.CHANNEL_IM,
                    state = PresenceState.TYPE.NOT_CONNECTED,
                    contact = uri
                },
                new PresenceElement
                {
                    channel = PresenceChannel.TYPE.CHANNEL_CALENDAR,
                    state = PresenceState.TYPE.NOT_CONNECTED,
                    contact = uri
                }
            };

            return presenceElements;
        }

        /// <summary>
        /// Determines whether presence is for own contact
        /// </summary>
        /// <param name="imAddress">im address"/></param>
        /// <param name="ownPresence">presence out parameter</param>
        /// <returns>true if it is for own contact</returns>
        private bool IsOwnContact(string imAddress, out PresenceInfo ownPresence)
        {
            bool isOwnContact = false;
            ownPresence = null;
            // Falls back to an empty user name when the launch pad or its IM manager is not
            // available.
            string instantMsgUserName = WindowLaunchPad.GetInstance() != null && WindowLaunchPad.InstantMessageManager != null ? WindowLaunchPad.InstantMessageManager.CurrentUser : string.Empty;
            string uri = Utility.GetNormalizedIMAddress(imAddress.Trim());
            // Both sides are forced through domain substitution whatever
            // imHandleDomainSubstitution is set to. The comparison below therefore ignores the
            // original domains whenever a presence domain is configured.
            this.ApplyDomainSubstitutionRule(true, ref uri);
            this.ApplyDomainSubstitutionRule(true, ref instantMsgUserName);

            // With no presence domain configured, both strings pass through unchanged, and only an
            // exact match counts.
            if (uri == instantMsgUserName)
            {
                DorlaNixLogger.LoggerInstance.LogError("This is current contact: {0}, instantMsgUserName: {1}.", uri, instantMsgUserName);
                // Records the signed-in user's own subscription under a domain-substituted URI.
                // That is the form UpdateOwnCCEPresence later looks up, after its own
                // normalization.
                if (!this.subscriptions.ContainsKey(imAddress))
                {
                    if (uri.Contains("@"))
                    {
                        uri = Utility.GetLeftSubstring(uri, "@");
                    }

                    uri = uri + "@" + Utility.GetPresenceDomain();
                    this.subscriptions.Add(imAddress, uri);
                }
                else
                {
                    // For an existing key, the URI already stored is used instead of the freshly
                    // computed one.
                    this.subscriptions.TryGetValue(imAddress, out uri);
                }

                // ownPresence comes from the presence manager's indexer for that URI. The out
                // value is only meaningful when this method returns true.
                ownPresence = this.presenceManager[uri];
                isOwnContact = true;
            }

            return isOwnContact;
        }

        /// <summary>
        /// Subscribes for the specified im address.
        /// </summary>
        /// <param name="imAddress">The im address.</param>
        private void Subscribe(string imAddress)
        {
            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Processing CCE subscription for {0}.", imAddress);
            // The entry is logged before the empty check, so empty addresses still appear in the
            // log but are otherwise ignored.
            if (string.IsNullOrEmpty(imAddress))
            {
                return;
            }

            PresenceInfo presence = PresenceInfo.Empty;
            // The signed-in user's own address skips contact lookup and subscription-mode rules.
            // IsOwnContact has already recorded it in the subscriptions map.
            if (this.IsOwnContact(imAddress, out presence))
            {
                this.UpdatePresence(imAddress, presence);
                return;
            }

            // Unlike IsOwnContact, this path applies substitution only when the directory setting
            // enables it.
            var uri = Utility.GetNormalizedIMAddress(imAddress.Trim());
            this.ApplyDomainSubstitutionRule(this.imHandleDomainSubstitution, ref uri);

            // Looks up a contact by SIP number. A null result means the address is not in the
            // client's contact list.
            var contact = this.contactsManager.Contacts.GetByNumber(uri, ContactNumberType.TYPE.SIP);

            // A repeated subscribe re-sends the current presence instead of adding a second entry,
            // since the map allows one URI per address.
            if (this.subscriptions.ContainsKey(imAddress))
            {
                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Presence subscription for {0} already exist.", imAddress);

                // Outside ad hoc mode, presence is re-sent only for favorites, which mirrors the
                // reset rule in UpdateCCEPresence.
                if (this.presenceManager.PresenceSubsriptionType == SubscriptionType.TYPE.ADHOC || (contact != null && contact.IsFavorite))
                {
                    this.UpdatePresence(imAddress, this.presenceManager[uri]);
                }

                return;
            }

            // Add presence notification subscription new or restore if deleted
            if (this.presenceManager.PresenceSubsriptionType == SubscriptionType.TYPE.ADHOC)
            {
                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Presence subscription for {0} does not exist. Adhoc supported", imAddress);
                
                // Reads the presence already known for the URI before any new subscription is
                // made. Without the ad hoc subscription below, this is the only value used.
                PresenceInfo contactPresence = this.presenceManager[uri];
                subscriptions.Add(imAddress, uri);
                
                // When non-favorite presence is disabled, the address is still recorded in the
                // map. It then receives updates only when the presence manager raises events for
                // that URI on its own.
                if (enableOutlookPresenceForNonFav)
                {
                    // Asks the presence manager for an ad hoc polling subscription and replaces
                    // the cached value with what that call returns.
                    contactPresence = presenceManager.Subscribe(uri, string.Empty, cceSubscriptionType, true);
                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: <{0}> contact  has been subscribed to Adhoc", imAddress);
                }
                else
                {
                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: CCE Adhoc subscriptions are restricted by administrator");
                }

                // If Presence information could not be retrieved for the subscribed contact at that point of time,
                // then presence notification will be send once the presence information is available.
                if (contactPresence != PresenceInfo.Empty && contactPresence != null)
                {
                    // Nothing is sent while the presence is empty or null. The first
                    // PresenceUpdated event for the URI will notify the subscriber through
                    // UpdateCCEPresence.
                    this.UpdatePresence(imAddress, contactPresence);
                }
                
                return;
            }
            else
            {
                // Outside ad hoc mode, a known contact is subscribed at once and gets the
                // contact's current presence, favorite or not.
                if (contact != null)
                {
                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Presence subscription for {0} already exist. The contact has been found on UI.", imAddress);
                    subscriptions.Add(imAddress, uri);
                    this.UpdatePresence(imAddress, contact.Presence);
                    return;
                }
                else if (this.presenceManager.PresenceSubsriptionType == SubscriptionType.TYPE.BATCH_POLLING || this.presenceManager.PresenceSubsriptionType == SubscriptionType.TYPE.SUBSCRIBE_PUBLISH)
                {
                    // Unknown addresses under batch-polling or subscribe-publish are parked
                    // without a subscriptions entry. OnMessageReceived replays them through this
                    // method when ad hoc capability is announced. In any other mode the address is
                    // dropped.
                    DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Processing CCE temporary subscription for {0} contact.", imAddress);
                    this.tmpSubscriptions.Add(imAddress);
                }
            }
        }

        /// <summary>
        /// Unsubscribes the specified im address.
        /// </summary>
        /// <param name="imAddress">The im address.</param>
        private void Unsubscribe(string imAddress)
        {
            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Processing CCE unsubscription for {0}.", imAddress);
            if (string.IsNullOrEmpty(imAddress))
            {
                return;
            }

            // Remove CCE subscribers from Adhoc in case CM starts-up after all PN clients get off-line.
            // Keep PresenceNotificationService to resubscribe for presences
            if (this.subscriptions.ContainsKey(imAddress))
            {
                string sAddress = null;
                // Only in ad hoc mode is the presence-manager subscription released, using the
                // stored URI rather than the subscriber's address. In other modes only the local
                // mapping is removed.
                if (this.presenceManager.PresenceSubsriptionType == SubscriptionType.TYPE.ADHOC && this.subscriptions.TryGetValue(imAddress, out sAddress))
                {
                    var subscriptionType = new List<PresenceSubscriptionType>() { PresenceSubscriptionType.AdhocPolling };
                    // Releases with the same AdhocPolling type that Subscribe uses.
                    this.presenceManager.Unsubscribe(sAddress, subscriptionType, true);
                }

                // Removal happens whatever the mode is, so later presence events for this URI are
                // no longer routed to this address. Any matching tmpSubscriptions entry is not
                // touched.
                this.subscriptions.Remove(imAddress);
            }
            else
            {
                DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: {0} has already unsubscribed.", imAddress);
            }
        }

        /// <summary>
        /// Updates the presence
        /// </summary>
        /// <param name="imAddress">The im address.</param>
        /// <param name="presence">The presence information.</param>
        private void UpdatePresence(string imAddress, PresenceInfo presence)
        {
            DorlaNixLogger.LoggerInstance.LogError("PresenceNotificationService: Update CCE presence for {0}.", imAddress);
            lock (this.syncLock)
            {
                // A blank address is skipped silently, after being logged above.
                if (!string.IsNullOrWhiteSpace(imAddress))
                {
                    // Null presence means the contact should look offline: voice, IM and calendar
                    // channels all NOT_CONNECTED for this address.
                    if (presence == null)
                    {
                        presence = this.ResetPresenceInfo(imAddress);
                    }

                    IEnumerable<PresenceElement> channels = presence.Channels;
                    // Fills in missing channels with NOT_CONNECTED entries for the presence's own
                    // URI, keeping the availability and note fields.
                    if (channels == null)
                    {
                        channels = this.ResetPresenceChannel(presence.Uri);
                    }

                    // Copying the delegate to a local means a handler removed between the null
                    // check and the call cannot cause a null invocation.
                    var userPresenceEvent = this.UserPresenceUpdated;

                    if (userPresenceEvent != null)
                    {
                        var userPresence = new Galdevia.UCA.PresenceNotificationService.Contract.DataContract.UserPresence();
                        userPresence.OutOfficeNote = presence.Note;
                        userPresence.User = imAddress;
                        var activity = string.Empty;
                        // Any non-empty system message forces the activity to Busy, whatever the
                        // availability value is.
                        if (!string.IsNullOrEmpty(presence.SystemMessage))
                        {
                            activity = AvailabilityState.Busy.ToString();
                        }
                        else
                        {
                            // Maps client availability to subscriber activity: Available becomes
                            // Free, OutOfOffice becomes Away, and every other value is passed
                            // through by its enum name.
                            switch (presence.Availability)
                            {
                                case AvailabilityState.Unknown:
                                    activity = AvailabilityState.Unknown.ToString();
                                    break;
                                case AvailabilityState.Available:
                                    activity = AvailabilityState.Free.ToString();
                                    break;
                                case AvailabilityState.OutOfOffice:
                                    activity = AvailabilityState.Away.ToString();
                                    break;
                                default:
                                    activity = presence.Availability.ToString();
                                    break;
                            }
                        }

                        userPresence.Activity = activity;
                        userPresence.ActivityId = activity;
                        // Activity and ActivityId carry the same string. State and channels are
                        // converted by the translator classes.
                        userPresence.State = PresenceStateTranslator.Translate(presence.State);
                        userPresence.ChannelPresences = ChannelPresenceTranslator.Translate(channels);
                        DorlaNixLogger.LoggerInstance.LogError(this.LogUserPresenceObject(userPresence));
                        userPresenceEvent(this, new UserPresenceEventArgs(userPresence));
                    }
                }
            }
        }

        /// <summary>
        /// Logs the User Presence object
        /// </summary>
        /// <param name="userPresence">The user presence.</param>
        /// <returns>String value</returns>
        public string LogUserPresenceObject(Galdevia.UCA.PresenceNotificationService.Contract.DataContract.UserPresence userPresence)
        {
            // The builder starts with a newline so the dump begins on its own log line. Null
            // strings are written as "null".
            var stringBuilder = new StringBuilder(Environment.NewLine);
            stringBuilder.Append("User: ");
            stringBuilder.Append(userPresence.User ?? "null");
            stringBuilder.Append(Environment.NewLine + "OutOfficeNote: ").Append(userPresence.OutOfficeNote ?? "null");
            stringBuilder.Append(Environment.NewLine + "Activity: ").Append(userPresence.Activity ?? "null");
            stringBuilder.Append(Environment.NewLine + "ActivityId: ").Append(userPresence.ActivityId ?? "null");
            stringBuilder.Append(Environment.NewLine + "State: ").Append(userPresence.State.ToString());

            // Adds one four-line block per channel, in translator output order.
            foreach (var channelPresence in userPresence.ChannelPresences)
            {
                stringBuilder.Append(Environment.NewLine + "Channel: ").Append(channelPresence.Channel.ToString());
                stringBuilder.Append(Environment.NewLine + "Contact: ").Append(channelPresence.Contact ?? "null");
                stringBuilder.Append(Environment.NewLine + "Message: ").Append(channelPresence.Message ?? "null");
                stringBuilder.Append(Environment.NewLine + "State: ").Append(channelPresence.State.ToString());
            }

            return stringBuilder.ToString();
        }


        /// <summary>
        /// Receives the SparkManager messages.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Message received event arguments.</param>
        private void OnMessageReceived(object sender,ReceivedEventArgs e)
        {
            if (e.msg is PresenceCapabilitiesEvent)
            {
                PresenceCapabilitiesEvent capabilitiesEvent = (PresenceCapabilitiesEvent)e.msg;

                // Only ad hoc and batch-polling capability messages act on tmpSubscriptions. Other
                // message types and subscription types leave it as it is.
                if (capabilitiesEvent.subscriptionType == SubscriptionType.TYPE.ADHOC)
                {
                    // There are temporary tracked contacts, need to subscribe them and remove them from tmpSubscriptions.
                    // Otherwise the CM will not send notifications for CCE that requested subscription before subscription
                    // response has been received from 1XC but in fact 1XC is ready for events.
                    if (tmpSubscriptions.Count > 0)
                    {
                        // Replays each parked address through Subscribe. With ad hoc now reported,
                        // that path normally records a subscription instead of parking the address
                        // again.
                        foreach (string address in tmpSubscriptions)
                        {
                            Subscribe(address);
                        }

                        // Cleared after the replay so each parked address is processed once.
                        tmpSubscriptions.Clear();
                    }
                }
                else if (capabilitiesEvent.subscriptionType == SubscriptionType.TYPE.BATCH_POLLING)
                {
                    // CM will remove all tracked contacts in this case.
                    tmpSubscriptions.Clear();
                }
            }             
        }
    }
}
