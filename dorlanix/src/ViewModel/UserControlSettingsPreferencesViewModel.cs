using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Preferences page of the settings window and of the set-up wizard: call alerts, how contact
    /// names are shown, the task-tray and automatic log-in choices. Edits reach the stored
    /// settings only through SaveSettings.
    /// </summary>
    public class UserControlSettingsPreferencesViewModel : ViewModelBase
    {
        private bool showHeader = true;
        private bool enablePopupAlerts;
        private bool showLineDisplayInCallToast;
        private bool displayTeamCallAlert;
        private bool contactDisplayNameFormatFirstLast;
        private bool minimizeToTaskTray;
        private bool autoLogin;

        public UserControlSettingsPreferencesViewModel()
        {
            UpdateSettings();
        }

        public bool ShowHeader
        {
            get { return showHeader; }
            set { showHeader = value; OnPropertyChanged("ShowHeader"); }
        }

        public bool EnablePopupAlerts
        {
            get { return enablePopupAlerts; }
            set { enablePopupAlerts = value; OnPropertyChanged("EnablePopupAlerts"); }
        }

        public bool ShowLineDisplayInCallToast
        {
            get { return showLineDisplayInCallToast; }
            set { showLineDisplayInCallToast = value; OnPropertyChanged("ShowLineDisplayInCallToast"); }
        }

        public bool DisplayTeamCallAlert
        {
            get { return displayTeamCallAlert; }
            set { displayTeamCallAlert = value; OnPropertyChanged("DisplayTeamCallAlert"); }
        }

        /// <summary>
        /// Contact names as "First Last" when true, "Last, First" otherwise.
        /// </summary>
        public bool ContactDisplayNameFormatFirstLast
        {
            get { return contactDisplayNameFormatFirstLast; }
            set { contactDisplayNameFormatFirstLast = value; OnPropertyChanged("ContactDisplayNameFormatFirstLast"); }
        }

        public bool MinimizeToTaskTray
        {
            get { return minimizeToTaskTray; }
            set { minimizeToTaskTray = value; OnPropertyChanged("MinimizeToTaskTray"); }
        }

        public bool AutoLogin
        {
            get { return autoLogin; }
            set { autoLogin = value; OnPropertyChanged("AutoLogin"); }
        }

        /// <summary>
        /// Automatic log-in is offered only where the administrator allows it.
        /// </summary>
        public bool AllowAutoLogin
        {
            get { return AdminConfig.Login.AllowAutoLogin; }
        }

        /// <summary>
        /// Shows the stored settings, dropping unsaved edits.
        /// </summary>
        public void UpdateSettings()
        {
            EnablePopupAlerts = Configuration.Instance.EnablePopupAlerts;
            if (UserConfigManager.Display != null)
            {
                ShowLineDisplayInCallToast = UserConfigManager.Display.ShowLineDisplayInCallToast;
                DisplayTeamCallAlert = UserConfigManager.Display.DisplayTeamCallAlert;
                ContactDisplayNameFormatFirstLast = UserConfigManager.Display.ContactDisplayNameFormatFirstLast;
                MinimizeToTaskTray = UserConfigManager.Display.MinimizeToTaskTray;
            }
            if (UserConfigManager.AppData != null)
            {
                AutoLogin = UserConfigManager.AppData.AutoLogin;
            }
        }

        /// <summary>
        /// Writes the page to the engine configuration (committed by the host) and the user
        /// settings. Returns true when a restart is needed: contact names are formatted as the
        /// contacts are loaded.
        /// </summary>
        public bool SaveSettings()
        {
            Configuration.Instance.EnablePopupAlerts = EnablePopupAlerts;
            UserConfigManager.Display.ShowLineDisplayInCallToast = ShowLineDisplayInCallToast;
            UserConfigManager.Display.DisplayTeamCallAlert = DisplayTeamCallAlert;
            UserConfigManager.Display.MinimizeToTaskTray = MinimizeToTaskTray;
            UserConfigManager.AppData.AutoLogin = AutoLogin;

            bool restartRequired = UserConfigManager.Display.ContactDisplayNameFormatFirstLast != ContactDisplayNameFormatFirstLast;
            UserConfigManager.Display.ContactDisplayNameFormatFirstLast = ContactDisplayNameFormatFirstLast;
            return restartRequired;
        }
    }
}
