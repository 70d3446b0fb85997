/*
 * Holds the instant messaging preference values shown on the settings page and moves them between
 * configuration and the UI. UpdateSettings, called from the constructor, reads the DND SAC flags
 * from the SparkManager Configuration singleton. It reads the parsing, archival and idle-timer
 * values from UserConfigManager.InstantMessaging, and the admin IMPresence idle-timer setting
 * takes precedence when it has a value. SaveSettings writes the same values back and skips the
 * ones the admin controls. The allowed idle timeouts and archival day counts are static lists
 * built once and shared by every instance, and each settable property raises PropertyChanged so
 * bindings refresh.
 */
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Log;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
namespace dorlanix.ViewModel
{
    internal class UserControlIMPreferencesViewModel : ViewModelBase
    {
        // Archival settings
        private const int MIN_ARCHIVAL_DAYS = 5;
        /// <summary>
        /// Archival choices run from MIN_ARCHIVAL_DAYS to MAX_ARCHIVAL_DAYS in steps of
        /// ARCHIVAL_DAY_STEP: 5, 20, 35 and so on up to 365, which the step reaches exactly, giving
        /// 25 entries.
        /// </summary>
        private const int MAX_ARCHIVAL_DAYS = 365;
        private const int ARCHIVAL_DAY_STEP = 15;

        #region Force SAC's of type DND to display "Manual Final" in MOC
        private bool dndSacLink;
        private bool dndSacLinkManual;
        private bool allowDndSacLinkChange;
        #endregion
        private bool enableNumberParsing;
        private bool enableLinkParsing;
        private bool enableUserIdleTimer;
        private int userIdleTimeout;
        private int archivalDays;

        /// <summary>
        /// Static and filled once by the static constructor, so every instance binds to the same
        /// two collections.
        /// </summary>
        private static ObservableCollection<int> userIdleTimeoutRange;
        private static ObservableCollection<int> archivalDaysRange;

        #region Force SAC's of type DND to display "Manual Final" in MOC
        public bool DNDSACLink
        {
            get { return this.dndSacLink; }
            set 
            { 
                this.dndSacLink = value;
                this.OnPropertyChanged("DNDSACLink");
            }
        }

        /// <summary>
        /// Loaded from configuration only when AllowDNDSACLinkChange is true; otherwise
        /// UpdateSettings copies DNDSACLink into it.
        /// </summary>
        public bool DNDSACLinkManual
        {
            get { return this.dndSacLinkManual; }
            set
            {
                this.dndSacLinkManual = value;
                this.OnPropertyChanged("DNDSACLinkManual");
            }
        }

        public bool AllowDNDSACLinkChange
        {
            get { return this.allowDndSacLinkChange; }
            set
            {
                this.allowDndSacLinkChange = value;
                this.OnPropertyChanged("AllowDNDSACLinkChange");
            }
        }
        #endregion

        #region Capture email phone number e164 format - The following is used to control the toggles based on the configuration item
        public bool EnableNumberParsing
        {
            get { return this.enableNumberParsing; }
            set
            {
                this.enableNumberParsing = value;
                this.OnPropertyChanged("EnableNumberParsing");
            }
        }
        #endregion

        #region Chat client needs to be able to turn off url hyper linkining on selected html objects. - The following is used to control the toggles based on the configuration item
        public bool EnableLinkParsing
        {
            get { return this.enableLinkParsing; }
            set
            {
                this.enableLinkParsing = value;
                this.OnPropertyChanged("EnableLinkParsing");
            }
        }
        #endregion

        #region archival days setting
        public int ArchivalDays
        {
            get { return this.archivalDays; }
            set
            {
                this.archivalDays = value;
                this.OnPropertyChanged("ArchivalDays");
            }
        }
        #endregion

        #region Settings enableUserIdleTimer and userIdleTimeout must be administrable
        /// <summary>
        /// True only when the admin IMPresence configuration gives no EnableUserIdleTimer value,
        /// which is the case where the user's own idle-timer values are used and saved; it raises
        /// no PropertyChanged of its own.
        /// </summary>
        public bool EnableUserIdleTimerSettings
        {
            get { return !AdminConfig.IMPresence.EnableUserIdleTimer.HasValue; }
        }

        public bool EnableUserIdleTimer
        {
            get { return this.enableUserIdleTimer; }
            set
            {
                this.enableUserIdleTimer = value;
                this.OnPropertyChanged("EnableUserIdleTimer");
            }
        }

        public int UserIdleTimeout
        {
            get { return this.userIdleTimeout; }
            set
            {
                // Values outside userIdleTimeoutRange are snapped down to the largest allowed
                // value not above them, or to the first entry if none is. The list is ascending
                // and the loop overwrites with each entry not above value, so 45 ends at 30, 200
                // at 120, and 3 or 0 at 5.
                if (userIdleTimeoutRange.Contains(value))
                {
                    this.userIdleTimeout = value;
                }
                else
                {
                    this.userIdleTimeout = userIdleTimeoutRange[0];
                    foreach (int timeout in userIdleTimeoutRange)
                    {
                        if (value >= timeout)
                        {
                            this.userIdleTimeout = timeout;
                        }
                    }
                }

			    // Raised whether or not the value was snapped, so a bound control also shows the
			    // snapped value.
			    this.OnPropertyChanged("UserIdleTimeout");
            }
        }
        #endregion
		
        #region IM History shortcut on Settings page 
        public ICommand OpenHistoryCommand
        {
            get
            {
                // Created on first access and reused afterwards; its CanExecute always returns
                // true.
                if (this.openHistoryCommand == null)
                {
                    this.openHistoryCommand = new RelayCommand(
                        param => true, param => this.OpenHistoryFolder());
                }
                return this.openHistoryCommand;
            }
        }
        private ICommand openHistoryCommand;

        public ObservableCollection<int> UserIdleTimeoutRange
        {
            get
            {
                return userIdleTimeoutRange;
            }
        }

        public ObservableCollection<int> ArchivalDaysRange
        {
            get
            {
                return archivalDaysRange;
            }
        }

        static UserControlIMPreferencesViewModel()
        {
            userIdleTimeoutRange = new ObservableCollection<int>()
            {
                5,
                10,
                15,
                30,
                60,
                90,
                120
            };

            archivalDaysRange = new ObservableCollection<int>();
            // The loop bound is inclusive, so MAX_ARCHIVAL_DAYS is added when the step lands on
            // it.
            for (int timeout = MIN_ARCHIVAL_DAYS; timeout <= MAX_ARCHIVAL_DAYS; timeout += ARCHIVAL_DAY_STEP)
            {
                archivalDaysRange.Add(timeout);
            }
        }
        #endregion

        /// <summary>
        /// Loads the current configuration values at construction so bindings start with them.
        /// </summary>
        public UserControlIMPreferencesViewModel()
        {
            UpdateSettings();
        }

        public void UpdateSettings()
        {
            Galdevia.UCA.SparkManager.Configuration config = Galdevia.UCA.SparkManager.Configuration.Instance;

            this.DNDSACLink = config.DNDSACLink;
            this.AllowDNDSACLinkChange = config.AllowDNDSACLinkChange;
            // AllowDNDSACLinkChange is set first because it decides where DNDSACLinkManual comes
            // from.
            if (this.AllowDNDSACLinkChange)
            {
                this.DNDSACLinkManual = config.DNDSACLinkManual;
            }
            else {
                this.DNDSACLinkManual = this.DNDSACLink;
            }

            // When InstantMessaging is null, these properties are not set and keep their current
            // values, which for a new instance are false and 0.
            if (UserConfigManager.InstantMessaging != null)
            {
                this.EnableNumberParsing = UserConfigManager.InstantMessaging.EnableNumberParsing;
                this.EnableLinkParsing = UserConfigManager.InstantMessaging.EnableLinkParsing;
                this.ArchivalDays= UserConfigManager.InstantMessaging.ArchivalDuration;

                // An admin idle-timer value overrides the user's own. The admin timeout still goes
                // through the snapping setter, so it ends up as one of the listed values.
                if (AdminConfig.IMPresence.EnableUserIdleTimer != null)
                {
                    this.EnableUserIdleTimer = AdminConfig.IMPresence.EnableUserIdleTimer.Value;
                    this.UserIdleTimeout = AdminConfig.IMPresence.UserIdleTimeout;
                }
                else
                {
                    this.EnableUserIdleTimer = UserConfigManager.InstantMessaging.EnableUserIdleTimer;
                    this.UserIdleTimeout = UserConfigManager.InstantMessaging.UserIdleTimeout;
                }
            }
        }

        public void SaveSettings()
        {
            Galdevia.UCA.SparkManager.Configuration config = Galdevia.UCA.SparkManager.Configuration.Instance;

            // Save manual dnd sac preference
            if (this.AllowDNDSACLinkChange)
            {
                // The manual DND preference is written only when the user may change it and it
                // differs from the stored value.
                if (config.DNDSACLinkManual != this.DNDSACLinkManual)
                {
                    config.DNDSACLinkManual = this.DNDSACLinkManual;
                }
            }

            if (UserConfigManager.InstantMessaging != null)
            {
                UserConfigManager.InstantMessaging.EnableNumberParsing = this.EnableNumberParsing;
                UserConfigManager.InstantMessaging.EnableLinkParsing = this.EnableLinkParsing;
                UserConfigManager.InstantMessaging.ArchivalDuration = this.ArchivalDays;

                // Idle-timer values are written back only when the admin has not set them, the
                // same condition UpdateSettings uses to choose their source.
                if (AdminConfig.IMPresence.EnableUserIdleTimer == null)
                {
                    UserConfigManager.InstantMessaging.EnableUserIdleTimer = this.EnableUserIdleTimer;
                    UserConfigManager.InstantMessaging.UserIdleTimeout = this.UserIdleTimeout;
                }
            }
        }

        private void OpenHistoryFolder()
        {
            // Any failure, such as being unable to create the folder or start the process, is
            // logged and not rethrown.
            try
            {
                string documents_history = Utility.GetDataPath() + @"\\" + @"Conversations";

                // Creating the folder first lets Process.Start open it even when it does not exist
                // yet.
                if (!Directory.Exists(documents_history))
                {
                    Directory.CreateDirectory(documents_history);
                }
                // Starting a directory path has the shell open that folder.
                Process.Start(documents_history);
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
    }
}
