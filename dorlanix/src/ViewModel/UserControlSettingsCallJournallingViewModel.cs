using System;
using System.Runtime.CompilerServices;
using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// UserControlSettingsCallJournallingViewModel
    /// </summary>
    public class UserControlSettingsCallJournallingViewModel: ViewModelBase
    {
        #region Fields
        private Configuration configuration;
        private bool enableCallJournaling;
        private bool serverSettingsVisible;
        private string backupUrl;
        private string userName;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets enable the call journaling
        /// </summary>
        /// <value>
        /// The enable call journaling.
        /// </value>
        public bool EnableCallJournaling
        {
            get
            {
                return this.enableCallJournaling;
            }

            set
            {
                this.enableCallJournaling = value;
                this.OnPropertyChanged("EnableCallJournaling");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [server settings visible].
        /// </summary>
        /// <value>
        /// <c>true</c> if [server settings visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ServerSettingsVisible
        {
            get
            {
                return this.serverSettingsVisible;
            }

            set
            {
                this.serverSettingsVisible = value;
                this.OnPropertyChanged("ServerSettingsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the backup URL.
        /// </summary>
        /// <value>
        /// The backup URL.
        /// </value>
        public string BackupUrl
        {
            get
            {
                return this.backupUrl;
            }

            set
            {
                this.backupUrl = value;
                this.OnPropertyChanged("BackupUrl");
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
                this.OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets the user password
        /// </summary>
        /// <value>
        /// The user password.
        /// </value>
        public string UserPassword { get; set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlSettingsCallJournallingViewModel" /> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <exception cref="ArgumentNullException">config is null.</exception>
        public UserControlSettingsCallJournallingViewModel(Configuration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            this.configuration = config;
            // The view model works on a copy of the settings; nothing reaches the configuration
            // until SaveSettings runs, so discarding the view model drops any edits.
            this.EnableCallJournaling = this.configuration.EnableCallJournaling;
            // Server settings are shown only when the signal protocol value equals 1; any other
            // value hides them.
            this.ServerSettingsVisible = this.configuration.SignalProtocol == 1;
            this.BackupUrl = this.configuration.BackupServerUri;
            this.UserName = this.configuration.BackupServerUserName;
            // UserPassword raises no change notification, so a binding to it is not refreshed when
            // it is assigned in code.
            this.UserPassword = this.configuration.BackupServerUserPassword;
        }

        #endregion Constructors     
        
        /// <summary>
        /// Updates the settings.
        /// </summary>
        public void UpdateSettings()
        {
            // This refresh reads from the shared launch-pad configuration rather than the instance
            // given to the constructor, and it resets only the journaling flag and the backup URL;
            // user name and password keep their edited values.
            this.EnableCallJournaling = WindowLaunchPad.SparkConfig.EnableCallJournaling;
            this.BackupUrl = WindowLaunchPad.SparkConfig.BackupServerUri;
        }

        /// <summary>
        /// Saves the settings changes to configuration.
        /// </summary>
        /// <returns>false - need to restart;true don't need to restart</returns>
        public bool SaveSettings()
        {
            // Writes the backing fields directly, so no property-changed notifications are raised
            // while saving.
            this.configuration.EnableCallJournaling = this.enableCallJournaling;
            this.configuration.BackupServerUri = this.backupUrl;
            this.configuration.BackupServerUserName = this.userName;
            this.configuration.BackupServerUserPassword = this.UserPassword;
            // Always returns false, which by the documented contract means a restart is needed
            // after every save.
            return false;
        }
    }
}
