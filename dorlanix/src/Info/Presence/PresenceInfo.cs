/*
 * Holds one address's presence for binding. Setting State derives Availability and
 * ManualAvailability from the engine state, and setting Channels re-derives Note, SystemMessage
 * and Location from the channel list. Each setter raises PropertyChanged for what it changes.
 * Initialize and Clear reset the object through those same setters, so listeners hear about resets
 * too.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info.Presence
{
    /// <summary>
    /// The presence of one address as the engine last reported it: the person's state and the
    /// states of the channels, and what the client shows of them.
    /// </summary>
    public class PresenceInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// The contact name of the application channel that carries the location mode.
        /// </summary>
        private const string ModeTupleContact = "Mode";

        /// <summary>
        /// This is one shared instance with an empty Uri, and State and Channels have public
        /// setters, so any change made to it is seen by every holder.
        /// </summary>
        public static readonly PresenceInfo Empty = new PresenceInfo(string.Empty);

        private PresenceState.TYPE state;
        private IEnumerable<PresenceElement> channels;

        public PresenceInfo(string uri)
        {
            Uri = uri;
            // This runs the setters before anyone can subscribe, so the change notifications it
            // raises reach no handler.
            Initialize();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Uri { get; private set; }

        public PresenceState.TYPE State
        {
            get { return state; }
            set
            {
                state = value;
                Availability = ToAvailability(value);
                // ManualAvailability is overwritten on every State change, so any value set
                // elsewhere lasts only until the next state arrives.
                ManualAvailability = Availability;
                OnPropertyChanged("State");
                OnPropertyChanged("Availability");
            }
        }

        public IEnumerable<PresenceElement> Channels
        {
            get { return channels; }
            set
            {
                channels = value;
                // These are reset before the scan so that values from the previous list don't
                // survive. For example, a new list with no voice channel leaves SystemMessage
                // empty.
                Note = string.Empty;
                SystemMessage = string.Empty;
                Location = LocationMode.TYPE.UNKNOWN;
                if (value != null)
                {
                    foreach (PresenceElement element in value.Where(e => e != null))
                    {
                        // The last channel with a message gives the note.
                        if (!string.IsNullOrEmpty(element.message))
                        {
                            Note = element.message;
                        }

                        // A later voice or office-phone channel overwrites an earlier one. With a
                        // VOICE channel in AWAY followed by an OFFICEPHONE channel in ONPHONE, the
                        // on-a-call label wins.
                        if (element.channel == PresenceChannel.TYPE.VOICE || element.channel == PresenceChannel.TYPE.OFFICEPHONE)
                        {
                            SystemMessage = ToSystemMessage(element.state);
                        }
                        else if (element.channel == PresenceChannel.TYPE.APPLICATION && element.contact == ModeTupleContact)
                        {
                            // Location is taken only from an APPLICATION channel whose contact is
                            // exactly "Mode"; the comparison is case-sensitive.
                            Location = LocationMode.GetTypeFromName(element.mode);
                        }
                    }
                }
                // The notifications come after every value is set, so a handler reading any of
                // them sees the new list's results.
                OnPropertyChanged("Channels");
                OnPropertyChanged("Note");
                OnPropertyChanged("SystemMessage");
                OnPropertyChanged("Location");
            }
        }

        public AvailabilityState Availability { get; private set; }

        /// <summary>
        /// The availability the person set, as published in the person's own presence.
        /// </summary>
        public AvailabilityState ManualAvailability { get; private set; }

        public LocationMode.TYPE Location { get; private set; }

        public string Note { get; private set; }

        public string SystemMessage { get; private set; }

        /// <summary>
        /// Subscribed, nothing received yet.
        /// </summary>
        public void Initialize()
        {
            // The order matters: State set to NONE maps to Unknown through ToAvailability, and the
            // two lines after it then override that to Updating and Unknown. If State were set
            // last, Availability would end as Unknown.
            State = PresenceState.TYPE.NONE;
            Availability = AvailabilityState.Updating;
            ManualAvailability = AvailabilityState.Unknown;
            Channels = null;
        }

        /// <summary>
        /// No longer subscribed.
        /// </summary>
        public void Clear()
        {
            // UNKNOWN falls to the default case of ToAvailability, so both availabilities become
            // Unknown, unlike Initialize, which shows Updating.
            State = PresenceState.TYPE.UNKNOWN;
            Channels = null;
        }

        /// <summary>
        /// Several engine states collapse into one availability; for example, BEBACKSOON gives Away
        /// and INCONFERENCE gives OnPhoneCall. Any state not listed, NONE and UNKNOWN among them,
        /// gives Unknown. Free, SignedOut, Updating and AutoManage are never returned.
        /// </summary>
        internal static AvailabilityState ToAvailability(PresenceState.TYPE state)
        {
            switch (state)
            {
                case PresenceState.TYPE.AVAILABLE:
                    return AvailabilityState.Available;
                case PresenceState.TYPE.AWAY:
                case PresenceState.TYPE.BEBACKSOON:
                    return AvailabilityState.Away;
                case PresenceState.TYPE.UNAVAILABLE:
                    return AvailabilityState.Unavailable;
                case PresenceState.TYPE.DND:
                case PresenceState.TYPE.DNDEXTNO:
                case PresenceState.TYPE.DNDINQ:
                    return AvailabilityState.DoNotDisturb;
                case PresenceState.TYPE.ONPHONE:
                case PresenceState.TYPE.INCONFERENCE:
                    return AvailabilityState.OnPhoneCall;
                case PresenceState.TYPE.BUSY:
                case PresenceState.TYPE.ACWINQ:
                    return AvailabilityState.Busy;
                case PresenceState.TYPE.OUTOFOFFICE:
                case PresenceState.TYPE.EXTENDEDAWAY:
                    return AvailabilityState.OutOfOffice;
                case PresenceState.TYPE.OFFLINE:
                case PresenceState.TYPE.TERMINATED:
                    return AvailabilityState.Offline;
                default:
                    return AvailabilityState.Unknown;
            }
        }

        /// <summary>
        /// Only away, on-phone, conference and two of the do-not-disturb states produce a label.
        /// DNDEXTNO gives an empty string here even though ToAvailability maps it to DoNotDisturb.
        /// </summary>
        private static string ToSystemMessage(PresenceState.TYPE state)
        {
            switch (state)
            {
                case PresenceState.TYPE.AWAY:
                case PresenceState.TYPE.BEBACKSOON:
                    return Utility.GetResourceString("String_LabelAway");
                case PresenceState.TYPE.ONPHONE:
                    return Utility.GetResourceString("String_LabelOnACall");
                case PresenceState.TYPE.INCONFERENCE:
                    return Utility.GetResourceString("String_LabelInAConference");
                case PresenceState.TYPE.DND:
                case PresenceState.TYPE.DNDINQ:
                    return Utility.GetResourceString("String_LabelInAMeeting");
                default:
                    return string.Empty;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
