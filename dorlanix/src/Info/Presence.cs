/*
 * Models a contact's presence as a set of channels (phone, IM, video) plus availability, mode and
 * status text, and raises property-change notifications when these change. Each channel type works
 * out its own open and busy flags, and each can copy itself so that `Presence.Copy` can build a
 * separate channel list. `Presence` guards its channel collection with a single lock object, and
 * the typed channel accessors and `IsIMChannelAvailable` scan that collection. Setting the user
 * message or the system message recomputes a combined display message, which is notified only when
 * its text actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace dorlanix.Info
{
    public class PresenceChannel
    {
        /// <summary>
        /// Set once by the constructor; the public setter is protected, so outside code cannot
        /// change a channel's type.
        /// </summary>
        protected PresenceChannelType type;
        public PresenceChannelType Type
        {
            get { return type; }
            protected set { type = value; }
        }

        public virtual bool IsOpen { get; set; }
        /// <summary>
        /// Inverts `IsOpen` both ways, so the two can never disagree unless a subclass overrides
        /// one without the other.
        /// </summary>
        public virtual bool IsClosed
        {
            get { return !IsOpen; }
            set { IsOpen = !value; }
        }

        public virtual bool IsBusy { get; set; }
        /// <summary>
        /// Default priority for every channel until a caller sets one.
        /// </summary>
        protected int priority = 80;
        public virtual int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        public virtual string ContactAddress { get; set; }

        public PresenceChannel(PresenceChannelType type)
        {
            this.type = type;
        }

        public virtual PresenceChannel Copy()
        {
            // Builds a plain `PresenceChannel` with the same type, and copies only the open flag
            // onto it; subclasses override this to keep their own class and state.
            return new PresenceChannel(Type) { IsOpen = IsOpen };
        }
    }

    /// <summary>
    /// Open and busy come only from `PhoneState`: on hook means open and idle, while on the phone
    /// or in a conference means closed and busy.
    /// </summary>
    public class PhonePresenceChannel : PresenceChannel
    {
        private PhoneState phoneState;
        public PhoneState PhoneState
        {
            get { return phoneState; }
            set { phoneState = value; }
        }
        public bool IsOnThePhone
        {
            get { return phoneState == PhoneState.OnThePhone; }
        }
        public bool IsInAConference
        {
            get { return phoneState == PhoneState.InAConference; }
        }
        public bool IsOnHook
        {
            get { return phoneState == PhoneState.OnHook; }
        }
        /// <summary>
        /// Only the getter is overridden, so the value read always follows `phoneState`, whatever
        /// was assigned through the inherited setter.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return (IsOnThePhone || IsInAConference);
            }
        }
        public override bool IsClosed
        {
            get
            {
                // Channel can/should not close when idle
                return phoneState != PhoneState.OnHook;
            }
        }
        /// <summary>
        /// Open only when on hook; for example, `PhoneState.InAConference` gives `IsClosed` true,
        /// so this is false.
        /// </summary>
        public override bool IsOpen
        {
            get { return !IsClosed; }
        }

        public PhonePresenceChannel()
            : base(PresenceChannelType.Phone)
        {
            phoneState = PhoneState.OnHook;
        }

        /// <summary>
        /// Copying `PhoneState` is enough, because open, closed and busy are all derived from it.
        /// </summary>
        public override PresenceChannel Copy()
        {
            return new PhonePresenceChannel()
            {
                PhoneState = PhoneState,
            };
        }
    }

    /// <summary>
    /// Busy and away are always false, and their setters discard the value; only open, contact
    /// address, priority and status message hold state.
    /// </summary>
    public class IMPresenceChannel : PresenceChannel
    {
        public override bool IsBusy
        {
            get
            {
                return (false);
            }

            set
            {
            }
        }
        public bool IsAway
        {
            get
            {
                return false;
            }

            set
            {
            }
        }
        public string StatusMessage { get; set; }

        public IMPresenceChannel()
            : base(PresenceChannelType.IM)
        {

        }

        public override PresenceChannel Copy()
        {
            return new IMPresenceChannel()
            {
                ContactAddress = ContactAddress,
                IsAway = IsAway,
                IsBusy = IsBusy,
                IsOpen = IsOpen,
                Priority = Priority,
                StatusMessage = StatusMessage,
            };
        }
    }

    public class VideoPresenceChannel : PresenceChannel
    {
        /// <summary>
        /// Video channels never report busy; the inherited setter still exists, but its value is
        /// not read back here.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return (false);
            }
        }

        public VideoPresenceChannel()
            : base(PresenceChannelType.Video)
        {

        }
        public override PresenceChannel Copy()
        {
            return new VideoPresenceChannel()
            {
                ContactAddress = ContactAddress,
                IsBusy = IsBusy,
                IsOpen = IsOpen,
                Priority = Priority,
            };
        }
    }

    /// <summary>
    /// 存储presence的信息，以及为每个channel如PhonePresenceChannel，IMPresenceChannel，VideoPrensencechannel提供宿主
    /// </summary>
    public class Presence : INotifyPropertyChanged
    {
        protected string message = string.Empty;
        protected string systemMessage = string.Empty;
        protected string displayMessage = String.Empty;
        /// <summary>
        /// Shared mutable list; typed accessors and lookups read it under `channelLock`, but
        /// callers that hold the returned reference use it outside the lock.
        /// </summary>
        protected Collection<PresenceChannel> presenceChannels = new Collection<PresenceChannel>();
        protected AvailabilityState availabilityState = AvailabilityState.Unknown;
        protected PresenceMode mode = PresenceMode.Unknown;
        /// <summary>
        /// Guards the channel collection reference and the scans over it; `lock` is re-entrant, so
        /// nested locking from `UpdatePresenceChannels` into `Channels` works.
        /// </summary>
        protected Object channelLock = new Object();
        protected IMPresenceChannel imChannel;
        protected VideoPresenceChannel videoChannel;
        protected PhonePresenceChannel phoneChannel;

        public event PropertyChangedEventHandler PropertyChanged;

        public PresenceMode Mode
        {
            get 
            {
                return mode; 
            }
            set 
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
        }
        public Collection<PresenceChannel> Channels
        {
            get
            {
                lock (channelLock)
                {
                    // Returns the live collection, not a copy, so the lock only covers reading the
                    // reference.
                    return presenceChannels;
                }
            }
            set
            {
                lock (channelLock)
                {
                    presenceChannels = value;
                    // Raised while `channelLock` is held, so handlers run inside the lock.
                    OnPropertyChanged("Channels");
                }
            }
        }
        public PhonePresenceChannel PhoneChannel
        {
            get
            {
                lock (channelLock)
                {
                    PresenceChannel channel = GetChannelOfType(PresenceChannelType.Phone);
                    // `as` yields null if the first channel with this type is not a
                    // `PhonePresenceChannel`, for example a base `PresenceChannel` created with
                    // the Phone type.
                    return channel as PhonePresenceChannel;
                }
            }
        }
        public IMPresenceChannel IMChannel
        {
            get
            {
                lock (channelLock)
                {
                    PresenceChannel channel = GetChannelOfType(PresenceChannelType.IM);
                    return channel as IMPresenceChannel;
                }
            }
            
        }
        public VideoPresenceChannel VideoChannel
        {
            get
            {
                lock (channelLock)
                {
                    PresenceChannel channel = GetChannelOfType(PresenceChannelType.Video);
                    return channel as VideoPresenceChannel;
                }
            }
        }
        public AvailabilityState Availability
        {
            get 
            {
                return availabilityState; 
            }
            set 
            {
                availabilityState = value;
                OnPropertyChanged("Availability");
            }
        }
        public string Message
        {
            get 
            { 
                return message; 
            }
            set
            {
                // Only a real change notifies; `Message` is raised first, then `DisplayMessage` is
                // recomputed, and that raises its own event only if the combined text differs.
                if (!this.message.Equals(value))
                {
                    message = value;
                    OnPropertyChanged("Message");
                    this.DisplayMessage = this.GetDisplayMessage();
                }
            }
        }

        public string SystemMessage
        {
            get { return systemMessage; }
            set
            {
                if (!this.systemMessage.Equals(value))
                {
                    systemMessage = value;
                    OnPropertyChanged("SystemMessage");
                    this.DisplayMessage = this.GetDisplayMessage();
                }
            }
        }

        public string DisplayMessage
        {
            get
            {
                return displayMessage;
            }
            set
            {
                if (!this.displayMessage.Equals(value))
                {
                    displayMessage = value;
                    OnPropertyChanged("DisplayMessage");
                }
            }
        }

        public void UpdatePresenceChannels(Collection<PresenceChannel> updatedChannels)
        {
            // Don't just update the collection, assign it to 
            // trigger a property changed notification
            lock (channelLock)
            {
                Channels = updatedChannels;
            }
        }

        /// <summary>
        /// A null source gives a default `Presence`: Unknown availability and mode, empty messages
        /// and no channels. Messages go through their setters, so the copy's `DisplayMessage` is
        /// rebuilt. Null channels are skipped, and each other channel is copied through its virtual
        /// `Copy`, keeping its subclass. Adding to the new list raises no `Channels` notification.
        /// </summary>
        public static Presence Copy(Presence presence)
        {
            Presence newPresence = new Presence();
            if (presence != null)
            {
                // Copy all presence informationn
                // Note: though we are copying the channels collection, we are actually creating 
                // new instances of all the objects in it
                newPresence.Availability = presence.Availability;
                newPresence.Mode = presence.Mode;
                newPresence.Message = System.String.Copy(presence.Message);
                newPresence.SystemMessage = System.String.Copy(presence.SystemMessage);
                if (presence.Channels != null)
                {
                    foreach (PresenceChannel channel in presence.Channels)
                    {
                        if (channel != null)
                        {
                            newPresence.Channels.Add(channel.Copy());
                        }
                    }
                }
            }
            return newPresence;
        }
        /// <summary>
        /// Returns the open flag of the first IM channel whose normalized contact address matches
        /// the normalized `contact`, ignoring case with invariant culture rules; it returns false
        /// if no channel matches or the list is null.
        /// </summary>
        public bool IsIMChannelAvailable(string contact)
        {

            bool available = false;
            contact = Utility.GetNormalizedIMAddress(contact);
            if (this.Channels != null)
            {
                lock (this.channelLock)
                {
                    foreach (PresenceChannel channel in Channels)
                    {
                        if (channel is IMPresenceChannel)
                        {
                            String imContact = Utility.GetNormalizedIMAddress(channel.ContactAddress);// chat contact  
                            if (imContact.Equals(contact, StringComparison.InvariantCultureIgnoreCase)) {
                                available = channel.IsOpen;
                                break;
                            }
                                
                        }
                    }
                }
             }
            return available;
        }

        /// <summary>
        /// Combines the two texts: only message gives message, only system message gives system
        /// message, and both give "system--message" (for example "Away" and "lunch" give
        /// "Away--lunch"). Both empty gives an empty string.
        /// </summary>
        protected string GetDisplayMessage()
        {
           string result = string.Empty;
            if (message != "" && systemMessage == "")
            {
                result = message;

            }
            else if (message == "" && systemMessage != "")
            {
                result = systemMessage;

            }
            else if (message != "" && systemMessage != "")
            {
                result = String.Format("{0}--{1}", systemMessage, message);
            }
            return result;
        }

        protected void OnPropertyChanged(string info)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Linear scan that returns the first non-null channel of the requested type, or null; it
        /// does not check the subclass, which the typed properties handle with `as`.
        /// </summary>
        protected PresenceChannel GetChannelOfType(PresenceChannelType type)
        {
            PresenceChannel result = null;
            lock (channelLock)
            {
                if (Channels != null)
                {
                    foreach (PresenceChannel channel in Channels)
                    {
                        if (channel != null && channel.Type == type)
                        {
                            result = channel;
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
