/*
 * View model for instant messaging and presence settings. Each writable property raises a change
 * notification so bound controls refresh. UpdateSettings pulls values from Configuration.Instance
 * and, when present, from UserConfigManager.InstantMessaging. The constructor then snapshots the
 * presence flag and server list. SaveSettings pushes the edits back and reports whether any
 * Configuration value changed. The archival values are written on each save but never count toward
 * that result.
 */
using System;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    class UserControlSettingsIMViewModel: ViewModelBase
    {
        #region Data Members
        private bool presenceEnabled = false;
        private bool localArchivalEnabled = true;
        private bool serverArchivalEnabled = false;
        private string presenceServer = "";
        private string archivalServer = "";
        /// <summary>
        /// Server list as loaded at construction. SaveSettings compares against this snapshot
        /// rather than against the live config.
        /// </summary>
        private string originalPresenceServerList = "";

        /// <summary>
        /// The local instant messaging domain
        /// </summary>
        private string instantMsgDomain = "";

        /// <summary>
        /// The local instant messaging user name
        /// </summary>
        private string instantMsgUserName = "";

        /// <summary>
        /// The local instant messaging password
        /// </summary>
        private string instantMsgPassword = "";

        /// <summary>
        /// Whether the instant messaging login information is discovered automatically
        /// </summary>
        private bool autoDiscoverLoginInfo = false;

        /// <summary>
        /// Presence flag as loaded at construction, used by SaveSettings to detect an edit.
        /// </summary>
        bool originalEnablePresence;
        #endregion
        
        #region Property
        public bool PresenceEnabled
        {
            get { return this.presenceEnabled; }
            set 
            { 
                this.presenceEnabled = value;
                OnPropertyChanged("PresenceEnabled");
            }
        }

        public bool LocalArchivalEnabled
        {
            get { return this.localArchivalEnabled; }
            set 
            { 
                this.localArchivalEnabled = value;
                OnPropertyChanged("LocalArchivalEnabled");
            }
        }

        public bool ServerArchivalEnabled
        {
            get { return this.serverArchivalEnabled; }
            set 
            { 
                this.serverArchivalEnabled = value;
                OnPropertyChanged("ServerArchivalEnabled");
            }
        }

        public string PresenceServer
        {
            get { return this.presenceServer; }
            set
            {
                this.presenceServer = value;
                OnPropertyChanged("PresenceServer");
            }
        }

        /// <summary>
        /// This reads SparkConfig on each access and raises no change notification, so a binding
        /// shows whatever was there when it last read.
        /// </summary>
        public string PPMPresenceServer
        {
            get
            {
                return WindowLaunchPad.SparkConfig.PPMPresenceServerList;
            }
        }

        public string AutoDiscoveredPresenceDomain
        {
            get
            {
                return WindowLaunchPad.SparkConfig.AutoDiscoveredPresenceDomain;
            }
        }

        public bool IsPSCommProfileSupported
        {
            get
            {
                if (WindowLaunchPad.IsLoggedIn && WindowLaunchPad.UsingSIP
                    && !String.IsNullOrEmpty(PPMPresenceServer) && (WindowLaunchPad.SparkConfig.PresenceServerInUse == "0.0.0.0"))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsAutoDiscoveredPresenceDomainSupported
        {
            get
            {
                if (WindowLaunchPad.IsLoggedIn && WindowLaunchPad.UsingSIP
                    && !String.IsNullOrEmpty(AutoDiscoveredPresenceDomain))
                {
                    return true;
                }
                return false;
            }
        }
        
        public string ArchivalServer
        {
            get { return this.archivalServer; }
            set 
            { 
                archivalServer = value;
                OnPropertyChanged("ArchivalServer");
            }
        }

        public string InstantMsgDomain
        {
            get { return instantMsgDomain; }
            set
            {
                instantMsgDomain = value;
                OnPropertyChanged("InstantMsgDomain");
            }
        }

        public string InstantMsgUserName
        {
            get { return instantMsgUserName; }
            set
            {
                instantMsgUserName = value;
                OnPropertyChanged("InstantMsgUserName");
            }
        }

        public string InstantMsgPassword
        {
            get { return instantMsgPassword; }
            set
            {
                instantMsgPassword = value;
                OnPropertyChanged("InstantMsgPassword");
            }
        }

        /// <summary>
        /// This property and ManualLoginInfo are two views of one field. Each setter raises both
        /// notifications so controls bound to either one stay consistent.
        /// </summary>
        public bool AutoDiscoverLoginInfo
        {
            get { return this.autoDiscoverLoginInfo; }
            set
            {
                this.autoDiscoverLoginInfo = value;
                OnPropertyChanged("AutoDiscoverLoginInfo");
                OnPropertyChanged("ManualLoginInfo");
            }
        }

        public bool ManualLoginInfo
        {
            get { return !this.autoDiscoverLoginInfo; }
            set
            {
                this.autoDiscoverLoginInfo = !value;
                OnPropertyChanged("AutoDiscoverLoginInfo");
                OnPropertyChanged("ManualLoginInfo");
            }
        }
        #endregion

        public UserControlSettingsIMViewModel()
        {
            // Load first, then snapshot. Reversing the order would capture the field defaults
            // instead of the stored values.
            UpdateSettings();
            originalEnablePresence = PresenceEnabled;
            originalPresenceServerList = PresenceServer;
        }

        public void UpdateSettings()
        {
            Configuration cfg = Configuration.Instance;

            // Presence
            this.PresenceEnabled = cfg.EnablePresence;
            this.PresenceServer = cfg.PresenceServerList;

            // IM login and archival
            if (UserConfigManager.InstantMessaging != null)
            {
                this.LocalArchivalEnabled = UserConfigManager.InstantMessaging.EnableLocalArchival;
                this.ServerArchivalEnabled = UserConfigManager.InstantMessaging.EnableServerArchival;
                this.ArchivalServer = UserConfigManager.InstantMessaging.ArchivalServerAddress;
            }

            this.InstantMsgDomain = cfg.InstantMsgDomain;
            this.InstantMsgUserName = cfg.InstantMsgUserName;
            this.InstantMsgPassword = cfg.InstantMsgPassword;
            this.AutoDiscoverLoginInfo = cfg.InstantMsgAutoDiscover;
        }

        public bool SaveSettings()
        {
            bool bChanged = false;
            Configuration cfg = Configuration.Instance;

            // Presence
            if (this.presenceEnabled != originalEnablePresence || this.presenceEnabled != cfg.InstantMsgEnabled)
            {
                cfg.EnablePresence = this.presenceEnabled;
                cfg.InstantMsgEnabled = this.presenceEnabled;
                bChanged = true;
            }

            if (!originalPresenceServerList.Equals(this.presenceServer))
            {
                cfg.PresenceServerList = this.presenceServer;
                bChanged = true;
            }

            // IM changes
            if (!cfg.InstantMsgDomain.Equals(this.instantMsgDomain))
            {
                cfg.InstantMsgDomain = this.instantMsgDomain;
                bChanged = true;
            }

            if (!cfg.InstantMsgUserName.Equals(this.instantMsgUserName))
            {
                // The name is cut with Utility.GetLeftSubstring on "@" before storing. The field
                // is assigned directly, so no change notification goes out for the trimmed value.
                if (this.instantMsgUserName.Contains("@"))
                {
                    this.instantMsgUserName = Utility.GetLeftSubstring(this.instantMsgUserName, "@");
                }
                cfg.InstantMsgUserName = this.instantMsgUserName;
                bChanged = true;
            }

            if (!cfg.InstantMsgPassword.Equals(this.instantMsgPassword))
            {
                cfg.InstantMsgPassword = this.instantMsgPassword;
                bChanged = true;
            }

            if (cfg.InstantMsgAutoDiscover != this.AutoDiscoverLoginInfo)
            {
                cfg.InstantMsgAutoDiscover = this.AutoDiscoverLoginInfo;
                bChanged = true;
            }

            // The archival settings are written on every save, whether or not they changed, and
            // they do not affect the returned flag.
            UserConfigManager.InstantMessaging.EnableLocalArchival = this.LocalArchivalEnabled;
            UserConfigManager.InstantMessaging.EnableServerArchival = this.ServerArchivalEnabled;
            UserConfigManager.InstantMessaging.ArchivalServerAddress = this.ArchivalServer;

            // True when at least one Configuration value was written above.
            return bChanged;
        }
    }
}
