/*
 * Declares the presence service: publishing the user's own presence, subscriptions that return a
 * PresenceInfo for each watched address, and the watcher and access lists, with changes announced
 * through the four events. PresenceExtensions.RemoveAclMatches reads Acl to find which watchers
 * still await the user's answer.
 */
using System;
using System.Collections.Generic;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Presence
{
    using ACLEntry = Galdevia.UCA.SparkManager.ACLEntry;

    /// <summary>
    /// The presence of the user and of the addresses the client watches, the watchers of the user
    /// and the access list.
    /// </summary>
    public interface IPresenceManager
    {
        event EventHandler<SelfPresenceUpdatedEventArgs> SelfPresenceUpdated;
        event EventHandler<PresenceUpdatedEventArgs> PresenceUpdated;
        event EventHandler WatcherListUpdated;
        event EventHandler AclUpdated;

        PresenceInfo this[string presUri] { get; }

        IEnumerable<PresenceWatcher> Watchers { get; }

        ICollection<PresenceWatcher> PendingAuthorizationRequests { get; }

        IEnumerable<ACLEntry> Acl { get; }

        AccessLevel.TYPE DefaultAccessLevel { get; }

        SubscriptionType.TYPE PresenceSubsriptionType { get; set; }

        PresenceInfo Subscribe(string presUri, string sipUri, List<PresenceSubscriptionType> subscriptionList, bool commit = true);

        void Unsubscribe(string presUri, List<PresenceSubscriptionType> subscriptionList, bool commit = true);

        void PublishLocation(LocationMode.TYPE location);

        /// <summary>
        /// PresenceExtensions.ToPresenceState gives the engine state for an AvailabilityState;
        /// Updating, Unknown and AutoManage all become NONE there.
        /// </summary>
        void PublishAvailability(AvailabilityState availability);

        void PublishNote(string note);

        void CommitPendingSubscriptions();
    }
}
