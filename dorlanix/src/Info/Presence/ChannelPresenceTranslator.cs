/*
 * Converts PresenceElement records into IChannelPresence objects. The public Translate walks the
 * input and hands each element to the private overload, which builds one ChannelPresence. Its
 * channel and state each go through a switch, and its contact and message are assigned straight
 * from the element. State is converted in two steps: PresenceStateTranslator first gives a user
 * presence state, which is then folded onto the smaller set of channel states. All members are
 * static and keep no fields, so calls can be made in any order.
 */
using Galdevia.UCA.PresenceNotificationService.Contract.DataContract;
using Galdevia.UCA.PresenceNotificationService.Contract.Interfaces;
using Galdevia.UCA.SparkManager;
using System.Collections.Generic;
using Galdevia.UCA.PresenceNotificationService.Contract.Enums;

namespace dorlanix.Info.Presence
{
    public class ChannelPresenceTranslator
    {
        /// <summary>
        /// Produces one channel presence per input element in the same order; a null sequence
        /// throws.
        /// </summary>
        public static List<IChannelPresence> Translate(IEnumerable<PresenceElement> presenceChannels)
        {
            // An empty input sequence gives an empty list, not null.
            List<IChannelPresence> pcPCMap = new List<IChannelPresence>();

            foreach (PresenceElement pe in presenceChannels)
            {
               pcPCMap.Add(Translate(pe));
            }

            return pcPCMap;
        }

        private static IChannelPresence Translate(PresenceElement presenceElement)
        {
            // Each call creates a new ChannelPresence. Only Channel and State are derived, while
            // Contact and Message take the element's values unchanged.
            IChannelPresence channelPresence = new ChannelPresence
            {
                Channel = GetUCAPresenceChannel(presenceElement.channel),
                State = GetUCAChannelPresenceState(presenceElement.state),
                Contact = presenceElement.contact,
                Message = presenceElement.message
            };

            return channelPresence;
        }

        private static CommunicationChannel GetUCAPresenceChannel(PresenceChannel.TYPE channel)
        {
             CommunicationChannel cc;

             // Each listed type maps to the CommunicationChannel of the same meaning; for example,
             // VOICE gives Voice. Because the default also yields TwoWayVideo, an unlisted type
             // and a real TWO_WAY_VIDEO look the same after translation.
             switch (channel)
             {
                 case PresenceChannel.TYPE.TWO_WAY_VIDEO:
                     cc = CommunicationChannel.TwoWayVideo;
                     break;
                 case PresenceChannel.TYPE.INSTANT_MESSANGING:
                     cc = CommunicationChannel.InstantMessaging;
                     break;
                 case PresenceChannel.TYPE.VOICE:
                     cc = CommunicationChannel.Voice;
                     break;
                 case PresenceChannel.TYPE.ONEX_PORTAL:
                     cc = CommunicationChannel.OneXPortal;
                     break;
                 case PresenceChannel.TYPE.IPO_OUTLOOK:
                     cc = CommunicationChannel.IPOutlook;
                     break;
                 case PresenceChannel.TYPE.ONE_X_COMMUNICATOR:
                     cc = CommunicationChannel.OneXCommunicator;
                     break;
                 case PresenceChannel.TYPE.ONE_X_AGENT:
                     cc = CommunicationChannel.OneXAgent;
                     break;
                 case PresenceChannel.TYPE.AVAILABLE:
                     cc = CommunicationChannel.Available;
                     break;
                 // Any channel type not listed maps to TwoWayVideo.
                 default:
                     cc = CommunicationChannel.TwoWayVideo;
                     break;
             }   
            
            return cc;
        }
        
        
        private static ChannelPresenceState GetUCAChannelPresenceState(PresenceState.TYPE presenceState)
        {
            // The state is first translated to a user presence state, then folded into the smaller
            // set of channel states.
            UserPresenceState ups = PresenceStateTranslator.Translate(presenceState);
            // Every branch, including the default, assigns cps, so it always holds a value when it
            // is returned.
            ChannelPresenceState cps;

            switch (ups)
            {
                // Available maps to Active, and the on-call and watching states map to Idle; these
                // pairings are what the rest of the client receives.
                case UserPresenceState.Available:
                    cps = ChannelPresenceState.Active;
                    break;
                // Busy and Ringing both become Busy, so the channel state alone cannot tell a
                // ringing user from a busy one.
                case UserPresenceState.Busy:
                case UserPresenceState.Ringing:
                    cps = ChannelPresenceState.Busy;
                    break;
                case UserPresenceState.DoNotDisturb:
                    cps = ChannelPresenceState.DND;
                    break;
                case UserPresenceState.WatchingMyVideo:
                case UserPresenceState.WatchingMeeting:
                case UserPresenceState.OnCall:
                case UserPresenceState.InACall:
                    cps = ChannelPresenceState.Idle;
                    break;
                // Both of these user states collapse into Unavailable, so the difference between
                // them is lost in the channel state.
                case UserPresenceState.IdleWhileUnavailable:
                case UserPresenceState.OffWork:
                    cps = ChannelPresenceState.Unavailable;
                    break;
                case UserPresenceState.InAMeeting:
                    cps = ChannelPresenceState.InAMeeting;
                    break;
                case UserPresenceState.Holding:
                    cps = ChannelPresenceState.Holding;
                    break;
                // User states not listed here become Unknown.
                default:
                    cps = ChannelPresenceState.Unknown;
                    break;
            }

            // For example, an input that PresenceStateTranslator maps to InACall comes out here as
            // Idle.
            return cps;
        }
    }
}
