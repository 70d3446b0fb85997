/*
 * Plain data carriers for presence updates. A UserPresence gives a user's overall state and
 * activity and holds a list of per-channel entries; ChannelPresence is the concrete
 * IChannelPresence used for those entries.
 */
using System.Collections.Generic;
using Galdevia.UCA.PresenceNotificationService.Contract.Enums;
using Galdevia.UCA.PresenceNotificationService.Contract.Interfaces;

namespace Galdevia.UCA.PresenceNotificationService.Contract.DataContract
{
    /// <summary>
    /// The presence of one user as published to presence subscribers.
    /// </summary>
    public class UserPresence
    {
        public string User { get; set; }

        public UserPresenceState State { get; set; }

        public string Activity { get; set; }

        public string ActivityId { get; set; }

        public string OutOfficeNote { get; set; }

        /// <summary>
        /// Null until it is set; nothing here creates the list.
        /// </summary>
        public List<IChannelPresence> ChannelPresences { get; set; }
    }

    public class ChannelPresence : IChannelPresence
    {
        public CommunicationChannel Channel { get; set; }

        public ChannelPresenceState State { get; set; }

        public string Contact { get; set; }

        public string Message { get; set; }
    }
}
