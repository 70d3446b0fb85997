/*
 * Keeps the presence of other users and of the user, driven by the engine's messages, and turns
 * subscribe and unsubscribe calls into search-presence requests to the engine. Callers raise or
 * lower per-kind link counts on a subscription held in a table keyed by normalized IM address.
 * CommitPendingSubscriptions then works out each queued subscription's kind from those counts and
 * the server's subscription mode, and sends batched subscribe and unsubscribe address lists.
 * Incoming presence, watcher, ACL, login and capability messages update the same table and lists
 * and raise events. Ad hoc subscriptions carry a timer that re-polls or lets presence fade away,
 * and logging out clears all of this state.
 */
using System;
using System.Timers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;

using dorlanix.Log;

namespace dorlanix.Info.Presence
{
	using ACLEntry = Galdevia.UCA.SparkManager.ACLEntry;

	public class PresenceManager : IPresenceManager {
		/// <summary>
		/// Subscriptions keyed by normalized IM address; entries are added by Subscribe and by
		/// incoming presence, replaced by commits, and only removed all at once on logout.
		/// </summary>
		private readonly ConcurrentDictionary<string, PresenceSubscription > presenceTable;
		public event System.EventHandler<SelfPresenceUpdatedEventArgs> SelfPresenceUpdated;
		public event System.EventHandler<PresenceUpdatedEventArgs> PresenceUpdated;
		public event System.EventHandler WatcherListUpdated;
		public event System.EventHandler AclUpdated;
	
		/// <summary>
		/// Normalizes the address the same way Subscribe does before the lookup; null when no
		/// subscription is held for it.
		/// </summary>
		public PresenceInfo this[string presUri]
		{
			get
			{
				string normalUri = Utility.GetNormalizedIMAddress(presUri);
				PresenceSubscription subscription = null;
				presenceTable.TryGetValue(normalUri, out subscription);
	
	            if (subscription != null)
	            {
	                return subscription.Presence;
	            }
				
				return null;
			}
		}
	
		public IEnumerable<PresenceWatcher> Watchers
		{
			get
			{
				return this.watchers;
			}
		}
	
		public ICollection<PresenceWatcher> PendingAuthorizationRequests
		{
			get 
			{ 
				return this.pendingAuthorizationRequests; 
			}
		}
	
		public IEnumerable<ACLEntry> Acl
		{
			get
			{
				return this.acl;
			}
		}
		
		public AccessLevel.TYPE DefaultAccessLevel
		{
			get
			{
				return this.defaultAccessLevel;
			}
		}
		
		/// <summary>
		/// The server's subscription mode, taken from PresenceCapabilitiesEvent and reset to the
		/// default on logout; UpdateSubscription and ConstructPresenceSearchAddress branch on
		/// whether it is DynamicResourceList.
		/// </summary>
		public SubscriptionType.TYPE PresenceSubsriptionType
		{
			get
			{
				return presenceSubsriptionType;
			} 
			set
			{
				presenceSubsriptionType = value;
			}
		}
		SubscriptionType.TYPE presenceSubsriptionType = SubscriptionType.TYPE.None;
		/// <summary>
		/// Guards pendingSubscriptions and the whole commit pass, so a subscription queued by
		/// Subscribe from another thread waits instead of joining a list being walked and cleared.
		/// </summary>
		private object lockObject = new object();
		
		/// <summary>
		/// Milliseconds, since it sets a System.Timers.Timer interval: fade-away presence lasts one
		/// minute, and the polling interval is the configured count of these minutes.
		/// </summary>
		private const int AdhocFadeAwayTimeout = 60000;
		private readonly List<PresenceWatcher> pendingAuthorizationRequests;
		private readonly Configuration configuration;
		private readonly IEngine engine;
		/// <summary>
		/// watchers and acl are replaced wholesale by list messages, so a caller still holding the
		/// enumerable from Watchers or Acl may keep an older list.
		/// </summary>
		private List<PresenceWatcher> watchers;
		private List<ACLEntry> acl;
		private AccessLevel.TYPE defaultAccessLevel;
		/// <summary>
		/// Queues filled between commits: addresses to send in the next search subscribe batch, in
		/// the next search unsubscribe batch, and subscriptions whose kind must be recomputed.
		/// </summary>
		private List<PresenceSubscription> pendingSearchSubscriptions;
		private List<PresenceSubscription> pendingSearchUnsubscriptions;
		private List<PresenceSubscription> pendingSubscriptions;
		/// <summary>
		/// Self presence messages are dropped while this is false; each LoginStatusEvent sets it.
		/// </summary>
		private bool isLoggedIn;
		
		/// <summary>
		/// Both arguments are required. Presence starts logged out, so self presence is ignored
		/// until a LoginStatusEvent reports registration.
		/// </summary>
		public PresenceManager(Configuration configuration, IEngine engine)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}
	
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}
	
			this.presenceTable = new ConcurrentDictionary<string, PresenceSubscription>();
			this.pendingAuthorizationRequests = new List<PresenceWatcher>();
			this.watchers = new List<PresenceWatcher>();
			this.acl = new List<ACLEntry>();
			this.pendingSearchSubscriptions = new List<PresenceSubscription>();
			this.pendingSearchUnsubscriptions = new List<PresenceSubscription>();
			this.pendingSubscriptions = new List<PresenceSubscription>();
			this.configuration = configuration;
			this.engine = engine;
			this.engine.MessageReceived += this.Engine_MessageReceived;
			this.isLoggedIn = false;
		}
	
		/// <summary>
		/// Finds or creates the subscription for the normalized address, always refreshing its SIP
		/// URI, then adds one link per entry of subscriptionList, so an entry listed twice counts
		/// twice and needs two matching Unsubscribe entries; None and DynamicResourceList entries
		/// add nothing. With commit false the subscription is only queued, so callers can batch
		/// several calls before one CommitPendingSubscriptions.
		/// </summary>
		public PresenceInfo Subscribe(string presUri, string sipUri, List<PresenceSubscriptionType> subscriptionList, bool commit = true)
		{
		    string normalUri = Utility.GetNormalizedIMAddress(presUri);
			PresenceSubscription subscription = null;
			presenceTable.TryGetValue(normalUri, out subscription);

            if (subscription == null)
			{
                subscription = new PresenceSubscription(normalUri);
				subscription.SipUri = Utility.GetNormalizedIMAddress(sipUri);
                // Each new subscription gets its own timer handler bound to it;
                // UpdatePresenceTable does the same for subscriptions it creates.
                subscription.AdhocSubscriptionTimer.Elapsed += (object source, ElapsedEventArgs e) => this.AdhocSubscriptionTimer_Elapsed(subscription);
				presenceTable.TryAdd(normalUri, subscription);
			}
            else
            {
                subscription.SipUri = Utility.GetNormalizedIMAddress(sipUri);
            }

			// Example: a subscription with no links gets {Buddy, AdhocPolling}; afterwards
			// FavLinks and AdhocPollingLinks are both 1, and the commit makes it Buddy, since
			// buddy links win.
			foreach (PresenceSubscriptionType presenceSubscriptionType in subscriptionList)
			{
				switch (presenceSubscriptionType)
				{
					case PresenceSubscriptionType.Buddy:
                        subscription.FavLinks++;
						break;
					case PresenceSubscriptionType.AdhocPolling:
                        subscription.AdhocPollingLinks++;
						break;
					case PresenceSubscriptionType.AdhocFadeAway:
                        subscription.AdhocFadeAwayLinks++;
						break;
                    case PresenceSubscriptionType.PermanentIndividual:
                        subscription.PermanentIndividualLinks++;
                        break;
				}
			}
			
			lock (lockObject)
			{
				pendingSubscriptions.Add(subscription);
			}
			
			if (commit)
			{
				CommitPendingSubscriptions ();
			}
			
			return subscription.Presence;
		}
	
		/// <summary>
		/// Removes one link per listed kind, never below zero, and queues the subscription for
		/// recomputation even when none exists for the address; that null entry is then skipped
		/// during the commit. A subscription whose links are all gone stays in the table with the
		/// kind None.
		/// </summary>
		public void Unsubscribe(string presUri, List<PresenceSubscriptionType> subscriptionList, bool commit = true)
		{
			string normalUri = Utility.GetNormalizedIMAddress(presUri);
			PresenceSubscription subscription = null;
			presenceTable.TryGetValue(normalUri, out subscription);
			
			if (subscription != null)
			{
				foreach (PresenceSubscriptionType presenceSubscriptionType in subscriptionList)
				{
					switch (presenceSubscriptionType)
					{
					    case PresenceSubscriptionType.Buddy:
					        if (subscription.FavLinks > 0)
					        {
					            subscription.FavLinks--;
					        }
							break;
						case PresenceSubscriptionType.AdhocPolling:
					        if (subscription.AdhocPollingLinks > 0)
					        {
					            subscription.AdhocPollingLinks--;
					        }
							break;
						case PresenceSubscriptionType.AdhocFadeAway:
					        if (subscription.AdhocFadeAwayLinks > 0)
					        {
					            subscription.AdhocFadeAwayLinks--;
					        }
							break;
						case PresenceSubscriptionType.PermanentIndividual:
					        if (subscription.PermanentIndividualLinks > 0)
					        {
								subscription.PermanentIndividualLinks--;
								// Use 'subscribeSearchPresence' to subscribe to presence changes
								if (this.PresenceSubsriptionType != SubscriptionType.TYPE.DynamicResourceList && EndpointManager.UsingH323)
								{
									// Outside dynamic resource list mode, when
									// EndpointManager.UsingH323 is set, the address is queued for
									// search unsubscribe here directly, besides anything
									// UpdateSubscription decides.
									pendingSearchUnsubscriptions.Add(subscription);
								}
					        }
							break;
					}
				}
			}

			lock (lockObject)
			{
				pendingSubscriptions.Add(subscription);
			}

			if (commit)
			{
				CommitPendingSubscriptions ();
			}
		}
	
		public void PublishLocation(LocationMode.TYPE location)
		{
			this.engine.RequestSetPresenceLocationMode(location);
		}
	
		public void PublishAvailability(AvailabilityState availability)
		{
			// AutoManage asks the engine to manage availability itself and, falling to the default
			// branch of ToPresenceState, sends NONE as the state.
			this.engine.RequestSetAvailability(availability == AvailabilityState.AutoManage, availability.ToPresenceState());
		}
		
		public void PublishNote(string note)
		{
			this.engine.RequestSetPresenceNote(note);
		}

		/// <summary>
		/// For each queued subscription recomputes its kind, which may fill the search queues, and
		/// stores it under its presence URI; then sends all queued unsubscribe addresses and then
		/// all subscribe addresses, one engine request each, and empties every queue.
		/// </summary>
		public void CommitPendingSubscriptions ()
		{

			lock (lockObject)
			{
				foreach (PresenceSubscription subscription in pendingSubscriptions)
				{
					this.UpdateSubscription(subscription);

				    if (subscription != null)
				    {
				        PresenceSubscription oldSubscription = null;
						presenceTable.TryGetValue(subscription.Presence.Uri, out oldSubscription);
						// Where the URI is already held its value becomes this subscription; the
						// add value is only used when the URI is absent.
						presenceTable.AddOrUpdate(subscription.Presence.Uri, oldSubscription,
							(string key, PresenceSubscription oldValue) => subscription);
				    }
				}

				List<string> addressList = new List<string>();
				if (pendingSearchUnsubscriptions.Count > 0)
				{
					foreach (PresenceSubscription subscription in pendingSearchUnsubscriptions)
					{
						addressList.Add(ConstructPresenceSearchAddress(subscription));
					}

					// Unsubscribes are sent before subscribes within one commit.
					this.engine.RequestSearchPresenceUnsubscribe(addressList);
					
					addressList.Clear();
					pendingSearchUnsubscriptions.Clear();
				}

				if (pendingSearchSubscriptions.Count > 0)
				{
					foreach (PresenceSubscription subscription in pendingSearchSubscriptions)
					{
						addressList.Add(ConstructPresenceSearchAddress(subscription));
					}

					this.engine.RequestSearchPresenceSubscribe(addressList);
					
					addressList.Clear();
					pendingSearchSubscriptions.Clear();
				}
								
				pendingSubscriptions.Clear();
			}
		}
		
		/// <summary>
		/// The kind given at the last commit or fade-away; None when the address has no
		/// subscription.
		/// </summary>
		public PresenceSubscriptionType GetSubscriptionType(string presUri)
		{
			PresenceSubscription subscription = GetSubscription(presUri);
			if (subscription != null)
			{
				return subscription.Type;
			}
			return PresenceSubscriptionType.None;
		}
		
		/// <summary>
		/// Reads PreviousType as PresenceSubscription keeps it; None when the address has no
		/// subscription.
		/// </summary>
		public PresenceSubscriptionType GetPreviousSubscriptionType(string presUri)
		{
			PresenceSubscription subscription = GetSubscription(presUri);
			if (subscription != null)
			{
				return subscription.PreviousType;
			}
			return PresenceSubscriptionType.None;
		}
		
		private PresenceSubscription GetSubscription(string presUri)
		{
			string normalUri = Utility.GetNormalizedIMAddress(presUri);
			PresenceSubscription subscription = null;
			presenceTable.TryGetValue(normalUri, out subscription);
			return subscription;
		}
		
		/// <summary>
		/// Dispatches by message type; with presence disabled in the configuration every message is
		/// ignored, login and ACL messages included.
		/// </summary>
		private void Engine_MessageReceived(object sender, ReceivedEventArgs e)
		{
	        if (!this.configuration.EnablePresence)
	        {
	            return;
	        }
	
	        if (e.msg is LocalUserPresenceEvent)
	        {
	            // Self presence is only taken while logged in, so a late message after logout does
	            // not refill the state that logout cleared.
	            if (isLoggedIn)
	            {
		            LocalUserPresenceEvent presenceEvent = (LocalUserPresenceEvent)e.msg;
		            PresenceInfo info = this.UpdatePresenceTable(presenceEvent.presence);
		            if (info != null)
		            {
		                this.OnSelfPresenceUpdated(new SelfPresenceUpdatedEventArgs(info, presenceEvent.presence.isCalculated));
		            }
	            }
	        }
	        else if (e.msg is PresenceEvent)
	        {
	            PresenceEvent presenceEvent = (PresenceEvent)e.msg;
	
	            if (presenceEvent.presData != null)
	            {
		            foreach (PresenceData data in presenceEvent.presData)
		            {
		                // Every presence item updates the table and raises PresenceUpdated,
		                // subscribed or not; an unsubscribed address only gets its entry created,
		                // not its state.
		                PresenceInfo info = this.UpdatePresenceTable(data);
		                this.OnPresenceUpdated(new PresenceUpdatedEventArgs(info, data.contactId, data.userId));
		            }
	            }
	        }
	        else if (e.msg is PresenceWatcherListReceivedEvent)
	        {
	            PresenceWatcherListReceivedEvent watcherListEvent = (PresenceWatcherListReceivedEvent)e.msg;
	
	            if (watcherListEvent.watchers != null)
	            {
		            this.watchers = new List<PresenceWatcher>(watcherListEvent.watchers);
		            this.OnWatcherListUpdated();
	            }
	        }
	        else if (e.msg is PresenceWatcherAddedEvent)
	        {
	            PresenceWatcherAddedEvent watcherAddedEvent = (PresenceWatcherAddedEvent)e.msg;
	
	            // An added watcher equal to the default value is skipped.
	            if (watcherAddedEvent.watcher != default(PresenceWatcher))
	            {
		            this.watchers.Add(watcherAddedEvent.watcher);
		            this.OnWatcherListUpdated();
	            }
	        }
	        else if (e.msg is PresenceWatcherDeletedEvent)
	        {
	            PresenceWatcherDeletedEvent watcherDeletedEvent = (PresenceWatcherDeletedEvent)e.msg;
	            // Only the first watcher with exactly this user ID is removed, and the event fires
	            // only when one was found.
	            for (int i = 0; i < this.watchers.Count; i++)
	            {
	                if (this.watchers[i].userId == watcherDeletedEvent.userId)
	                {
	                    this.watchers.RemoveAt(i);
	                    this.OnWatcherListUpdated();
	                    break;
	                }
	            }
	        }
	        else if (e.msg is ACLEvent)
	        {
	            ACLEvent aclEvent = (ACLEvent)e.msg;
	
	            // A null or empty list clears the ACL in place and a non-empty one replaces it;
	            // the default access level and AclUpdated follow either way.
	            if (aclEvent.acl != null && aclEvent.acl.Length > 0)
	            {
		            this.acl = new List<ACLEntry>(aclEvent.acl);
	            }
	            else
	            {
		            this.acl.Clear();
	            }
	            this.defaultAccessLevel = aclEvent.defaultAccessLevel;
	            this.OnAclUpdated();
	        }
			else if (e.msg is LoginStatusEvent)
			{
				LoginStatusEvent loginStatusEvent = (LoginStatusEvent)e.msg;
				isLoggedIn = loginStatusEvent.registered;
				
				// Clean up state if we logged out or lost the connection.
				if (isLoggedIn == false)
				{
					// Clean up watchers table.
					watchers.Clear();
					this.pendingAuthorizationRequests.Clear();
					
					// Clean up the ACL.
					this.acl.Clear();
					this.defaultAccessLevel = AccessLevel.TYPE.none;
					
					// Clean up self presence.
					OnSelfPresenceUpdated(new SelfPresenceUpdatedEventArgs(PresenceInfo.Empty, false));
					
					// Clean up presence subscriptions.
					PresenceSubsriptionType = default(SubscriptionType.TYPE);

					// Timers are stopped before the table is cleared, so dropped subscriptions
					// stop polling or fading.
					foreach (PresenceSubscription subscription in presenceTable.Values)
					{
						if (subscription.AdhocSubscriptionTimer.Enabled)
						{
							subscription.AdhocSubscriptionTimer.Stop();
						}
					}

					presenceTable.Clear();
				}
			}
	        else if (e.msg is PresenceCapabilitiesEvent)
	        {
	            PresenceCapabilitiesEvent exEvent = (PresenceCapabilitiesEvent)e.msg;
				// This mode decides in UpdateSubscription which ad hoc or permanent kinds can be
				// chosen.
				PresenceSubsriptionType = exEvent.subscriptionType;
	        }
		}
		
		/// <summary>
		/// The address is the presentity or else the user ID; one without "@" gets "@" and the
		/// presence domain appended, and the result is written back to data.userId and used as the
		/// table key. Self presence is detected by the address ending with the IM manager's current
		/// user.
		/// </summary>
		private PresenceInfo UpdatePresenceTable(PresenceData data)
		{
	        PresenceSubscription subscription = null;

			string uri = !String.IsNullOrEmpty(data.presentity) ? data.presentity : data.userId;
			string normalUri = Utility.GetNormalizedIMAddress(uri);
			if (!normalUri.Contains("@"))
			{
				normalUri += "@" + Utility.GetPresenceDomain();
			}
			data.userId = normalUri;
			
			// Check if this is current user Self Presence
			bool isSelfPresence = false;
			if (null != WindowLaunchPad.GetInstance() && WindowLaunchPad.InstantMessageManager != null)
			{
			    if (data.userId.EndsWith(WindowLaunchPad.InstantMessageManager.CurrentUser))
			    {
			        isSelfPresence = true;
			    }
			}

	        presenceTable.TryGetValue(normalUri, out subscription);

	        if (subscription == null)
			{
				subscription = new PresenceSubscription(normalUri);
				subscription.AdhocSubscriptionTimer.Elapsed += (object source, ElapsedEventArgs e) => this.AdhocSubscriptionTimer_Elapsed(subscription);
			}

			// Presence without person data resets the held presence; otherwise state and channels
			// are only applied for the user or for a subscribed address.
			if (data.personData == null)
			{
				subscription.Presence.Initialize();
			}
			else if (isSelfPresence || subscription.Type != PresenceSubscriptionType.None)
			{
				subscription.Presence.State = data.personData.state;
				subscription.Presence.Channels = data.channelData;
				// Each update restarts an ad hoc timer, so a fade-away address drops to None one
				// minute after its last update, and polling restarts its interval.
				if (subscription.Type == PresenceSubscriptionType.AdhocFadeAway || subscription.Type == PresenceSubscriptionType.AdhocPolling)
				{
					this.StartAdhocSubscriptionTimer(subscription);
				}
			}

	        // No-op when the address was already held; adds an entry created just above.
	        presenceTable.TryAdd(normalUri, subscription);
			
	        return subscription.Presence;
		}
	
		/// <summary>
		/// Example: with AdhocPollingTimeout 5, polling repeats every 300000 ms, five minutes,
		/// while fade-away fires once after 60000 ms. A running timer is stopped first so the new
		/// interval counts from now.
		/// </summary>
		private void StartAdhocSubscriptionTimer(PresenceSubscription subscription)
		{
			if (subscription.AdhocSubscriptionTimer.Enabled)
			{
				subscription.AdhocSubscriptionTimer.Stop();
			}

			switch (subscription.Type)
			{
				case PresenceSubscriptionType.AdhocPolling:
					subscription.AdhocSubscriptionTimer.Interval = this.configuration.AdhocPollingTimeout * PresenceManager.AdhocFadeAwayTimeout;
					subscription.AdhocSubscriptionTimer.AutoReset = true;
					break;
				case PresenceSubscriptionType.AdhocFadeAway:
					subscription.AdhocSubscriptionTimer.Interval = PresenceManager.AdhocFadeAwayTimeout;
					subscription.AdhocSubscriptionTimer.AutoReset = false;
					break;
			}

			subscription.AdhocSubscriptionTimer.Start();
		}

		/// <summary>
		/// Buddy links win over all others. With no buddy and no dynamic resource list links, ad
		/// hoc kinds are chosen only in dynamic resource list mode and permanent individual only
		/// outside it; if dynamic resource list links remain, the kind stays as it was. Example:
		/// AdhocPollingLinks 1 alone gives AdhocPolling in dynamic resource list mode but None in
		/// any other mode.
		/// </summary>
		private void UpdateSubscription(PresenceSubscription subscription)
		{
			DorlaNixLogger.LoggerInstance.LogDebug("UpdateSubscription.");
			if (subscription != null)
			{
				string subscriptionUri = subscription.Presence.Uri;
				// Taken before any change, so each address is queued at most once per batch.
				bool pendingSearchSubscriptionsContains = pendingSearchSubscriptions.Any(s => s.Presence.Uri == subscriptionUri);
				bool pendingSearchUnsubscriptionsContains = pendingSearchUnsubscriptions.Any(s => s.Presence.Uri == subscriptionUri);
				PresenceSubscriptionType oldType = subscription.Type;
				DorlaNixLogger.LoggerInstance.LogError("UpdateSubscription of {0} subscription. Old subscription type - {1}", subscriptionUri, oldType);
				
				if (subscription.FavLinks > 0)
				{
					subscription.Type = PresenceSubscriptionType.Buddy;
				}
				else if (subscription.DynamicResourceListLinks <= 0)
				{
					if (subscription.AdhocPollingLinks > 0 && this.PresenceSubsriptionType == SubscriptionType.TYPE.DynamicResourceList)
					{
						subscription.Type = PresenceSubscriptionType.AdhocPolling;
					}
					else if (subscription.AdhocFadeAwayLinks > 0 && this.PresenceSubsriptionType == SubscriptionType.TYPE.DynamicResourceList)
					{
						subscription.Type = PresenceSubscriptionType.AdhocFadeAway;
					}
					else if (subscription.PermanentIndividualLinks > 0 && this.PresenceSubsriptionType != SubscriptionType.TYPE.DynamicResourceList)
					{
						subscription.Type = PresenceSubscriptionType.PermanentIndividual;
					}
					else
					{
						subscription.Type = PresenceSubscriptionType.None;
					}
				}
				
				DorlaNixLogger.LoggerInstance.LogError("UpdateSubscription of {0} subscription. New subscription type - {1}", subscriptionUri, subscription.Type);
				
				//cases where permanent subscription gets replaced with an adhoc fadeaway/polling subscription
				if (PresenceSubscriptionType.None == oldType && 
				    (PresenceSubscriptionType.AdhocPolling == subscription.Type || PresenceSubscriptionType.AdhocFadeAway == subscription.Type) ||
				    PresenceSubscriptionType.Buddy == oldType &&
					(PresenceSubscriptionType.AdhocPolling == subscription.Type || PresenceSubscriptionType.AdhocFadeAway == subscription.Type))
				{
					// None or Buddy to an ad hoc kind: the address needs a search subscription.
					if (!pendingSearchSubscriptionsContains)
					{
						pendingSearchSubscriptions.Add(subscription);
					}
				}
				else if (((PresenceSubscriptionType.None == oldType || PresenceSubscriptionType.Buddy == oldType) && subscription.Type == PresenceSubscriptionType.PermanentIndividual) &&
						(!pendingSearchSubscriptionsContains))
				{
					// None or Buddy to PermanentIndividual also needs a search subscription.
					pendingSearchSubscriptions.Add(subscription);
				}
				else if ((oldType == PresenceSubscriptionType.Buddy && subscription.Type == PresenceSubscriptionType.None))
				{
					// Buddy to None: listeners get a presence update with contact ID -1 and the
					// presence URI.
					OnPresenceUpdated(new PresenceUpdatedEventArgs(subscription.Presence, -1, subscription.Presence.Uri));
				}
				else if ((oldType == PresenceSubscriptionType.AdhocFadeAway || oldType == PresenceSubscriptionType.AdhocPolling) && subscription.Type == PresenceSubscriptionType.None)
				{
					// Ad hoc to None: the timer stops and listeners are told.
					subscription.AdhocSubscriptionTimer.Stop();
					OnPresenceUpdated(new PresenceUpdatedEventArgs(subscription.Presence, -1, subscription.Presence.Uri));
				}
				else if ((oldType == PresenceSubscriptionType.AdhocFadeAway || oldType == PresenceSubscriptionType.AdhocPolling) && subscription.Type == PresenceSubscriptionType.Buddy)
				{
					// Ad hoc to Buddy: only the timer stops; no search request is queued.
					subscription.AdhocSubscriptionTimer.Stop();
				}
				else if (((oldType == PresenceSubscriptionType.AdhocFadeAway && subscription.Type == PresenceSubscriptionType.AdhocPolling) ||
				          (oldType == PresenceSubscriptionType.AdhocPolling && subscription.Type == PresenceSubscriptionType.AdhocFadeAway)) &&
				         !pendingSearchSubscriptionsContains)
				{
					// Switching between the two ad hoc kinds resubscribes the address.
					pendingSearchSubscriptions.Add(subscription);
				}
				else if ((oldType == PresenceSubscriptionType.AdhocFadeAway || oldType == PresenceSubscriptionType.AdhocPolling) && subscription.Type == PresenceSubscriptionType.PermanentIndividual)
				{
					// Ad hoc to PermanentIndividual: queue a subscribe and stop the ad hoc timer.
					if (!pendingSearchSubscriptionsContains)
					{
						pendingSearchSubscriptions.Add(subscription);
					}
					subscription.AdhocSubscriptionTimer.Stop();
				}
				else if ((oldType == PresenceSubscriptionType.PermanentIndividual) && (subscription.Type == PresenceSubscriptionType.None))
				{
					// PermanentIndividual to None: queue an unsubscribe and tell listeners.
					if (!pendingSearchUnsubscriptionsContains)
					{
						pendingSearchUnsubscriptions.Add(subscription);
					}
					OnPresenceUpdated(new PresenceUpdatedEventArgs(subscription.Presence, -1, subscription.Presence.Uri));
				}
				else if (oldType == PresenceSubscriptionType.PermanentIndividual && subscription.Type == PresenceSubscriptionType.AdhocFadeAway)
				{
					// PermanentIndividual to AdhocFadeAway only queues an unsubscribe; other
					// transitions, such as to the same kind, change nothing here.
					if (!pendingSearchUnsubscriptionsContains)
					{
						pendingSearchUnsubscriptions.Add(subscription);
					}
				}
			}
		}
	
		
		/// <summary>
		/// Polling sends a search subscribe for this one address at once, outside any commit.
		/// Fade-away drops the kind to None and tells listeners without changing link counts, so a
		/// later commit of this subscription can give it an ad hoc kind again.
		/// </summary>
		private void AdhocSubscriptionTimer_Elapsed(PresenceSubscription subscription)
		{
			if (subscription != null)
			{
				if (subscription.Type == PresenceSubscriptionType.AdhocPolling)
				{
					List<String> addressList = new List<String>();
					addressList.Add(ConstructPresenceSearchAddress(subscription));

					this.engine.RequestSearchPresenceSubscribe(addressList);
				}
				else if (subscription.Type == PresenceSubscriptionType.AdhocFadeAway)
				{
					subscription.Type = PresenceSubscriptionType.None;
					OnPresenceUpdated(new PresenceUpdatedEventArgs(subscription.Presence, -1, subscription.Presence.Uri));
				}
			}
		}
		
		/// <summary>
		/// These helpers raise their event only when a handler is attached.
		/// </summary>
		private void OnSelfPresenceUpdated(SelfPresenceUpdatedEventArgs eventArgs)
		{
			if (this.SelfPresenceUpdated != null)
			{
				this.SelfPresenceUpdated(this, eventArgs);
			}
		}
	
		private void OnPresenceUpdated(PresenceUpdatedEventArgs eventArgs)
		{
			if (this.PresenceUpdated != null)
			{
				this.PresenceUpdated(this, eventArgs);
			}
		}
	
		private void OnWatcherListUpdated()
		{
			if (this.WatcherListUpdated != null)
			{
				this.WatcherListUpdated(this, new System.EventArgs());
			}
		}
	
		private void OnAclUpdated()
		{
			if (this.AclUpdated != null)
			{
				this.AclUpdated(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Outside dynamic resource list mode over SIP the SIP URI is sent as is. Otherwise, over
		/// SIP, a presence URI equal to the SIP URI keeps its part before "@" and gets the
		/// configured SIP domain appended, so name@host becomes name@ plus that domain, while a
		/// differing presence URI gets ";av-pres-aor" appended. Without SIP the presence URI is
		/// sent unchanged.
		/// </summary>
		public string ConstructPresenceSearchAddress(PresenceSubscription subscription)
		{
			string address = subscription.Presence.Uri;
			
			if (this.PresenceSubsriptionType != SubscriptionType.TYPE.DynamicResourceList && EndpointManager.UsingSIP)
			{
				address = subscription.SipUri;
			}
			else
			{
				string options = "";

				if (EndpointManager.UsingSIP)
				{
					if (address == subscription.SipUri)
					{
						// A URI without "@" is kept whole before the domain is appended.
						if(address.Contains("@"))
						{
							address = Utility.GetLeftSubstring(address, "@");
						}
						address += "@" + Configuration.Instance.SipDomain;
					}
					else
					{
						options = ";av-pres-aor";
					}
				}

				address = address + options;
			}
			
			return address;
		}
	}

	/// <summary>
	/// ContactId carries the contact ID of the presence message, or -1 when the update comes from a
	/// subscription change or a fade-away.
	/// </summary>
	public class PresenceUpdatedEventArgs : System.EventArgs
	{
		public PresenceUpdatedEventArgs(PresenceInfo presence, int contactId, string userId)
		{
			this.Presence = presence;
            this.ContactId = contactId;
            this.UserId = userId;
		}
	
		public PresenceInfo Presence { get; private set; }
        public int ContactId { get; private set; }
        public string UserId { get; private set; }
	}
	
	/// <summary>
	/// IsCalculated passes on the message's isCalculated flag; logout raises this with empty
	/// presence and false.
	/// </summary>
	public class SelfPresenceUpdatedEventArgs : System.EventArgs
	{
		public SelfPresenceUpdatedEventArgs(PresenceInfo presence, bool isCalculated)
		{
			this.Presence = presence;
			this.IsCalculated = isCalculated;
		}

		public PresenceInfo Presence { get; private set; }
		public bool IsCalculated { get; private set; }
	}
}
