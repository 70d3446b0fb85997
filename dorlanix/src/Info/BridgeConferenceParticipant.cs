/*
 * Keeps a notifying copy of one bridge conference participant's state, filled from a
 * Galdevia.UCA.SparkManager.BridgeConferenceParticipant record. The participant constructor stores
 * the id and then calls Update, which copies only the fields the record marks as present. Each
 * property setter raises PropertyChanged with the property's name, so bound views refresh whenever
 * Update or a caller assigns a value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace dorlanix.Info
{
    public class BridgeConferenceParticipant : INotifyPropertyChanged
    {
        #region properties

        /// <summary>
        /// Backing fields for the notifying properties; controllable starts true and the other
        /// flags start false.
        /// </summary>
        protected ulong starttime = 0;
        protected bool moderator = false;
        protected bool me = false;
        protected bool talking = false;
        protected bool isnameeditable = false;
        protected bool muted = false;
        protected bool held = false;
        protected bool selfmuted = false;
        protected bool controllable = true;

        private PropertyChangedEventHandler propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged 
        {
            // Accessors combine into and remove from one private delegate, which OnPropertyChanged
            // reads.
            add { propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(propertyChanged, value); }
            remove { propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(propertyChanged, value); }
        }

        /// <summary>
        /// Setters compare nothing with the old value, so every assignment raises PropertyChanged,
        /// even when the value is unchanged.
        /// </summary>
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public String Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public ulong StartTime
        {
            get
            {
                return starttime;
            }
            set
            {
                starttime = value;
                OnPropertyChanged("StartTime");
            }
        }

        public bool Moderator
        {
            get
            {
                return moderator;
            }
            set
            {
                moderator = value;
                OnPropertyChanged("Moderator");
            }
        }

        public bool Me
        {
            get
            {
                return me;
            }
            set
            {
                me = value;
                OnPropertyChanged("Me");
            }
        }

        protected String name = "";
        protected String id = "";
        /// <summary>
        /// Stays -1 until a caller sets ConferenceId, because Update never assigns it.
        /// </summary>
        protected int conferenceid = -1;
        protected String bridgeconferenceid = "";

        public int ConferenceId
        {
            get
            {
                return conferenceid;
            }
            set
            {
                conferenceid = value;
                OnPropertyChanged("ConferenceId");
            }
        }

        public String BridgeConferenceId
        {
            get
            {
                return bridgeconferenceid;
            }
            set
            {
                bridgeconferenceid = value;
                OnPropertyChanged("BridgeConferenceId");
            }
        }

        public bool Talking
        {
            get
            {
                return talking;
            }
            set
            {
                talking = value;
                OnPropertyChanged("Talking");
            }
        }

        public bool IsNameEditable
        {
            get
            {
                return isnameeditable;
            }
            set
            {
                isnameeditable = value;
                OnPropertyChanged("IsNameEditable");
            }
        }

        public bool Muted
        {
            get
            {
                return muted;
            }
            set
            {
                muted = value;
                OnPropertyChanged("Muted");
            }
        }

        public bool Held
        {
            get
            {
                return held;
            }
            set
            {
                held = value;
                OnPropertyChanged("Held");
            }
        }

        public bool SelfMuted
        {
            get
            {
                return selfmuted;
            }
            set
            {
                selfmuted = value;
                OnPropertyChanged("SelfMuted");
            }
        }

        public bool Controllable
        {
            get
            {
                return controllable;
            }
            set
            {
                controllable = value;
                OnPropertyChanged("Controllable");
            }
        }

        #endregion

        protected void OnPropertyChanged(string info)
        {
            // Copying the delegate to a local first means a handler removed after the null check
            // still leaves a non-null delegate to invoke.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        public BridgeConferenceParticipant()
        {

        }

        /// <summary>
        /// Assigns the field rather than Id, so no PropertyChanged is raised.
        /// </summary>
        public BridgeConferenceParticipant(String id)
        {
            this.id = id;
        }

        /// <summary>
        /// Id comes from participantId only here, because Update never changes it.
        /// </summary>
        public BridgeConferenceParticipant(Galdevia.UCA.SparkManager.BridgeConferenceParticipant participant)
        {
            this.id = participant.participantId;
            this.Update(participant);
        }

        /// <summary>
        /// Merges a server record into this object. Every field except BridgeConferenceId is copied
        /// only when its Specified flag is set or, for the name, when it is not empty, so partial
        /// updates keep earlier values.
        /// </summary>
        public void Update(Galdevia.UCA.SparkManager.BridgeConferenceParticipant participant)
        {
            if (participant.participantName != "")
                this.Name = participant.participantName;

            if (participant.participantDateEnteredSpecified)
                this.StartTime = participant.participantDateEntered;

            if (participant.participantModeratorSpecified)
                this.Moderator = participant.participantModerator;

            if (participant.participantTalkingSpecified)
                this.Talking = participant.participantTalking;

            //only assuming the participant is muted either by myself or the
            //moderator if the participantMuted attribute is true.
            if (participant.participantMutedSpecified)
            {
                // SelfMuted is only meaningful while Muted is true. Unmuted gives Muted=false and
                // SelfMuted=false. Muted with self-muted specified as true gives both true. Muted
                // without that flag leaves SelfMuted at its previous value.
                this.Muted = participant.participantMuted;

                if (!this.Muted)
                    this.SelfMuted = false;
                else if (participant.participantSelfMutedSpecified)
                    this.SelfMuted = participant.participantSelfMuted;
            }

            if (participant.participantOnHoldSpecified)
                this.Held = participant.participantOnHold;

            // The user id is compared with the configured user name ignoring case. A match sets Me
            // to true, and no branch ever sets it back to false.
            if (String.Compare(participant.participantUserId, WindowLaunchPad.SparkConfig.OneXPortalUserName, true) == 0)
                this.Me = true;

            // Copied on every call, without a Specified check.
            this.BridgeConferenceId = participant.bridgeConferenceId;
        }

    }
}
