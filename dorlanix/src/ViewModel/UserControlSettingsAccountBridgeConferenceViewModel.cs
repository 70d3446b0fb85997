/*
 * Holds one process-wide view model for the bridge conference settings pane. The bound properties
 * read and write userBridgeSettings, while originalBridgeSettings keeps the baseline: the values
 * last saved or last pushed by the manager. Create must run once before GetInstance. Its
 * constructor subscribes to the manager's conference resource event, whose handler decodes the
 * incoming values into the properties and then records them as the baseline. SaveSettings sends
 * the current values to the manager and records them as the baseline, and ResetSettings brings the
 * edited values back from that baseline.
 */
namespace dorlanix.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Galdevia.UCA.SparkManager;
    using dorlanix.Info;
    using System.Security.Principal;
    using System.Windows.Threading;
    using System.Collections.Concurrent;

    /// <summary>
    /// The constructor is private, so Create and GetInstance are the only ways to obtain an
    /// instance.
    /// </summary>
    public class UserControlSettingsAccountBridgeConferenceViewModel : ViewModelBase
    {
        private static UserControlSettingsAccountBridgeConferenceViewModel instance;

        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public string ServerName
        {
            get
            {
                return this.userBridgeSettings.ServerName;
            }
            set
            {
                this.userBridgeSettings.ServerName = value;
                OnPropertyChanged("ServerName");
            }
        }

        public string DisplayName
        {
            get
            {
                return this.userBridgeSettings.DisplayName;
            }
            set
            {
                // string.Equals is an ordinal, case-sensitive compare, so a change in letter case
                // alone still counts as a change. The same guard appears in the setters below.
                if (!this.userBridgeSettings.DisplayName.Equals(value))
                {
                    this.userBridgeSettings.DisplayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string PrimaryPhoneNumber
        {
            get
            {
                return this.userBridgeSettings.PrimaryPhoneNumber;
            }
            set
            {
                if (!this.userBridgeSettings.PrimaryPhoneNumber.Equals(value))
                {
                    this.userBridgeSettings.PrimaryPhoneNumber = value;
                    OnPropertyChanged("PrimaryPhoneNumber");
                }
            }
        }

        public string AlternatePhoneNumber
        {
            get
            {
                return this.userBridgeSettings.AlternatePhoneNumber;
            }
            set
            {
                if (!this.userBridgeSettings.AlternatePhoneNumber.Equals(value))
                {
                    this.userBridgeSettings.AlternatePhoneNumber = value;
                    OnPropertyChanged("AlternatePhoneNumber");
                }
            }
        }

        public string ModeratorCode
        {
            get
            {
                return this.userBridgeSettings.ModeratorCode;
            }
            set
            {
                if (!this.userBridgeSettings.ModeratorCode.Equals(value))
                {
                    this.userBridgeSettings.ModeratorCode = value;
                    OnPropertyChanged("ModeratorCode");
                }
            }
        }

        public string ParticipantCode
        {
            get
            {
                return this.userBridgeSettings.ParticipantCode;
            }
            set
            {
                if (!this.userBridgeSettings.ParticipantCode.Equals(value))
                {
                    this.userBridgeSettings.ParticipantCode = value;
                    OnPropertyChanged("ParticipantCode");
                }
            }
        }

        public string PinCode
        {
            get
            {
                return this.userBridgeSettings.PinCode;
            }
            set
            {
                if (!this.userBridgeSettings.PinCode.Equals(value))
                {
                    this.userBridgeSettings.PinCode = value;
                    OnPropertyChanged("PinCode");
                }
            }
        }

        /// <summary>
        /// The user entered bridge conferencing settings.
        /// </summary>
        private BridgeConferenceSettings userBridgeSettings = new BridgeConferenceSettings();

        /// <summary>
        /// The original bridge conferencing settings that are in effect now.
        /// </summary>
        private BridgeConferenceSettings originalBridgeSettings = new BridgeConferenceSettings();

        /// <summary>
        /// Singleton constructor not available.
        /// </summary>
        private UserControlSettingsAccountBridgeConferenceViewModel()
        {
            // Register for events

            OneXpsManager manager = OneXpsManager.GetInstance();
            
            // With no manager the view model receives no server updates and keeps whatever values
            // BridgeConferenceSettings starts with.
            if (manager != null)
            {
                manager.ConferenceResourceChangedEventReceived += new OneXpsManager.ConferenceResourceChangedEventHandler(oneXpsManager_ConferenceResourceChangeEventReceived);
            }
        }

        /// <summary>
        /// Creates the singleton view model.
        /// Must be called before calling GetInstance();
        /// </summary>
        /// <returns>The created instance.</returns>
        public static UserControlSettingsAccountBridgeConferenceViewModel Create()
        {
            // A second call throws, so the pane's state lives in a single instance for the whole
            // process.
            if (instance != null)
            {
                throw new Exception("Singleton class UserControlSettingsAccountBridgeConferenceViewModel does not have an instance. You must first call Create().");
            }

            instance = new UserControlSettingsAccountBridgeConferenceViewModel();

            return instance;
        }

        /// <summary>
        /// Gets the singleton view model.
        /// </summary>
        /// <returns>The created instance.</returns>
        public static UserControlSettingsAccountBridgeConferenceViewModel GetInstance()
        {
            // Calls made before Create throw instead of returning null.
            if (instance == null)
            {
                throw new Exception("Singleton class UserControlSettingsAccountBridgeConferenceViewModel does not have an instance. You must first call Create().");
            }

            return instance;
        }

        private void oneXpsManager_ConferenceResourceChangeEventReceived(ConferenceResourceChangeEvent evt)
        {
            // Each text field except the PIN arrives URL-encoded. For example, "%2B100" decodes to
            // "+100", while a raw "+" would decode to a space. Assigning through the properties
            // raises PropertyChanged for the bindings.
            this.DisplayName = System.Web.HttpUtility.UrlDecode(evt.displayName);

            // An empty decoded name is replaced with the localized default conference name.
            if (string.IsNullOrEmpty(this.DisplayName))
            {
                this.DisplayName = Utility.GetResourceString("String_ConferenceDefaultName");
            }

            this.ServerName = System.Web.HttpUtility.UrlDecode(evt.serverName);
            
            this.PrimaryPhoneNumber = System.Web.HttpUtility.UrlDecode(evt.primaryBridgeNumber);
            this.AlternatePhoneNumber = System.Web.HttpUtility.UrlDecode(evt.secondaryBridgeNumber);

            this.ModeratorCode = System.Web.HttpUtility.UrlDecode(evt.moderatorCode);
            this.ParticipantCode = System.Web.HttpUtility.UrlDecode(evt.participantCode);

            // The PIN is stored as received, without URL decoding.
            this.PinCode = evt.pinCode;

            // The received values become the baseline, so a later ResetSettings returns to them
            // rather than to older values.
            SaveBridgeConferencingSettings();
        }

        public void SaveSettings(string pinCode)
        {
            OneXpsManager manager = OneXpsManager.GetInstance();

            if (manager != null)
            {
                // The PIN sent is the trimmed argument, not the PinCode property, and ServerName
                // is not passed.
                manager.SaveBridgeConferencingSettings(this.DisplayName, this.PrimaryPhoneNumber, this.AlternatePhoneNumber, this.ModeratorCode, this.ParticipantCode, pinCode.Trim());
            }
            
            // This runs even when the manager is null, so the values become the new baseline
            // without having been sent.
            SaveBridgeConferencingSettings();
        }

        public void ResetSettings()
        {
            // Copy is called on userBridgeSettings with the baseline as its argument, the reverse
            // of SaveBridgeConferencingSettings. No PropertyChanged is raised here.
            this.userBridgeSettings.Copy(this.originalBridgeSettings);
        }

        private void SaveBridgeConferencingSettings()
        {
            // Copy is called on the baseline with the edited settings as its argument.
            this.originalBridgeSettings.Copy(this.userBridgeSettings);
        }
    }
}
