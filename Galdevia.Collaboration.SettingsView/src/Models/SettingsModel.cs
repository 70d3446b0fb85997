namespace Galdevia.Collaboration.SettingsView.Models
{
    #region using Directives
    #endregion

    /// <summary>
    /// Settings model.
    /// </summary>
    class SettingsModel
    {
        #region Private Data
        /// <summary>
        /// Holds one instance of each settings page and a separate data item for each.
        /// </summary>
        private Preferences _preference;
        /// <summary>
        /// Instance of preference.
        /// </summary>
        public Preferences Preference {
            get { return this._preference; }
        }

        private Conference _conference;
        /// <summary>
        /// Instance of conference.
        /// </summary>
        public Conference Conference {
            get { return this._conference; }
        }

        private Support _support;
        /// <summary>
        /// Instance of support.
        /// </summary>
        public Support Support {
            get { return this._support; }
        }
        
        private About _about;
        /// <summary>
        /// Instance of about.
        /// </summary>
        public About About {
            get { return this._about; }
        }

        private PreferencesItem _preferenceItem;

        public PreferencesItem PreferenceItem
        {
            get { return this._preferenceItem; }
        }
        
        private ConferenceItem _conferenceItem;

        /// <summary>
        /// Instance of conference.
        /// </summary>
        public ConferenceItem ConferenceItem
        {
            get { return this._conferenceItem; }
        }

        private SupportItem _supportItem;

        /// <summary>
        /// Instance of support item.
        /// </summary>
        public SupportItem SupportItem
        {
            get { return this._supportItem; }
        }

        private AboutItem _aboutItem;
        /// <summary>
        /// Instance of about item.
        /// </summary>
        public AboutItem AboutItem
        {
            get { return this._aboutItem; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsModel"/> class.
        /// </summary>
        public SettingsModel()
        {
            // UI 
            this._preference = new Preferences();
            this._conference = new Conference();
            this._support = new Support();
            this._about = new About();

            // Data
            this._preferenceItem = new PreferencesItem();
            // These items are separate instances from those each view creates for its own Data and
            // DataContext; building them repeats the same loading, such as the MEF import in
            // SupportItem and the bridge read in ConferenceItem.
            this._conferenceItem = new ConferenceItem();
            this._supportItem = new SupportItem();
            this._aboutItem = new AboutItem();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Save settings
        /// </summary>
        public void Save()
        {
            // Saves in a fixed order: preferences, conference, support, about. Each call works on
            // the items held here, not on the views' Data.
            this.PreferenceItem.Save();
            this.ConferenceItem.Save();
            this.SupportItem.Save();
            this.AboutItem.Save();
        }
            
        #endregion
    }
}
