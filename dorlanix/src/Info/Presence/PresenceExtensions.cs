using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Presence
{
    public static class PresenceExtensions
    {
        /// <summary>
        /// The presence state the engine publishes for an availability the user chooses.
        /// </summary>
        public static PresenceState.TYPE ToPresenceState(this AvailabilityState availability)
        {
            switch (availability)
            {
                case AvailabilityState.Available:
                case AvailabilityState.Free:
                    return PresenceState.TYPE.AVAILABLE;
                case AvailabilityState.Busy:
                    return PresenceState.TYPE.BUSY;
                case AvailabilityState.Away:
                    return PresenceState.TYPE.AWAY;
                case AvailabilityState.Unavailable:
                    return PresenceState.TYPE.UNAVAILABLE;
                case AvailabilityState.DoNotDisturb:
                    return PresenceState.TYPE.DND;
                case AvailabilityState.OnPhoneCall:
                    return PresenceState.TYPE.ONPHONE;
                case AvailabilityState.OutOfOffice:
                    return PresenceState.TYPE.OUTOFOFFICE;
                case AvailabilityState.Offline:
                case AvailabilityState.SignedOut:
                    return PresenceState.TYPE.OFFLINE;
                default:
                    return PresenceState.TYPE.NONE;
            }
        }

        /// <summary>
        /// The instant-messaging channels of a presence; none when it has no channels.
        /// </summary>
        public static IEnumerable<PresenceElement> GetIm(this IEnumerable<PresenceElement> channels)
        {
            return channels == null
                ? Enumerable.Empty<PresenceElement>()
                : channels.Where(c => c != null && (c.channel == PresenceChannel.TYPE.IM || c.channel == PresenceChannel.TYPE.INSTANT_MESSANGING));
        }

        /// <summary>
        /// The voice channels of a presence; none when it has no channels.
        /// </summary>
        public static IEnumerable<PresenceElement> GetVoice(this IEnumerable<PresenceElement> channels)
        {
            return channels == null
                ? Enumerable.Empty<PresenceElement>()
                : channels.Where(c => c != null && (c.channel == PresenceChannel.TYPE.VOICE || c.channel == PresenceChannel.TYPE.CHANNEL_VOICE));
        }

        /// <summary>
        /// The video channels of a presence; none when it has no channels.
        /// </summary>
        public static IEnumerable<PresenceElement> GetVideo(this IEnumerable<PresenceElement> channels)
        {
            return channels == null
                ? Enumerable.Empty<PresenceElement>()
                : channels.Where(c => c != null && (c.channel == PresenceChannel.TYPE.VIDEO || c.channel == PresenceChannel.TYPE.TWO_WAY_VIDEO));
        }

        /// <summary>
        /// The watchers that are not yet in the access list, so still wait for the user's answer.
        /// </summary>
        public static PresenceWatcher[] RemoveAclMatches(IPresenceManager presenceManager, PresenceWatcher[] watchers)
        {
            if (watchers == null)
            {
                return null;
            }

            return watchers.Where(w => !presenceManager.Acl.Any(entry => string.Equals(
                Utility.GetNormalizedIMAddress(entry.userId), Utility.GetNormalizedIMAddress(w.userId), System.StringComparison.OrdinalIgnoreCase))).ToArray();
        }
    }
}
