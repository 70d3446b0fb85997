using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using SparkManager;
using dorlanix.Log;
using dorlanix.Config;

namespace dorlanix.Info
{
    /// <summary>
    /// Responsible for managing all aspects of this users presence state as well
    /// as the presence state of the contacts in the address book.
    /// </summary>
    public class PresenceManager
    {
        /// <summary>
        /// The priority for what channel presence to report for video.
        /// </summary>
        public const int VIDEO_CHANNEL_PRIORITY = 80;
        /// <summary>
        /// The priority for what channel presence to report for voice.
        /// </summary>
        public const int VOICE_CHANNEL_PRIORITY = 80;
        
        /// <summary>
        /// The priority for what channel presence to report for IM.
        /// </summary>
        public const int IM_CHANNEL_PRIORITY = 80;

        /// <summary>
        /// The priority the application channel for presence should be expressed at.
        /// </summary>
        public const int APPLICATION_CHANNEL_PRIORITY = 10;

        /// <summary>
        /// The tuple contact identifier for the note tuple.
        /// </summary>
        private const string NOTE_TUPLE_CONTACT = "Note";

        /// <summary>
        /// The tuple contact identifier for the location mode tuple.
        /// </summary>
        private const string MODE_TUPLE_CONTACT = "Mode";

        /// <summary>
        /// The one and only instantiation of the ContactsManager class.
        /// </summary>
        private ContactsManager contactsManager;

        /// <summary>
        /// The event fired when presence is updated.
        /// Raised when the manager recieves a LocalUserPresenceEvent.
        /// </summary>
        public event SelfPresenceUpdatedEvent SelfPresenceUpdated;

        /// <summary>
        /// The event fired when presence is updated.
        /// </summary>
        public event PresenceUpdatedEvent PresenceUpdated;

        /// <summary>
        /// Returns whether or not the presence service is enabled.
        /// Presence should not be used unless this value is true.
        /// </summary>
        public bool PresenceEnabled
        {
            get
            {
                return SparkManager.Configuration.Instance.EnablePresence;
            }
        }

        /// <summary>
        /// Stores the value of IsCalculated from the last LocalUserPresenceEvent.
        /// </summary>
        public bool IsCalculated
        {
            get;
            set;
        }

        private PresenceRegistry presenceRegistry = new PresenceRegistry();

        /// <summary>
        /// A collection of presences that we are interested in tracking for changes.
        /// </summary>
        public PresenceRegistry Registry
        {
            get
            {
                return this.presenceRegistry;
            }
        }

        private PresenceQueue presenceQueue = new PresenceQueue();

        /// <summary>
        /// The queue used to subscribe to presence updates from the server.
        /// </summary>
        public PresenceQueue Queue
        {
            get
            {
                return this.presenceQueue;
            }
        }

        public PresenceManager()
        {
            // IsCalculated starts true so the manual availability controls stay disabled until the
            // first LocalUserPresenceEvent reports the real value.
            IsCalculated = true;  // default to true, so that the manual setting UI is disabled until
                                // we receive the first LocalUserPresenceEvent

            // Wire up events
            this.presenceQueue.LimitExceeded += new EventHandler(presenceQueue_LimitExceeded);
            // The queue handlers are attached here and are never detached in Terminate; Terminate
            // disposes the queue instead.
            this.presenceQueue.Processing += new EventHandler(presenceQueue_Processing);
        }

        /// <summary>
        /// Initializes the presence manager.
        /// </summary>
        /// <param name="contactsManager">The manager to handle creating and updating contacts for this user based on presence events.</param>
        /// <returns></returns>
        public bool Initialize(ContactsManager contactsManager)
        {
            if (contactsManager == null)
            {
                throw new ArgumentNullException("contactsManager");
            }

            this.contactsManager = contactsManager;

            // Initialize subscribes to the static message event with no guard, so calling it twice
            // registers the handler twice and every message is then processed twice.
            APIInterface.MessageReceived += new APIInterface.MessageReceivedEventManager(APIInterface_MessageReceived);

            return true;
        }

        /// <summary>
        /// Terminates the presence manager.
        /// </summary>
        public void Terminate()
        {
            // The queue is disposed before the API handler is removed, so a message arriving in
            // between may still reach a disposed queue.
            this.presenceQueue.Dispose();

            // Removal works with a new delegate instance because delegate equality compares target
            // and method.
            APIInterface.MessageReceived -= new APIInterface.MessageReceivedEventManager(APIInterface_MessageReceived);

            DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Terminate");
        }

        /// <summary>
        /// Sets the channel presence for this instance.
        /// </summary>
        /// <param name="channels">Collection of channels to change presence for.</param>
        /// <param name="presence">The Presence object containing the state and message to send.</param>
        public void SetPresence(PresenceChannel[] channels, Presence presence)
        {
            PresenceData data = new PresenceData();
            // A null presence publishes channel elements with an empty message and no person
            // element.
            string message = presence != null ? presence.Message : string.Empty;

            if (channels != null)
            {
                PresenceElement[] channelElements = GetChannelPresenceElements(channels, message);
                // Null means no usable channels, and channelData is then left unset rather than
                // set to an empty array.
                if (channelElements != null)
                    data.channelData = channelElements;

                // Person data is only sent for a manual availability. AutoManage leaves personData
                // unset, and so does a null channels array even when presence is given.
                if (presence != null && presence.Availability != AvailabilityState.AutoManage)
                {
                    PresenceElement person = new PresenceElement();
                    person.message = message;
                    person.state = GetPresenceStateFromStatus(presence.Availability);
                    data.personData = person;
                }
            }

            DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Set Presence [ "
                + (presence != null ? presence.Availability.ToString() : string.Empty) + " ]");

            APIInterface.RequestSetLocalUserPresence(data);
        }

        /// <summary>
        /// Sets the presence for just the IM channel and status message for this instance.
        /// </summary>
        /// <param name="imChannel">The IM channel whose open state is published.</param>
        /// <param name="statusMessage">The status message.</param>
        public void SetIMPresence(IMPresenceChannel imChannel, string statusMessage)
        {
            SendDevicePresence(SparkManager.PresenceChannel.TYPE.IM,
                imChannel.IsOpen ? PresenceState.TYPE.AVAILABLE : PresenceState.TYPE.OFFLINE,
                    statusMessage,
                        PresenceManager.IM_CHANNEL_PRIORITY);

            StringBuilder sb = new StringBuilder();

            sb.Append("PRESENCE : MANAGER : Set IM Presence [ ");
            if (imChannel.IsOpen)
            {
                sb.Append("Online");
            }
            else
            {
                sb.Append("Offline");
            }
            sb.Append(", ");
            sb.Append(statusMessage);
            sb.Append(" ]");

            DorlaNixLogger.LoggerInstance.LogDebugH(sb.ToString());
        }

        /// <summary>
        /// Sets the presence for just the video channel and status message for this instance.
        /// </summary>
        /// <param name="videoChannel">The video channel whose open state is published.</param>
        /// <param name="statusMessage">The status message.</param>
        public void SetVideoPresence(VideoPresenceChannel videoChannel, string statusMessage)
        {
            SendDevicePresence(SparkManager.PresenceChannel.TYPE.VIDEO,
                videoChannel.IsOpen ? PresenceState.TYPE.AVAILABLE : PresenceState.TYPE.OFFLINE,
                    statusMessage,
                        PresenceManager.VIDEO_CHANNEL_PRIORITY);

            StringBuilder sb = new StringBuilder();

            sb.Append("PRESENCE : MANAGER : Set Video Presence [ ");
            if (videoChannel.IsOpen)
            {
                sb.Append("Online");
            }
            else
            {
                sb.Append("Offline");
            }
            sb.Append(", ");
            sb.Append(statusMessage);
            sb.Append(" ]");

            DorlaNixLogger.LoggerInstance.LogDebugH(sb.ToString());
        }

        /// <summary>
        /// Sets the presence for just the video channel for this instance.
        /// </summary>
        /// <param name="isOpen">If true, the channel is open, otherwise closed.</param>
        public void SetVideoPresence(bool isOpen)
        {
            SendDevicePresence(SparkManager.PresenceChannel.TYPE.VIDEO,
                isOpen ? PresenceState.TYPE.AVAILABLE : PresenceState.TYPE.OFFLINE,
                    string.Empty,
                        PresenceManager.VIDEO_CHANNEL_PRIORITY);

            StringBuilder sb = new StringBuilder();

            sb.Append("PRESENCE : MANAGER : Set Video Presence [ ");
            if (isOpen)
            {
                sb.Append("Online");
            }
            else
            {
                sb.Append("Offline");
            }
            sb.Append(" ]");

            DorlaNixLogger.LoggerInstance.LogDebugH(sb.ToString());
        }

        /// <summary>
        /// Sends the final presence message to notify the enterprise presence server
        /// that all of the current presence state for this device should be removed.
        /// </summary>
        public void SendFinalPresence()
        {
            SetLocalUserPresenceRequest request = new SetLocalUserPresenceRequest();
            PresenceData data = new PresenceData();
            request.presence = data;
            // The payload is deliberately empty; isFinal tells the server to drop all presence for
            // this device.
            request.isFinal = true;

            APIInterface.SendMessage(request);
        }

        /// <summary>
        /// Publishes the location mode.
        /// </summary>
        /// <param name="locationMode">Location mode to publish.</param>
        public void PublishLocationMode(PresenceMode locationMode)
        {
            APIInterface.RequestSetPresenceLocationMode(GetLocationMode(locationMode));
            DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Publish Location [ " + locationMode + " ]");
        }

        /// <summary>
        /// Publishes the availability to the network.
        /// </summary>
        /// <param name="availability">Availability to attempt to publish.</param>
        public void PublishAvailability(AvailabilityState availability)
        {
            // Choosing AutoManage switches to calculated presence. Any other value is a manual
            // setting, and IsCalculated reflects that immediately, without waiting for the server.
            IsCalculated = (availability == AvailabilityState.AutoManage);

            // AutoManage has no case in the mapping, so it is sent as state NONE together with the
            // calculated flag.
            APIInterface.RequestSetAvailability(IsCalculated, GetPresenceStateFromAvailability(availability));
            DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Publish Availability [ " + availability + " ]");
        }

        /// <summary>
        /// Publishes a note to the network.
        /// </summary>
        /// <param name="note">Note to attempt to publish.</param>
        public void PublishNote(string note)
        {
            APIInterface.RequestSetPresenceNote(note);
            DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Publish Note [ " + note + " ]");
        }

        /// <summary>
        /// Transforms an array of IM/Voice/Video Controllers into an array of
        /// PresenceElements.
        /// </summary>
        /// <param name="channels">Channels to publish.</param>
        /// <param name="message">The message to include in the presence data elements.</param>
        /// <returns>Channel presence element representations of the controllers.</returns>
        public static PresenceElement[] GetChannelPresenceElements(PresenceChannel[] channels, string message)
        {
            List<PresenceElement> channelElements = new List<PresenceElement>();

            if (channels != null && channels.Length > 0)
            {
                PresenceElement channelElement;
                foreach (PresenceChannel channel in channels)
                {
                    channelElement = new PresenceElement();

                    // Null entries in the channel array are skipped and produce no element.
                    if (channel != null)
                    {
                        channelElement.channel = PresenceManager.GetChannelFromDevice(channel.Type);
                        channelElement.message = message;
                        channelElement.state = channel.IsOpen ? PresenceState.TYPE.AVAILABLE : PresenceState.TYPE.OFFLINE;
                        channelElement.priority = channel.Priority;
                        channelElements.Add(channelElement);
                    }
                }
            }

            if (channelElements.Count > 0)
            {
                return channelElements.ToArray();
            }

            // Callers get null, not an empty array, when no channel survives, including for a null
            // or empty input.
            return null;
        }

        /// <summary>
        /// Transforms the device type into a presence channel value for API calls.
        /// </summary>
        /// <param name="type">Type of channel.</param>
        /// <returns>Value for presence channel.</returns>
        public static SparkManager.PresenceChannel.TYPE GetChannelFromDevice(PresenceChannelType type)
        {
            SparkManager.PresenceChannel.TYPE r = SparkManager.PresenceChannel.TYPE.NONE;

            switch (type)
            {
                case PresenceChannelType.Phone:
                    r = SparkManager.PresenceChannel.TYPE.VOICE;
                    break;
                case PresenceChannelType.IM:
                    r = SparkManager.PresenceChannel.TYPE.IM;
                    break;
                case PresenceChannelType.Video:
                    r = SparkManager.PresenceChannel.TYPE.VIDEO;
                    break;
                default:
                    r = SparkManager.PresenceChannel.TYPE.NONE;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Gets the status of the person from the presence data.
        /// </summary>
        /// <param name="presData">The data to evaluate and return a status out of.</param>
        /// <returns>The person presence so the manager can determine the users current overall availability.</returns>
        public static PersonPresence GetPersonPresenceFromPresenceData(SparkManager.PresenceData presData)
        {
            PersonPresence r = null;
            string systemMessage = string.Empty;
            string note = string.Empty;

            if (presData != null)
            {
                if (presData.personData != null)
                {
                    r = PresenceManager.GetPersonPresenceFromPresenceElement(presData.personData);
                }

                if (presData.channelData != null)
                {
                    foreach (PresenceElement presElement in presData.channelData)
                    {
                        // The last channel element with a non-empty message wins as the note.
                        if (!string.IsNullOrEmpty(presElement.message))
                        {
                            note = presElement.message;
                        }

                        // The first voice or office phone element supplies the person status only
                        // when personData is absent. The system message, however, comes from the
                        // last such element.
                        if ((presElement.channel == SparkManager.PresenceChannel.TYPE.VOICE) ||
                            (presElement.channel == SparkManager.PresenceChannel.TYPE.OFFICEPHONE))
                        {
                            if (r == null)
                            {
                                r = PresenceManager.GetPersonPresenceFromPresenceElement(presElement);
                            }

                            systemMessage = GetSystemMessageFromPhonePresenceState(presElement.state);
                        }
                    }
                }
            }

            // With no usable element, the result is the default offline presence and the gathered
            // note and system message are discarded.
            if (r == null)
            {
                r = PresenceManager.GetPersonPresenceFromPresenceElement(null);
            }
            else
            {
                // populate the system message and note for this person
                r.systemMessage = systemMessage;
                r.note = note;
            }

            return r;
        }

        /// <summary>
        /// Gets a person presenceElement from a presenceElement.
        /// </summary>
        /// <param name="presenceElement">Element to convert.</param>
        /// <returns>Person presence representation.</returns>
        public static PersonPresence GetPersonPresenceFromPresenceElement(PresenceElement presenceElement)
        {
            PersonPresence r = new PersonPresence();
            r.entity = "";
            r.modeIcon = "";
            r.modeLabel = "";
            r.modeType = "";
            r.note = "";
            // Defaults stand for a missing element and for any state not listed below: status
            // "offline" and empty strings elsewhere.
            r.status = "offline";
            r.systemMessage = "";
            r.userId = "";

            if (presenceElement != null)
            {
                switch (presenceElement.state)
                {
                    // UNAVAILABLE, AWAY and BEBACKSOON all map to the same "unavailable" status.
                    case PresenceState.TYPE.UNAVAILABLE:
                    {
                        r.status = "unavailable";
                        break;
                    }
                    case PresenceState.TYPE.AWAY:
                    case PresenceState.TYPE.BEBACKSOON:
                    {
                        r.status = "unavailable";
                        break;
                    }
                    case PresenceState.TYPE.ONPHONE:
                    case PresenceState.TYPE.INCONFERENCE:
                    case PresenceState.TYPE.BUSY:
                    case PresenceState.TYPE.DNDEXTNO:
                    case PresenceState.TYPE.DND:
                    case PresenceState.TYPE.ACWINQ:
                    case PresenceState.TYPE.DNDINQ:
                    {
                        r.status = "busy";
                        break;
                    }
                    case PresenceState.TYPE.OUTOFOFFICE:
                    case PresenceState.TYPE.EXTENDEDAWAY:
                    {
                        r.status = "out-of-office";
                        break;
                    }
                    case PresenceState.TYPE.NONE:
                    case PresenceState.TYPE.OFFLINE:
                    case PresenceState.TYPE.TERMINATED:
                    case PresenceState.TYPE.UNKNOWN:
                    {
                        r.status = "offline";
                        break;
                    }
                    case PresenceState.TYPE.AVAILABLE:
                    {
                        r.status = "available";
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Gets the device presence from the presence element.
        /// </summary>
        /// <param name="presElement">The element to convert to a device presence.</param>
        /// <returns>The device presence that corresponds to the data in the presence element.</returns>
        public static SparkManager.DevicePresence GetDevicePresenceFromPresenceElement(PresenceElement presElement)
        {
            SparkManager.DevicePresence r = new SparkManager.DevicePresence();
            r.activity = "";
            r.contact = "";
            r.deviceClass = "";
            r.extendedState = "";
            r.id = "";
            r.modeType = "";
            r.normalizedState = "";
            // Any state not listed below keeps "closed" with no activity. OFFICEPHONE, PEOPLE and
            // other channels leave deviceClass empty.
            r.status = "closed";

            if (presElement != null)
            {
                switch (presElement.channel)
                {
                    case SparkManager.PresenceChannel.TYPE.VOICE:
                    {
                        r.deviceClass = "phone";
                        break;
                    }
                    case SparkManager.PresenceChannel.TYPE.IM:
                    {
                        r.deviceClass = "enterprise IM";
                        break;
                    }
                    case SparkManager.PresenceChannel.TYPE.VIDEO:
                    {
                        r.deviceClass = "video";
                        break;
                    }
                }

                switch (presElement.state)
                {
                    case PresenceState.TYPE.NONE:
                    case PresenceState.TYPE.AWAY:
                    case PresenceState.TYPE.BEBACKSOON:
                    case PresenceState.TYPE.UNAVAILABLE:
                    case PresenceState.TYPE.TERMINATED:
                    case PresenceState.TYPE.UNKNOWN:
                    {
                        r.status = "closed";
                        r.activity = "away";
                        break;
                    }
                    case PresenceState.TYPE.ONPHONE:
                    case PresenceState.TYPE.INCONFERENCE:
                    case PresenceState.TYPE.BUSY:
                    {
                        r.status = "closed";
                        r.activity = "on-the-phone";
                        break;
                    }
                    case PresenceState.TYPE.OUTOFOFFICE:
                    case PresenceState.TYPE.EXTENDEDAWAY:
                    {
                        r.status = "closed";
                        break;
                    }
                    case PresenceState.TYPE.OFFLINE:
                    {
                        r.status = "closed";
                        break;
                    }
                    case PresenceState.TYPE.AVAILABLE:
                    {
                        r.status = "open";
                        break;
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Gets a collection of device presences from presence data.
        /// </summary>
        /// <param name="presData">Presence data to convert.</param>
        /// <returns>Collection of device presences that represent the presence data.</returns>
        public static List<SparkManager.DevicePresence> GetDevicePresenceFromPresenceData(PresenceData presData)
        {
            // The list holds one converted device presence per channel element; the first office
            // phone element contributes IM, video and voice entries and ends the list.
            List<SparkManager.DevicePresence> r = new List<SparkManager.DevicePresence>();

            if (presData != null)
            {
                if (presData.channelData != null)
                {
                    foreach (PresenceElement channel in presData.channelData)
                    {
                        if (channel != null)
                        {
                            // the office phone channel stands for phone, IM and video at once
                            if (channel.channel == SparkManager.PresenceChannel.TYPE.OFFICEPHONE)
                            {
                                PresenceElement voice = new PresenceElement();
                                voice.message = channel.message;
                                voice.priority = channel.priority;
                                voice.state = channel.state;
                                voice.channel = SparkManager.PresenceChannel.TYPE.IM;
                                r.Add(PresenceManager.GetDevicePresenceFromPresenceElement(voice));

                                voice.channel = SparkManager.PresenceChannel.TYPE.VIDEO;
                                r.Add(PresenceManager.GetDevicePresenceFromPresenceElement(voice));

                                voice.channel = SparkManager.PresenceChannel.TYPE.VOICE;
                                r.Add(PresenceManager.GetDevicePresenceFromPresenceElement(voice));

                                voice.channel = SparkManager.PresenceChannel.TYPE.PEOPLE;
                                break;
                            }
                            else
                            {
                                r.Add(PresenceManager.GetDevicePresenceFromPresenceElement(channel));
                            }
                        }
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Gets a presence state from a presence status.
        /// </summary>
        /// <param name="status">Status of the user.</param>
        /// <returns>Presence state conversated from the status.</returns>
        public static PresenceState.TYPE GetPresenceStateFromStatus(AvailabilityState status)
        {
            // AutoManage and any other unmapped availability yield UNKNOWN here, unlike
            // GetPresenceStateFromAvailability, which yields NONE.
            PresenceState.TYPE r = PresenceState.TYPE.UNKNOWN;

            switch (status)
            {
                case AvailabilityState.Available:
                {
                    r = PresenceState.TYPE.AVAILABLE;
                    break;
                }
                case AvailabilityState.Unavailable:
                {
                    r = PresenceState.TYPE.UNAVAILABLE;
                    break;
                }
                case AvailabilityState.Busy:
                {
                    r = PresenceState.TYPE.BUSY;
                    break;
                }
                case AvailabilityState.Offline:
                {
                    r = PresenceState.TYPE.OFFLINE;
                    break;
                }
                case AvailabilityState.OutOfOffice:
                {
                    // Out of office maps to EXTENDEDAWAY here but to OUTOFOFFICE in
                    // GetPresenceStateFromAvailability, so the two publish paths send different
                    // states.
                    r = PresenceState.TYPE.EXTENDEDAWAY;
                    break;
                }
            }

            return r;
        }

        /// <summary>
        /// Gets the system message based on the presence of the phone.
        /// </summary>
        /// <param name="presenceState">The phones current presence state.</param>
        /// <returns>System message that should be displayed based on the phone's presence.</returns>
        public static string GetSystemMessageFromPhonePresenceState(PresenceState.TYPE presenceState)
        {
            // This needs a running WPF Application. FindResource throws when a key is missing, so
            // these resource keys must exist.
            System.Windows.Application app = System.Windows.Application.Current;
            string systemMessage = string.Empty;

            switch (presenceState)
            {
                case SparkManager.PresenceState.TYPE.AWAY:
                case SparkManager.PresenceState.TYPE.BEBACKSOON:
                    systemMessage = app.FindResource("String_LabelAway").ToString();
                    break;
                case SparkManager.PresenceState.TYPE.ONPHONE:
                    systemMessage = app.FindResource("String_LabelOnACall").ToString();
                    break;
                case SparkManager.PresenceState.TYPE.INCONFERENCE:
                    systemMessage = app.FindResource("String_LabelInAConference").ToString();
                    break;
                case SparkManager.PresenceState.TYPE.DND:
                case SparkManager.PresenceState.TYPE.DNDINQ:
                    systemMessage = app.FindResource("String_LabelInAMeeting").ToString();
                    break;
                default:
                    break;
            }

            return systemMessage;
        }

        /// <summary>
        /// Gets the location mode API string for a presence mode.
        /// </summary>
        /// <param name="locationMode">Location mode to convert.</param>
        /// <returns>String that represents the location mode to be passed into an API.</returns>
        public static LocationMode.TYPE GetLocationMode(PresenceMode locationMode)
        {
            // PresenceMode values without a case, including Unknown, map to UNKNOWN.
            LocationMode.TYPE r = LocationMode.TYPE.UNKNOWN;

            switch (locationMode)
            {
                case PresenceMode.Office:
                    {
                        r = LocationMode.TYPE.OFFICE;
                        break;
                    }
                case PresenceMode.Home:
                    {
                        r = LocationMode.TYPE.HOME;
                        break;
                    }
                case PresenceMode.Mobile:
                    {
                        r = LocationMode.TYPE.MOBILE;
                        break;
                    }
                case PresenceMode.Travel:
                    {
                        r = LocationMode.TYPE.TRAVEL;
                        break;
                    }
            }

            return r;
        }

        /// <summary>
        /// Sets the location mode based on the passed in location mode string.
        /// </summary>
        /// <param name="locationMode">Location mode to convert.</param>
        /// <returns>Location mode enum representing the text.</returns>
        public static PresenceMode GetLocationMode(LocationMode.TYPE locationMode)
        {
            PresenceMode r = PresenceMode.Unknown;

            switch (locationMode)
            {
                case LocationMode.TYPE.OFFICE:
                    {
                        r = PresenceMode.Office;
                        break;
                    }
                case LocationMode.TYPE.HOME:
                    {
                        r = PresenceMode.Home;
                        break;
                    }
                case LocationMode.TYPE.MOBILE:
                    {
                        r = PresenceMode.Mobile;
                        break;
                    }
                case LocationMode.TYPE.TRAVEL:
                    {
                        r = PresenceMode.Travel;
                        break;
                    }
            }

            return r;
        }

        /// <summary>
        /// Publishes the presence of a single channel for this device.
        /// </summary>
        /// <param name="channel">The channel to publish.</param>
        /// <param name="state">The state of the channel.</param>
        /// <param name="message">The message to publish with the channel.</param>
        /// <param name="priority">The priority of the channel.</param>
        private void SendDevicePresence(SparkManager.PresenceChannel.TYPE channel, PresenceState.TYPE state, string message, int priority)
        {
            // A single channel element is sent with no personData, so these calls change one
            // channel without touching overall availability.
            PresenceElement[] channelElements = new PresenceElement[1];
            channelElements[0] = new PresenceElement();
            channelElements[0].channel = channel;
            channelElements[0].message = message;
            channelElements[0].priority = priority;
            channelElements[0].state = state;

            PresenceData data = new PresenceData();
            data.channelData = channelElements;

            APIInterface.RequestSetLocalUserPresence(data);
        }

        /// <summary>
        /// Builds the presence channels out of the presence data.
        /// </summary>
        /// <param name="presenceData">The presence data to evaluate.</param>
        /// <param name="note">Receives the note found in the presence data.</param>
        /// <param name="systemMessage">Receives the system message based on the phone channel.</param>
        /// <returns>The channels contained in the presence data.</returns>
        public static List<PresenceChannel> GetPresenceChannelsFromPresenceData(PresenceData presenceData, ref string note, ref string systemMessage)
        {
            List<PresenceChannel> channels = new List<PresenceChannel>();
            string channelMessage = string.Empty;
            bool noteFound = false;

            if (presenceData != null && presenceData.channelData != null)
            {
                PhonePresenceChannel phoneChannel;
                IMPresenceChannel imChannel;
                VideoPresenceChannel videoChannel;
                foreach (PresenceElement element in presenceData.channelData)
                {
                    if (element == null)
                    {
                        continue;
                    }

                    switch (element.channel)
                    {
                        case SparkManager.PresenceChannel.TYPE.VOICE:
                            {
                                phoneChannel = new PhonePresenceChannel();
                                phoneChannel.PhoneState = GetPhoneState(element.state);
                                phoneChannel.Priority = element.priority;
                                phoneChannel.ContactAddress = element.contact;
                                // With several voice elements, the last one decides the system
                                // message.
                                systemMessage = GetSystemMessageFromPhonePresenceState(element.state);
                                channels.Add(phoneChannel);
                                break;
                            }
                        case SparkManager.PresenceChannel.TYPE.IM:
                        case SparkManager.PresenceChannel.TYPE.PEOPLE:
                            {
                                imChannel = new IMPresenceChannel();
                                imChannel.StatusMessage = element.message;
                                imChannel.Priority = element.priority;
                                imChannel.IsOpen = IsIMChannelOpen(element.state);
                                imChannel.ContactAddress = element.contact;
                                // The first IM or video element sets channelMessage even when its
                                // message is empty. A later element replaces it only with a
                                // non-empty message, or when nothing has been kept yet. For
                                // example, IM "" followed by video "Lunch" keeps "Lunch".
                                if (!string.IsNullOrEmpty(element.message) || string.IsNullOrEmpty(channelMessage))
                                {
                                    channelMessage = element.message;
                                }
                                channels.Add(imChannel);
                                break;
                            }
                        case SparkManager.PresenceChannel.TYPE.VIDEO:
                            {
                                videoChannel = new VideoPresenceChannel();
                                videoChannel.Priority = element.priority;
                                videoChannel.IsOpen = IsVideoChannelOpen(element.state);
                                videoChannel.ContactAddress = element.contact;
                                if (!string.IsNullOrEmpty(element.message) || string.IsNullOrEmpty(channelMessage))
                                {
                                    channelMessage = element.message;
                                }
                                channels.Add(videoChannel);
                                break;
                            }
                        case SparkManager.PresenceChannel.TYPE.APPLICATION:
                            {
                                // contact is dereferenced without a null check for APPLICATION
                                // elements. Only the "Note" tuple is read here; the "Mode" tuple
                                // is read by GetLocationModeFromChannels.
                                if (element.contact.Equals(NOTE_TUPLE_CONTACT))
                                {
                                    note = element.message;
                                    noteFound = true;
                                }
                                break;
                            }
                        default:
                            {
                                DorlaNixLogger.LoggerInstance.LogWarn("PRESENCE : MANAGER : Unsupported channel: " + element.channel);
                                break;
                            }
                    }
                }
            }

            // An explicit note tuple always wins, even when it is empty; the channel message is
            // used only when no note tuple was present.
            if (!noteFound && !string.IsNullOrEmpty(channelMessage))
            {
                note = channelMessage;
            }

            return channels;
        }

        /// <summary>
        /// Gets the phone state from a presence state.
        /// </summary>
        /// <param name="presenceState">Presence state to convert.</param>
        /// <returns>The phone state.</returns>
        public static PhoneState GetPhoneState(PresenceState.TYPE presenceState)
        {
            PhoneState r = PhoneState.Unknown;

            switch (presenceState)
            {
                case PresenceState.TYPE.ONPHONE:
                    r = PhoneState.OnThePhone;
                    break;
                case PresenceState.TYPE.INCONFERENCE:
                    r = PhoneState.InAConference;
                    break;
                case PresenceState.TYPE.NONE:
                case PresenceState.TYPE.UNKNOWN:
                    r = PhoneState.Unknown;
                    break;
                // Every state not listed, including AVAILABLE and OFFLINE, counts as on hook.
                default:
                    r = PhoneState.OnHook;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Returns whether the IM channel is open for a presence state.
        /// </summary>
        /// <param name="presenceState">Presence state to evaluate.</param>
        /// <returns>True if the IM channel is open.</returns>
        public static bool IsIMChannelOpen(PresenceState.TYPE presenceState)
        {
            bool r = false;

            // States not listed, such as ONPHONE or OUTOFOFFICE, leave the IM channel closed.
            switch (presenceState)
            {
                case PresenceState.TYPE.OFFLINE:
                case PresenceState.TYPE.UNAVAILABLE:
                case PresenceState.TYPE.TERMINATED:
                    r = false;
                    break;
                case PresenceState.TYPE.AVAILABLE:
                case PresenceState.TYPE.AWAY:
                case PresenceState.TYPE.BEBACKSOON:
                case PresenceState.TYPE.BUSY:
                    r = true;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Returns whether the video channel is open for a presence state.
        /// </summary>
        /// <param name="presenceState">Presence state to evaluate.</param>
        /// <returns>True if the video channel is open.</returns>
        public static bool IsVideoChannelOpen(PresenceState.TYPE presenceState)
        {
            bool r = false;

            // Unlike IM, BUSY and AWAY leave video closed while ONPHONE and INCONFERENCE open it.
            switch (presenceState)
            {
                case PresenceState.TYPE.OFFLINE:
                case PresenceState.TYPE.UNAVAILABLE:
                case PresenceState.TYPE.TERMINATED:
                    r = false;
                    break;
                case PresenceState.TYPE.AVAILABLE:
                case PresenceState.TYPE.ONPHONE:
                case PresenceState.TYPE.INCONFERENCE:
                    r = true;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Gets the availability from a presence state.
        /// </summary>
        /// <param name="presenceState">Presence state to convert.</param>
        /// <returns>The availability for the presence state.</returns>
        public static AvailabilityState GetAvailabilityFromPresenceState(PresenceState.TYPE presenceState)
        {
            AvailabilityState r = AvailabilityState.Offline;

            switch (presenceState)
            {
                case PresenceState.TYPE.AWAY:
                case PresenceState.TYPE.BEBACKSOON:
                case PresenceState.TYPE.UNAVAILABLE:
                    r = AvailabilityState.Unavailable;
                    break;
                case PresenceState.TYPE.ONPHONE:
                case PresenceState.TYPE.INCONFERENCE:
                case PresenceState.TYPE.BUSY:
                case PresenceState.TYPE.DNDEXTNO:
                case PresenceState.TYPE.DND:
                case PresenceState.TYPE.ACWINQ:
                case PresenceState.TYPE.DNDINQ:
                    r = AvailabilityState.Busy;
                    break;
                case PresenceState.TYPE.OUTOFOFFICE:
                case PresenceState.TYPE.EXTENDEDAWAY:
                    r = AvailabilityState.OutOfOffice;
                    break;
                case PresenceState.TYPE.NONE:
                case PresenceState.TYPE.OFFLINE:
                case PresenceState.TYPE.TERMINATED:
                case PresenceState.TYPE.UNKNOWN:
                    r = AvailabilityState.Offline;
                    break;
                case PresenceState.TYPE.AVAILABLE:
                    r = AvailabilityState.Available;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Gets the location mode from the mode tuple of the channels.
        /// </summary>
        /// <param name="channels">Channels to search.</param>
        /// <returns>The location mode found, or unknown.</returns>
        public static PresenceMode GetLocationModeFromChannels(IEnumerable<PresenceElement> channels)
        {
            PresenceMode r = PresenceMode.Unknown;

            if (channels != null)
            {
                foreach (PresenceElement channel in channels)
                {
                    // The last matching Mode tuple wins. A null element or a null contact on an
                    // APPLICATION element throws.
                    if (channel.channel == SparkManager.PresenceChannel.TYPE.APPLICATION && channel.contact.Equals(MODE_TUPLE_CONTACT))
                    {
                        r = GetLocationMode(channel.mode);
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Helper method that sends returns the availability based on the presence state.
        /// </summary>
        /// <param name="EState">Presence state to convert.</param>
        /// <returns>Availability based on the state passed in.</returns>
        public static SparkManager.PresenceState.TYPE GetPresenceStateFromAvailability(AvailabilityState eState)
        {
            SparkManager.PresenceState.TYPE state = SparkManager.PresenceState.TYPE.NONE;

            switch (eState)
            {
                case AvailabilityState.Available:
                    state = SparkManager.PresenceState.TYPE.AVAILABLE;
                    break;
                case AvailabilityState.Busy:
                    state = SparkManager.PresenceState.TYPE.BUSY;
                    break;
                case AvailabilityState.Unavailable:
                    state = SparkManager.PresenceState.TYPE.UNAVAILABLE;
                    break;
                case AvailabilityState.OutOfOffice:
                    state = SparkManager.PresenceState.TYPE.OUTOFOFFICE;
                    break;
                case AvailabilityState.Offline:
                    // Offline is published as TERMINATED rather than OFFLINE, and AutoManage falls
                    // through to NONE.
                    state = SparkManager.PresenceState.TYPE.TERMINATED;
                    break;
            }

            return state;
        }

        /// <summary>
        /// Updates the contact if the presence data is targeted for them.
        /// </summary>
        /// <param name="presData">The presence data to update the contact from.</param>
        private void UpdateContact(PresenceData presData)
        {
            if (this.contactsManager != null)
            {
                if (presData == null)
                {
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Could not update presence because the presence data was empty.");
                    return;
                }

                // SignalProtocol 0 selects how the local user's own handle is found below: the
                // E.164 number from the launch pad when true, the configured IM user name
                // otherwise. The choice only affects whether this update is treated as self
                // presence.
                bool o11 = (UserConfigManager.AppData.SignalProtocol == 0);

                bool isSelf = false;
                Contact contact = null;
                int contactId = presData.contactId;
                string payloadUserId = PresenceRegistry.NormalizeHandle(presData.userId);
                string contactUserId = "";

                // A contactId of -1 marks presence for a contact the contact manager has no id
                // for, so the contact is matched by normalized presence address instead. The first
                // contact whose normalized address equals the payload's normalized user id wins,
                // and contacts with a blank presence address are skipped.
                if (contactId == -1)
                {
                    // this is a message for a contact that "doesn't exist" in the
                    // contact manager, so see if the userId for this contact used in
                    // a presence subscription matches the userId in the payload
                    foreach (Contact possibleContact in this.contactsManager.Contacts)
                    {
                        if (!string.IsNullOrWhiteSpace(possibleContact.PresenceAddress))
                        {
                            contactUserId = PresenceRegistry.NormalizeHandle(possibleContact.PresenceAddress);
                            if (contactUserId == payloadUserId)
                            {
                                contact = possibleContact;
                                break;
                            }
                            else
                            {
                                // Reset so that, if no contact matches, contactUserId is left
                                // empty rather than holding the last non-matching address.
                                contactUserId = "";
                            }
                        }
                    }
                }
                else
                {
                    // this is a message about a contact that "does exist" in the
                    // contact manager, so simply look up the contact based on the
                    // contact ID in the payload
                    contact = this.contactsManager.GetContact(contactId);
                    // GetContact is dereferenced here before the null check below, so that check
                    // only guards the -1 lookup path.
                    contactUserId = PresenceRegistry.NormalizeHandle(contact.PresenceAddress);
                }

                if (contact == null)
                {
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Presence was received for [ userId = "
                        + payloadUserId
                        + ", contactId = "
                        + contactId
                        + " ] but the contact is not in the contact manager."
                        );
                    return;
                }

                // Presence for a stored contact (positive Id) is applied only when it is a
                // favorite or came from a search; any other stored contact is logged and dropped.
                // Contacts with Id 0 or below always pass this filter.
                if ((contact.Id > 0) && 
                    !contact.Favorite && 
                    (contact.SearchID == null)
                    )
                {
                    DorlaNixLogger.LoggerInstance.LogWarn("PRESENCE : MANAGER : Presence was received for [ userId = "
                        + payloadUserId
                        + ", contactId = "
                        + contactId
                        + " ] but the contact is not a favorite, so presence data was ignored."
                        );
                    return;
                }

                DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Received presence for [ handle = "
                    + contactUserId
                    + ", contactId = "
                    + contactId
                    + " ]"
                    );

                string selfNormalizedUserId = "";
                if (o11)
                {
                    selfNormalizedUserId = PresenceRegistry.NormalizeHandle(WindowLaunchPad.GetInstance().m_selfE164);
                }
                else
                {
                    selfNormalizedUserId = PresenceRegistry.NormalizeHandle(SparkManager.Configuration.Instance.InstantMsgUserName);
                }
                // Both sides are normalized by PresenceRegistry.NormalizeHandle, so the handle
                // formats must agree for a contact to be recognised as the local user.
                isSelf = (contactUserId == selfNormalizedUserId);

                string note = string.Empty;
                string systemMessage = string.Empty;
                List<PresenceChannel> presenceChannels = GetPresenceChannelsFromPresenceData(presData, ref note, ref systemMessage);
                // Under H.323 the contact's IM handles are rebuilt from this payload. Non-IM
                // numbers are kept, every IM handle is dropped, and one IM handle is added for
                // each IM channel element that carries a vendor class. With no such elements the
                // contact ends up with no IM handles at all.
                if (EndpointManager.UsingH323
                    && (presData.channelData != null)
                    )
                {
                    // keep the contact's non-IM handles
                    Collection<ContactNumber> numbers = new Collection<ContactNumber>();
                    if (contact.Numbers != null)
                    {
                        foreach (ContactNumber contactNumber in contact.Numbers)
                        {
                            if (Contact.IsIMHandle(contactNumber) == false)
                            {
                                numbers.Add(contactNumber);
                            }
                        }
                    }

                    // while we are here...add in IM numbers regardless of locally managed or not
                    foreach (PresenceElement channel in presData.channelData)
                    {
                        // Elements whose vendor class is _NONE are skipped, so only vendor-tagged
                        // IM channels become contact numbers.
                        if ((channel.vClass != VendorClass.TYPE._NONE) &&
                            (channel.channel == SparkManager.PresenceChannel.TYPE.IM))
                        {
                            ContactNumber imNumber = new ContactNumber();
                            imNumber.data = Utility.GetNormalizedIMAddress(channel.contact);
                            imNumber.type = ContactNumberType.TYPE.IM;
                            imNumber.favorite = string.Empty;
                            imNumber.favPos = string.Empty;
                            imNumber.fnKey = string.Empty;
                            imNumber.shortForm = string.Empty;
                            imNumber.speedDial = false;

                            // CISCO and OVERRIDE both map to the AIM subtype and SIPS to SIPS. Any
                            // other vendor class leaves handleSubtype at its default.
                            switch (channel.vClass)
                            {
                                case VendorClass.TYPE.CISCO:
                                case VendorClass.TYPE.OVERRIDE:
                                    {
                                        imNumber.handleSubtype = SparkManager.HandleSubtype.TYPE.AIM;
                                        break;
                                    }
                                case VendorClass.TYPE.SIPS:
                                    {
                                        imNumber.handleSubtype = SparkManager.HandleSubtype.TYPE.SIPS;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            numbers.Add(imNumber);
                        }
                    }

                    // update numbers
                    contact.Numbers = numbers;
                }

                // -------- BROADCAST UPDATE OF CONTACT TO SUBSCRIBERS -----------
                AvailabilityState availability = AvailabilityState.Offline;
                // PresenceReceived records whether person data arrived. Without it the contact is
                // shown Offline even if some channels report open.
                if (presData.personData != null)
                {
                    availability = GetAvailabilityFromPresenceState(presData.personData.state);
                    contact.PresenceReceived = true;
                }
                else
                {
                    availability = AvailabilityState.Offline;
                    contact.PresenceReceived = false;
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Presence state for [ userId = "
                        + payloadUserId
                        + ", contactId = "
                        + contactId
                        + " ] could not be determined because the person data was missing.");
                }

                PresenceMode locationMode = PresenceManager.GetLocationModeFromChannels(presData.channelData);

                // Subscribers are notified before the contact object itself is updated, so
                // handlers see the old values on the Contact and the new ones only in the event
                // args.
                if (this.PresenceUpdated != null)
                {
                    PresenceUpdatedEventArgs e = new PresenceUpdatedEventArgs(availability, presenceChannels, locationMode, note, systemMessage);
                    // The raw userId from the payload is passed here, not the normalized one.
                    this.PresenceUpdated(presData.contactId, presData.userId, e);
                }

                contact.UpdateAvailability(availability);
                contact.UpdateNote(note);
                contact.UpdateSystemMessage(systemMessage);
                contact.UpdateLocationMode(locationMode);
                contact.Presence.UpdatePresenceChannels(new Collection<PresenceChannel>(presenceChannels));

                if (isSelf)
                {
                    DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : MANAGER : Contact [ handle = "
                        + contactUserId
                        + " ] also matches self [ handle = "
                        + selfNormalizedUserId
                        + " ], updating self presence."
                        );

                    // For the local user's own contact entry, the launch pad's self presence is
                    // replaced with this contact's presence object, and the self view is
                    // refreshed.
                    WindowLaunchPad.GetInstance().SelfPresence = contact.Presence;
                    WindowLaunchPad.GetInstance().UpdateSelfPresence();
                }
            }
            else
            {
                DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER: Presence was received for [ userId = "
                    + presData.userId
                    + ", contactId = "
                    + presData.contactId
                    + " ], but contact manager was offline.");
            }
        }

        /// <summary>
        /// Handle the presence update event from the API.
        /// </summary>
        /// <param name="message">Received message from the API.</param>
        private void APIInterface_MessageReceived(object message)
        {
            if (message is LocalUserPresenceEvent)
            {
                LocalUserPresenceEvent lupe = (LocalUserPresenceEvent)message;

                // IsCalculated is taken before the person data check below, so it is updated even
                // when the event is then dropped for missing person data.
                IsCalculated = lupe.presence.isCalculated;

                string note = string.Empty;
                string systemMessage = string.Empty;
                List<PresenceChannel> channels = PresenceManager.GetPresenceChannelsFromPresenceData(lupe.presence, ref note, ref systemMessage);
                AvailabilityState availability = AvailabilityState.Offline;

                if (lupe.presence.personData != null)
                {
                    availability = GetAvailabilityFromPresenceState(lupe.presence.personData.state);
                }
                else
                {
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Local User Presence Event received, " +
                        "but person data was missing so it was ignored.");
                    // Self presence is never raised without person data; unlike contact updates,
                    // there is no fallback to Offline here.
                    return;
                }

                PresenceMode locationMode = PresenceManager.GetLocationModeFromChannels(lupe.presence.channelData);
                if (this.SelfPresenceUpdated != null)
                {
                    this.SelfPresenceUpdated(new PresenceUpdatedEventArgs(availability, channels, locationMode, note, systemMessage));
                }
            }
            else if (message is UnsubscribeSearchResultPresenceResponse)
            {
                UnsubscribeSearchResultPresenceResponse response = (UnsubscribeSearchResultPresenceResponse)message;

                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Unsubscribe failed.");
                }
            }
            else if (message is SubscribeSearchResultPresenceResponse)
            {
                SubscribeSearchResultPresenceResponse response = (SubscribeSearchResultPresenceResponse)message;

                if (response.statusCode != ReturnCode.SUCCESS)
                {
                    DorlaNixLogger.LoggerInstance.LogError("PRESENCE : MANAGER : Subscribe failed.");
                }
            }
            else if (message is PresenceEvent)
            {
                PresenceEvent pe = (PresenceEvent)message;
                if (pe.presData != null && pe.presData.Length > 0)
                {
                    foreach (PresenceData presData in pe.presData)
                    {
                        // UpdateContact runs for every entry, including ones that also go to the
                        // search notification below. An entry for an unknown contact is logged as
                        // an error there, then still forwarded.
                        UpdateContact(presData);

                        // Only entries with no contact id at all (not specified and -1) are
                        // treated as search result presence.
                        if (presData.contactIdSpecified == false
                            && presData.contactId == -1)
                        {
                            // non local contact which maps to an LDAP search result contact...
                            this.contactsManager.NotifySearchPresenceUpdated(presData);
                        }
                    }
                }
            }
            else if (message is PresenceUnsubscribedEvent)
            {
                PresenceUnsubscribedEvent pue = (PresenceUnsubscribedEvent)message;

                // Both "sips:" and "sip:" prefixes are stripped. "sips:" is removed first, because
                // removing "sip:" first would not match inside "sips:" and the "s" would be left
                // behind.
                string normalizedUid = pue.uid.Replace("sips:", "").Replace("sip:", "");

                // A uid containing "list-" anywhere is treated as a contact list subscription.
                // Returning here skips both clearing a contact and notifying the queue.
                if (normalizedUid.Contains("list-"))
                {
                    // ignore if this is a contact list unsubscribe
                    return;
                }

                foreach (Contact c in this.contactsManager.Contacts)
                {
                    // Only the first contact whose presence address or IM address equals the
                    // normalized uid is cleared. Other contacts sharing that address keep their
                    // presence.
                    if ((c.PresenceAddress == PresenceRegistry.NormalizeHandle(normalizedUid)) ||
                        (c.IMAddress == PresenceRegistry.NormalizeHandle(normalizedUid)))
                    {
                        c.ClearPresence();
                        break;
                    }
                }
                // The queue is told of the unsubscribe even when no contact matched.
                this.presenceQueue.NotifyUnsubscribe(PresenceRegistry.NormalizeHandle(normalizedUid));
            }
        }

        void presenceQueue_Processing(object sender, EventArgs e)
        {
            // Queue events may arrive off the UI thread, so the notification view model is touched
            // only through the dispatcher. Invoke blocks the raising thread until the UI work
            // completes.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                // Once the queue is processing again, any roster-limit notice still shown is
                // removed.
                dorlanix.ViewModel.WindowLaunchPadViewModel.GetInstance().RemoveNotificationsByType(dorlanix.ViewModel.UserControlNotificationViewModel.NotificationTypes.ROSTER_LIMIT_REACHED);
            }));
        }

        void presenceQueue_LimitExceeded(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                // The notice is keyed by ROSTER_LIMIT_REACHED so that presenceQueue_Processing can
                // remove it by type.
                dorlanix.ViewModel.WindowLaunchPadViewModel.GetInstance().AddSmallSizedNotification(dorlanix.Utility.GetResourceString("String_MessageRosterLimitReached"), "", dorlanix.ViewModel.UserControlNotificationViewModel.NotificationTypes.ROSTER_LIMIT_REACHED);
            }));
        }
    }
}
