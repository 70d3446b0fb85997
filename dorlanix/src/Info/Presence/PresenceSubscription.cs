namespace dorlanix.Info.Presence
{
    using System;
    using System.Timers;

    /// <summary>
    /// Indicates Presence Subscription class
    /// </summary>
    public class PresenceSubscription
    {
        #region Fields

        private PresenceSubscriptionType type;
        private PresenceSubscriptionType previousType;
        private string sipUri;
        
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceSubscription"/> class.
        /// </summary>
        /// <param name="presUri">Presence uri</param>
        public PresenceSubscription(string presUri)
        {
            if (presUri == null)
            {
                throw new ArgumentNullException("presUri");
            }

            this.Presence = new PresenceInfo(presUri);
            // The link counters track how many lists hold this contact's subscription; all start
            // at zero together with the type None.
            this.FavLinks = 0;
            this.DynamicResourceListLinks = 0;
            this.AdhocPollingLinks = 0;
            this.AdhocFadeAwayLinks = 0;
            this.PermanentIndividualLinks = 0;
            this.type = PresenceSubscriptionType.None;
            this.previousType = PresenceSubscriptionType.None;
            // The timer is created here but not started; starting and interval are left to its
            // users.
            this.AdhocSubscriptionTimer = new Timer();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets Indicates whether the Fav links are enable or not.
        /// </summary>
        public int FavLinks;
        
        /// <summary>
        /// Gets or sets DynamicResourceListLinks value
        /// </summary>
        public int DynamicResourceListLinks;
        
        /// <summary>
        /// Gets or sets AdhocPollingLinks value
        /// </summary>
        public int AdhocPollingLinks;
        
        /// <summary>
        /// Gets or sets AdhocFadeAwayLinks value
        /// </summary>
        public int AdhocFadeAwayLinks;
        
        /// <summary>
        /// Gets or sets PermanentIndividualLinks value
        /// </summary>
        public int PermanentIndividualLinks;
        
        /// <summary>
        /// Gets or sets PresenceInfo value
        /// </summary>
        public PresenceInfo Presence;

        /// <summary>
        /// Gets or sets AdhocSubscriptionTimer value
        /// </summary>
        public Timer AdhocSubscriptionTimer
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets Type value
        /// </summary>
        public PresenceSubscriptionType Type
        {
            get
            {
                return this.type;
            }
            
            set
            {
                // The previous type is recorded on every assignment, even when the value does not
                // change, so after a repeated set PreviousType equals Type.
                this.previousType = this.type;
                if (this.type != value)
                {
                    // Leaving None initializes the presence data; moving between two non-None
                    // types leaves presence and counters untouched.
                    if (this.type == PresenceSubscriptionType.None)
                    {
                        this.Presence.Initialize();
                    }
                    else if (value == PresenceSubscriptionType.None) 
                    {
                        // Returning to None clears presence and resets every link counter, so
                        // counts never carry over into a later subscription.
                        this.Presence.Clear();
                        this.FavLinks = 0;
                        this.AdhocFadeAwayLinks = 0;
                        this.AdhocPollingLinks = 0;
                        this.PermanentIndividualLinks = 0;
                        this.DynamicResourceListLinks = 0;
                        // The timer is closed only if it is running; a closed timer stays assigned
                        // to the property.
                        if (this.AdhocSubscriptionTimer.Enabled)
                        {
                            this.AdhocSubscriptionTimer.Close();
                        }
                    }

                    // The new type is stored only after the side effects above have run.
                    this.type = value;
                }
            }
        }
        
        /// <summary>
        /// Gets PreviousType value
        /// </summary>
        public PresenceSubscriptionType PreviousType
        {
            get
            {
                return this.previousType;
            }
        }
        
        /// <summary>
        /// Gets or sets SipUri value
        /// </summary>
        public string SipUri
        {
            get
            {
                return this.sipUri;
            }
            
            set 
            {
                if (this.sipUri != value)
                {
                    this.sipUri = value;
                }
            }
        }       

        #endregion Properties
    }
}
