/*
 * Tracks one instant-message conversation between the current user and one or more remote users,
 * and turns the calls it gets into events for listeners. Callers pass in messages, contact data,
 * participant lists and states, and each method records the change and raises the matching event.
 * The contact map holds one contact per participant: in single-user mode the Contact setter
 * rebuilds it, while UpdateParticipants replaces it outright. EndSession also runs from
 * SetRemoteState when the local user's own ENDED state arrives, and after that later EndSession
 * calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class InstantMessageSession
    {
        #region Members

        protected string sessionId;
        protected string remoteUser;
        protected string currentUser;
        protected string friendlyName;

        protected InstantMessageSessionState.TYPE localState;
        protected InstantMessageSessionState.TYPE remoteState;

        protected bool incoming;

        protected bool isMultiUser;
        /// <summary>
        /// Set by SetRemoteState once the local user's own ENDED state arrives; while true,
        /// EndSession returns at once.
        /// </summary>
        protected bool isEndedRemotely;

        /// <summary>
        /// Starts as an empty contact, so Contact is not null before a match is set.
        /// </summary>
        protected dorlanix.Info.Contacts.Contact matchedContact = new dorlanix.Info.Contacts.Contact();

        #endregion

        #region Events

        public event EventHandler<FilePublishingEventArgs> FilePublishing;
        public event EventHandler<FilePublishedEventArgs> FilePublished;

        public event SessionStateChangedEvent SessionLocalStateChanged;
        public event SessionStateChangedEvent SessionRemoteStateChanged;
        public event SessionStateChangedEvent SessionEnded;

        public event InstantMessageEvent InstantMessageReceived;
        public event InstantMessageEvent InstantMessageSent;
        public event InstantMessageEvent InstantMessageDelivered;

        public event ContactUpdatedEvent ContactUpdated;
        public event ParticipantsUpdatedEvent ParticipantsUpdated;

        public delegate void SessionStateChangedEvent(SessionStateChangedEventArgs args);
        public delegate void InstantMessageEvent(InstantMessageSession session, InstantMessageEventArgs args);
        public delegate void ContactUpdatedEvent(String userId, dorlanix.Info.Contacts.Contact contact);
        public delegate void ParticipantsUpdatedEvent(Dictionary<String, dorlanix.Info.Contacts.Contact> participants,
                                                        IEnumerable<String> updatedParticipants);

        #endregion

        #region Properties

        public String SessionId
        {
            get
            {
                return this.sessionId;
            }
            private set
            {
                this.sessionId = value;
            }
        }

        public String RemoteUser
        {
            get
            {
                return this.remoteUser;
            }
        }

        public String CurrentUser 
        {
            get 
            {
                return this.currentUser;
            }
        }

        public String FriendlyName
        {
            get
            {
                return this.friendlyName;
            }
        }


        public InstantMessageSessionState.TYPE LocalState
        {
            get
            {
                return this.localState;
            }
            // Raises SessionLocalStateChanged only on a real change, with an empty sender id;
            // assigning the current value again does nothing.
            set
            {
                if (this.localState != value)
                {
                    this.localState = value;

                    if (this.SessionLocalStateChanged != null)
                    {
                        this.SessionLocalStateChanged(new SessionStateChangedEventArgs(String.Empty, value, this));
                    }
                }
            }
        }


        public InstantMessageSessionState.TYPE RemoteState
        {
            get
            {
                return this.remoteState;
            }
            // Only stores the value; SetRemoteState raises SessionRemoteStateChanged itself.
            set
            {
                if (this.remoteState != value)
                {
                    this.remoteState = value;
                }
            }
        }


        public bool Incoming
        {
            get
            {
                return this.incoming;
            }
        }


        public dorlanix.Info.Contacts.Contact Contact
        {
            get 
            {
                return this.matchedContact;
            }
            // In single-user mode the map is reset to exactly one entry, the remote user mapped to
            // this contact; in multi-user mode the map is left as is.
            set 
            {
                this.matchedContact = value;

                if (this.contactMap != null && this.IsMultiUser == false)
                {
                    this.contactMap.Clear();
                    this.contactMap.Add(this.remoteUser, this.matchedContact);
                }
            }
        }

        /// <summary>
        /// Holds the same contacts as the map's values, refilled on each UpdateParticipants call.
        /// </summary>
        private List<dorlanix.Info.Contacts.Contact> participants = new List<Contacts.Contact>();
        public bool IsMultiUser
        {
            get
            {
                return this.isMultiUser;
            }
            set 
            {
                this.isMultiUser = value;
            }
        }

        private Dictionary<String, dorlanix.Info.Contacts.Contact> contactMap = new Dictionary<String, Contacts.Contact>();
        public Dictionary<String, dorlanix.Info.Contacts.Contact> ContactMap
        {
            get 
            {
                return this.contactMap;
            }
            private set 
            {
                this.contactMap = value;
            }
        }

        public bool IsActive
        {
            get
            {
                // True for ACTIVE, INCOMING and INITIATED; any other local state, ENDED included,
                // counts as inactive.
                return ((this.localState == InstantMessageSessionState.TYPE.ACTIVE) ||
                        (this.localState == InstantMessageSessionState.TYPE.INCOMING) ||
                        (this.localState == InstantMessageSessionState.TYPE.INITIATED));
            }
        }

        public bool IsEndedRemotely
        {
            get
            {
                return this.isEndedRemotely;
            }
        }

        #endregion

        /// <summary>
        /// The remote id is cut to its XMPP base id and then normalized, so later comparisons with
        /// RemoteUser need that same form; currentUser is kept exactly as passed.
        /// </summary>
        public InstantMessageSession(String currentUser, String remoteUser, String sessionId, bool incoming)
        {
            this.currentUser = currentUser;

            this.remoteUser = Utility.GetXMPPBaseUserId(remoteUser);
            this.remoteUser = Utility.GetNormalizedIMAddress(this.remoteUser);

            this.sessionId = sessionId;
            this.incoming = incoming;
        }

        #region Methods

        public void AddMessage(InstantMessage message, bool suppressEcho = false)
        {
            InstantMessageEventArgs args = new InstantMessageEventArgs(message);
            args.SuppressEcho = suppressEcho;

            // Incoming messages raise InstantMessageReceived and outgoing ones
            // InstantMessageDelivered.
            if (message.IsIncoming == true)
            {
                if (this.InstantMessageReceived != null)
                {
                    this.InstantMessageReceived(this, args);
                }
            }
            else
            {
                if (this.InstantMessageDelivered != null)
                {
                    this.InstantMessageDelivered(this, args);
                }
            }

            // Runs after the events, so handlers still see the previous SessionId; a message with
            // a null or empty id leaves it unchanged.
            if (String.IsNullOrEmpty(message.SessionId) == false)
            {
                this.SessionId = message.SessionId;
            }
        }

        public void SendMessage(InstantMessage message, bool suppressEcho = false)
        {
            InstantMessageEventArgs args = new InstantMessageEventArgs(message);
            args.SuppressEcho = suppressEcho;

            if (this.InstantMessageSent != null)
            {
                this.InstantMessageSent(this, args);
            }
            // Raises SessionLocalStateChanged only on the first send or when another state was
            // set; later sends leave the state as is.
            this.LocalState = InstantMessageSessionState.TYPE.ACTIVE;
        }

        public void UpdateContact(String userId, dorlanix.Info.Contacts.Contact contact)
        {
            if (contact != null)
            {
                // Only the base XMPP id is used here, without the normalization applied in the
                // constructor; the remote user check below also compares the normalized form.
                String friendlyAddr = Utility.GetXMPPBaseUserId(userId);

                // In multi-user mode only a participant already in the map is replaced; unknown
                // ids are not added, yet ContactUpdated still fires below.
                if (this.IsMultiUser)
                {
                    if (this.contactMap.ContainsKey(friendlyAddr))
                    {
                        this.contactMap[friendlyAddr] = contact;
                    }
                }
                else
                {
                    // RemoteUser was normalized in the constructor, so both the base id and its
                    // normalized form are tried.
                    if (this.RemoteUser.Equals(friendlyAddr) ||
                        this.RemoteUser.Equals(Utility.GetNormalizedIMAddress(friendlyAddr)))
                    {
                        // Going through the property also rebuilds the contact map for this single
                        // remote user.
                        this.Contact = contact;
                    }
                }

                if (this.ContactUpdated != null)
                {
                    this.ContactUpdated(friendlyAddr, contact);
                }
            }
        }

        public void UpdateParticipants(Dictionary<String, dorlanix.Info.Contacts.Contact> participants)
        {
            // Must run before the map is replaced, since it compares the old keys with the new
            // ones; for old keys {a, b} and new keys {b, c} only c is reported.
            IEnumerable<String> updatedParticipants = this.GetAddedParticipants(this.contactMap.Keys, participants.Keys);

            // The caller's dictionary becomes the map itself, so later changes the caller makes to
            // it show here too.
            this.contactMap = participants;

            this.participants.Clear();
            foreach (dorlanix.Info.Contacts.Contact contact in participants.Values)
            {
                this.participants.Add(contact);
            }

            // Only one participant changes the mode: the session turns single-user and takes that
            // key as RemoteUser without normalizing it; two or more participants leave IsMultiUser
            // as it was.
            if (participants.Count == 1)
            {
                this.IsMultiUser = false;
                this.remoteUser = participants.Keys.First();
            }
            if (this.ParticipantsUpdated != null)
            {
                this.ParticipantsUpdated(participants, updatedParticipants);
            }
        }

        /// <summary>
        /// A state counts as the local user's own when the base id of from equals currentUser and
        /// from matches userId exactly; anything else is treated as the remote side's state.
        /// </summary>
        public void SetRemoteState(String from, InstantMessageSessionState.TYPE state, String userId)
        {
            if (Utility.GetXMPPBaseUserId(from) == this.currentUser && from == userId)
            {
                if (state != this.localState)
                {
                    // Writes the field directly instead of using LocalState, so the event carries
                    // the from id rather than an empty one.
                    this.localState = state;
                    if (this.SessionLocalStateChanged != null)
                    {
                        this.SessionLocalStateChanged(new SessionStateChangedEventArgs(from, state, this));
                    }

                    // EndSession runs before isEndedRemotely is set, so its guard does not stop
                    // it; LocalState is already ENDED, so only SessionEnded fires, and later
                    // EndSession calls then return at once.
                    if (state == InstantMessageSessionState.TYPE.ENDED)
                    {
                        this.EndSession();
                        this.isEndedRemotely = true;
                    }
                }
            }
            else
            {
                // Unlike the local branch, this event fires even when the state has not changed.
                this.RemoteState = state;
                if (this.SessionRemoteStateChanged != null)
                {
                    this.SessionRemoteStateChanged(new SessionStateChangedEventArgs(from, state, this));
                }
            }
        }

        /// <summary>
        /// Setting LocalState raises SessionLocalStateChanged only if the state was not already
        /// ENDED; SessionEnded fires every time the guard is passed.
        /// </summary>
        public void EndSession()
        {
            if (this.isEndedRemotely)
            {
                return;
            }
            this.LocalState = InstantMessageSessionState.TYPE.ENDED;
            if (this.SessionEnded != null)
            {
                this.SessionEnded(new SessionStateChangedEventArgs(String.Empty, this.LocalState, this));
            }
        }



        /// <summary>
        /// Only raises FilePublishing with the given paths; without subscribers the call does
        /// nothing.
        /// </summary>
        public void PublishFile(IEnumerable<String> filePath)
        {
            if (this.FilePublishing != null)
            {
                this.FilePublishing(this, new FilePublishingEventArgs() { FilePaths = filePath });
            }
        }

        /// <summary>
        /// Passes a publish result on to FilePublished subscribers, with this session as sender.
        /// </summary>
        public void OnFilePublished(FilePublishedEventArgs e)
        {
            if (this.FilePublished != null)
            {
                this.FilePublished(this, e);
            }
        }

        /// <summary>
        /// Returns the ids in updatedList that are missing from originalList, in updatedList order;
        /// removed ids are not reported.
        /// </summary>
        private List<String> GetAddedParticipants(IEnumerable<String> originalList, IEnumerable<String> updatedList)
        {
            List<String> updatedParticipants = new List<String>();

            foreach (String participant in updatedList)
            {
                if (!originalList.Contains(participant))
                {
                    updatedParticipants.Add(participant);                
                }
            }

            return updatedParticipants;
        }

        #endregion
    }

    /// <summary>
    /// Carries the paths handed to PublishFile.
    /// </summary>
    public class FilePublishingEventArgs : EventArgs
    {
        public IEnumerable<String> FilePaths { get; set; }
    }
}
