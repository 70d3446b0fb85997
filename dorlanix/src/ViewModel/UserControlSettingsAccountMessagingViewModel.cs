namespace dorlanix.ViewModel
{
    using System;
    using System.Web;
    using Galdevia.UCA.SparkManager;
    using dorlanix.Info;

    /// <summary>
    /// Messaging page of the settings window: the voice mail account the portal holds for the user
    /// and the way the message button reaches the messages. Singleton, created with the other
    /// account view models once the managers exist.
    /// </summary>
    public class UserControlSettingsAccountMessagingViewModel : ViewModelBase
    {
        private static UserControlSettingsAccountMessagingViewModel instance;

        /// <summary>
        /// Raised when the message access settings were changed outside the page, so the page
        /// shows them again.
        /// </summary>
        public event EventHandler MessageAccessSettingsUpdated;

        /// <summary>
        /// The user entered voice mail settings.
        /// </summary>
        private AccountMessagingSettings userSettings = new AccountMessagingSettings();

        /// <summary>
        /// The voice mail settings in effect now.
        /// </summary>
        private AccountMessagingSettings originalSettings = new AccountMessagingSettings();

        private bool displayMessageAccessSettings;

        private UserControlSettingsAccountMessagingViewModel()
        {
            OneXpsManager manager = OneXpsManager.GetInstance();
            if (manager != null)
            {
                manager.VMMResourceChangedEventReceived += new OneXpsManager.VMMResourceChangedEventHandler(oneXpsManager_VMMResourceChangedEventReceived);
            }
        }

        public static UserControlSettingsAccountMessagingViewModel Create()
        {
            instance = new UserControlSettingsAccountMessagingViewModel();
            return instance;
        }

        /// <summary>
        /// Throws until Create has run.
        /// </summary>
        public static UserControlSettingsAccountMessagingViewModel GetInstance()
        {
            if (instance == null)
            {
                throw new Exception("Singleton class UserControlSettingsAccountMessagingViewModel does not have an instance. You must first call Create().");
            }
            return instance;
        }

        public string DisplayName
        {
            get { return userSettings.DisplayName; }
            set { userSettings.DisplayName = value; OnPropertyChanged("DisplayName"); }
        }

        public string MailBox
        {
            get { return userSettings.MailBox; }
            set { userSettings.MailBox = value; OnPropertyChanged("MailBox"); }
        }

        public string Password
        {
            get { return userSettings.Password; }
            set { userSettings.Password = value; OnPropertyChanged("Password"); }
        }

        public string SubscriberURL
        {
            get { return userSettings.SubscriberURL; }
            set { userSettings.SubscriberURL = value; OnPropertyChanged("SubscriberURL"); }
        }

        /// <summary>
        /// The SMS notification choice as the portal sends it; sent back unchanged on save.
        /// </summary>
        public string SelectedSMSNotificationOption
        {
            get { return userSettings.SelectedSMSNotificationOption; }
            set { userSettings.SelectedSMSNotificationOption = value; OnPropertyChanged("SelectedSMSNotificationOption"); }
        }

        /// <summary>
        /// The voice mail account part is shown while the portal offers voice messaging.
        /// </summary>
        public bool IsVoiceMessagingEnabled
        {
            get
            {
                OneXpsManager manager = OneXpsManager.GetInstance();
                return manager != null && EndpointManager.IsOneXpsUsed && manager.IsLoggedIn && manager.IsVoiceMessagingEnable;
            }
        }

        /// <summary>
        /// True while the page shows the message access settings, set by the page as it is shown
        /// and hidden.
        /// </summary>
        public bool DisplayMessageAccessSettings
        {
            get { return displayMessageAccessSettings; }
            set { displayMessageAccessSettings = value; OnPropertyChanged("DisplayMessageAccessSettings"); }
        }

        /// <summary>
        /// Has the page show the stored message access settings again.
        /// </summary>
        public void UpdateMessageAccessSettings()
        {
            OnPropertyChanged("IsVoiceMessagingEnabled");
            EventHandler handler = MessageAccessSettingsUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends the voice mail account to the portal while voice messaging is on; the entered
        /// settings become the ones in effect.
        /// </summary>
        public void SaveSettings(string password)
        {
            Password = password.Trim();
            if (IsVoiceMessagingEnabled)
            {
                OneXpsManager.GetInstance().SaveVoicemailSettings(DisplayName, MailBox, Password, SelectedSMSNotificationOption, SubscriberURL);
            }
            originalSettings.Copy(userSettings);
        }

        /// <summary>
        /// Drops unsaved edits.
        /// </summary>
        public void ResetSettings()
        {
            userSettings.Copy(originalSettings);
            OnPropertyChanged("DisplayName");
            OnPropertyChanged("MailBox");
            OnPropertyChanged("Password");
            OnPropertyChanged("SubscriberURL");
            OnPropertyChanged("SelectedSMSNotificationOption");
        }

        /// <summary>
        /// The portal's values arrive URL-encoded and become the settings in effect.
        /// </summary>
        private void oneXpsManager_VMMResourceChangedEventReceived(VMMResourceChangeEvent evt)
        {
            DisplayName = HttpUtility.UrlDecode(evt.displayName);
            MailBox = HttpUtility.UrlDecode(evt.mailbox);
            Password = HttpUtility.UrlDecode(evt.password);
            SubscriberURL = HttpUtility.UrlDecode(evt.webUrl);
            SelectedSMSNotificationOption = HttpUtility.UrlDecode(evt.notifysms);
            originalSettings.Copy(userSettings);
            OnPropertyChanged("IsVoiceMessagingEnabled");
        }
    }
}
