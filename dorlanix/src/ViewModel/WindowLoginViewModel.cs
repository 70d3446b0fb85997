/*
 * Drives a login window: it holds the typed username and password, decides when Login and Cancel
 * are enabled, and starts the login. With the portal in use, the portal (oneXpsManager) logs in
 * first and the phone endpoint (endpointManager) follows with the stored SIP account. Otherwise
 * the phone endpoint logs in directly. Status events from both managers move the flags through
 * login, failure, logoff and recovery, and failure codes become localized messages raised through
 * LoginFailed. The same object also tracks the call mode, the phone list and the ring-also list
 * from CallModeSettings and the portal, and it changes the ring list on the dispatcher captured at
 * construction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Help;
using dorlanix.Config;
using dorlanix.Log;
using dorlanix.Info;
using System.Windows.Threading;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Created with two non-null managers. It subscribes to their events for its whole lifetime,
    /// and no unsubscription from the managers or the configuration appears here. Call-mode
    /// subscriptions are separate: UserControlVisible attaches them and UserControlHidden removes
    /// them.
    /// </summary>
    public class WindowLoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised by NotifyLoginStarted when the endpoint reports LoginState.LoginStarted. Before
        /// it is raised, the phone-number settings model receives its initial call mode and
        /// other-phone number.
        /// </summary>
        public delegate void LoginStartedEventHandler(
            object source);
        /// <summary>
        /// With no subscriber, NotifyLoginStarted skips both the event and the phone-number
        /// settings update.
        /// </summary>
        public event LoginStartedEventHandler LoginStarted;

        /// <summary>
        /// Carries the title, the message and whether the user should be asked to confirm. It is
        /// raised from ProcessLoginFailure and from the paired-endpoint failure path, which always
        /// passes false for confirmation.
        /// </summary>
        public delegate void LoginFailedEventHandler(
            object source,
            LoginFailedEventArgs e);
        public event LoginFailedEventHandler LoginFailed;

        /// <summary>
        /// Raised at the end of UpdateData. The first call happens inside the constructor, before
        /// anyone can subscribe, so only reloads triggered later by settings changes reach
        /// listeners.
        /// </summary>
        public delegate void PasswordChangedEventHandler(
            object source);
        public event PasswordChangedEventHandler PasswordChanged;

        /// <summary>
        /// Raised when a portal login this window started succeeds but the stored extension or SIP
        /// password in the configuration is empty. In that case the phone login is not attempted.
        /// </summary>
        public delegate void OneXCESEmptyTelephonyCredentialsEventHandler(
            object source);
        public event OneXCESEmptyTelephonyCredentialsEventHandler OneXCESEmptyTelephonyCredentials;

        #region Data

        /// <summary>
        /// Each command is created lazily on the first read of its property and then reused.
        /// </summary>
        private RelayCommand cancelCommand;
        private RelayCommand exitCommand;
        private RelayCommand helpCommand;
        private RelayCommand selectMyComputerCommand;
        private RelayCommand selectDeskPhoneCommand;

        /// <summary>
        /// The three text fields start as empty strings rather than null, so the Equals calls in
        /// their setters have an object to call on from the start.
        /// </summary>
        private string username = string.Empty;
        private string password = string.Empty;
        private string statusText = string.Empty;

        /// <summary>
        /// Both managers are guaranteed non-null by the constructor checks, and nothing here
        /// reassigns them afterwards.
        /// </summary>
        private EndpointManager endpointManager;
        private OneXpsManager oneXpsManager;

        /// <summary>
        /// Backs IsLoginInProgress. While it is true, ValidateLoginData leaves AllowLogin as the
        /// status handlers set it.
        /// </summary>
        private bool isLoginInProgress;
        private bool isLogoffInProgress;

        /// <summary>
        /// Set by ValidateLoginData and by every status handler. It also gates AllowAutoLogin,
        /// whose first branch needs it to be true.
        /// </summary>
        private bool allowLogin;
        private bool allowCancel;
        /// <summary>
        /// Set to true by Login() and on every successful phone login. Once true, only
        /// endpointManager.AutoRelogin can make AllowAutoLogin return true.
        /// </summary>
        private bool loginAttempted;
        /// <summary>
        /// Holds the status code of the last unexpected endpoint logoff. The SCM_LOGOFF_NEW_LOGIN
        /// value means that none is pending.
        /// </summary>
        private ReturnCode unexpectedLogoffError = ReturnCode.SCM_LOGOFF_NEW_LOGIN;

        private Configuration config;
        /// <summary>
        /// Becomes true at the end of the first UpdateData. Settings updates that arrive earlier
        /// are ignored by config_SettingsUpdated.
        /// </summary>
        private bool isInitialized;
        private bool unexpectedLogoffDuringVoipCallOccurred;
        private bool isRestartRequired;
        /// <summary>
        /// True from the portal branch of Login() until the portal reports success, failure or
        /// abort, or until the extension check fails. Most portal and logoff handlers branch on it.
        /// </summary>
        private bool initiatedOneXpsLogin;
        /// <summary>
        /// Set by ProcessLoginFailure for the portal "no endpoint" code. It keeps the portal
        /// session alive through the next phone-login failure.
        /// </summary>
        private bool retainOneXpsLoginOnFailure;
        /// <summary>
        /// Set when a phone login succeeds without a portal session and a portal login is started
        /// to restore it. The portal success handler clears it after refreshing the display name
        /// and server lists.
        /// </summary>
        private bool isOneXpsLinkRecovery;

        private CallModeSettings callModeSettings;
        /// <summary>
        /// Defaults to MyComputer until LoadCallMode copies the mode saved in CallModeSettings.
        /// </summary>
        private CallModeType callMode = CallModeType.MyComputer;
        private System.Collections.ObjectModel.ObservableCollection<PhoneNumber> phoneNumbers = new System.Collections.ObjectModel.ObservableCollection<PhoneNumber>();
        private bool phoneNumbersAdded;
        private string otherPhoneSelectionId = string.Empty;
        private string myExtension = string.Empty;
        private System.Collections.ObjectModel.ObservableCollection<RingPhoneNumber> ringPhoneNumbers = new System.Collections.ObjectModel.ObservableCollection<RingPhoneNumber>();
        private string selectedPrimaryPhone = string.Empty;
        private string ringAlsoNumber = string.Empty;
        /// <summary>
        /// Mirrors the portal's call-block setting, copied in UserControlVisible.
        /// OnCallBlockSettingChanged compares it with the portal value.
        /// </summary>
        private CallBlock.TYPE selectedCallBlockSetting;
        private bool myComputerSelected = false;
        private bool deskPhoneSelected = false;
        private bool isOneXpsUsed = false;
        private bool showAllowBlockCallsOption;
        private bool isDeskphoneModeEnabled = true;
        /// <summary>
        /// Armed by AllowAutoLogin for an automatic relogin while the portal is enabled. It is
        /// consumed or disarmed in ProcessLoginFailure, so at most one silent retry follows each
        /// arming.
        /// </summary>
        private bool needToSecondAttempt = false;

        /// <summary>
        /// Set to the dispatcher of the thread that runs the constructor. LoadPhoneNumbers and
        /// AddMobileNumber run every change to the ring list through it synchronously.
        /// </summary>
        private System.Windows.Threading.Dispatcher dispatcher;

        #endregion Data

        #region Constructors

        /// <summary>
        /// The order below matters. Fields are filled from configuration first, manager and
        /// configuration events are subscribed next, and call-mode settings are fetched before
        /// UserControlVisible, because LoadCallMode and LoadPhoneNumbers read callModeSettings. A
        /// null manager throws ArgumentNullException before any state is touched.
        /// </summary>
        public WindowLoginViewModel(EndpointManager endpointManager, OneXpsManager oneXpsManager)
        {
            if (endpointManager == null)
            {
                throw new ArgumentNullException("endpointManager");
            }
            if (oneXpsManager == null)
            {
                throw new ArgumentNullException("oneXpsManager");
            }

            this.endpointManager = endpointManager;
            this.oneXpsManager = oneXpsManager;

            // The configuration is a shared singleton. Its SettingsUpdated event reaches this
            // object once subscribed below.
            this.config = Configuration.Instance;

            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, creating
            // one if that thread has none. Later ring-list updates are marshalled back to it.
            dispatcher = Dispatcher.CurrentDispatcher;

            // The fields are filled from config before SettingsUpdated is subscribed.
            // isInitialized then allows later updates to refresh them.
            this.UpdateData();

            this.endpointManager.LoginStatusUpdated += new EndpointManager.LoginStatusEventHandler(endpointManager_LoginStatusUpdated);
            this.endpointManager.LogoffStatusUpdated += new EndpointManager.LogoffStatusEventHandler(endpointManager_LogoffStatusUpdated);
            this.endpointManager.UnexpectedLogoffOccurred += new EndpointManager.UnexpectedLogoffEventHandler(endpointManager_UnexpectedLogoffOccurred);
            this.oneXpsManager.LoginStatusUpdated += new OneXpsManager.LoginStatusEventHandler(oneXpsManager_LoginStatusUpdated);
            this.oneXpsManager.LogoffStatusUpdated += new OneXpsManager.LogoffStatusEventHandler(oneXpsManager_LogoffStatusUpdated);
            this.oneXpsManager.UnexpectedLogoffOccurred += new OneXpsManager.UnexpectedLogoffEventHandler(oneXpsManager_UnexpectedLogoffOccurred);
            this.oneXpsManager.ConferenceResourceChangedEventReceived += new OneXpsManager.ConferenceResourceChangedEventHandler(oneXpsManager_ConferenceResourceChangedEventReceived);
            this.config.SettingsUpdated += new Configuration.SettingsUpdatedEvent(config_SettingsUpdated);
            // A snapshot taken once for binding. AllowOneXpsLogin, by contrast, reads the static
            // value on every access.
            IsOneXpsUsed = EndpointManager.IsOneXpsUsed;
            callModeSettings = CallModeSettings.GetInstance();
            this.UserControlVisible();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Bound to the username box. The value passed to Login() and the value compared by
        /// HasDataChanged are this trimmed form.
        /// </summary>
        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                // The value is trimmed before it is compared and stored, so "  bob " and "bob"
                // count as the same name. A null value throws.
                if (!this.username.Equals(value.Trim()))
                {
                    this.username = value.Trim();
                    this.OnPropertyChanged("Username");
                }
            }
        }

        /// <summary>
        /// Login() passes this value to the portal or endpoint exactly as typed, surrounding spaces
        /// included.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                // Unlike Username, the password is stored untrimmed. A null value throws.
                if (!this.password.Equals(value))
                {
                    this.password = value;
                    this.OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Change notification is raised only when the value actually flips, so repeated writes of
        /// the same value from the handlers cost nothing.
        /// </summary>
        public bool AllowLogin
        {
            get
            {
                return this.allowLogin;
            }
            set
            {
                if (!this.allowLogin.Equals(value))
                {
                    this.allowLogin = value;
                    this.OnPropertyChanged("AllowLogin");
                }
            }
        }

        /// <summary>
        /// True only while a cancellable login is running. Cancel() sets it to false before acting,
        /// so a second click does nothing visible.
        /// </summary>
        public bool AllowCancel
        {
            get
            {
                return this.allowCancel;
            }
            set
            {
                if (!this.allowCancel.Equals(value))
                {
                    this.allowCancel = value;
                    this.OnPropertyChanged("AllowCancel");
                }
            }
        }

        public bool AllowAutoLogin
        {
            get
            {
                // && binds tighter than ||, so endpointManager.AutoRelogin alone makes this true,
                // whatever the admin and user auto-login settings, loginAttempted or AllowLogin
                // say. The other branch holds only for the first attempt, while auto-login is
                // allowed and enabled and login is currently allowed.
                if (AdminConfig.Login.AllowAutoLogin &&
                    UserConfigManager.AppData.AutoLogin &&
                    !this.loginAttempted &&
                    this.AllowLogin
                    ||
                    endpointManager.AutoRelogin)
                {
                    // This getter has side effects. When the portal is enabled it records whether
                    // this is an automatic relogin, so that one "portal not logged in" failure can
                    // be retried silently. It then clears AutoRelogin, so a second read can return
                    // false where the first returned true.
                    if (WindowLaunchPad.SparkConfig.UserEnableOneXPortal)
                    {
                        needToSecondAttempt = endpointManager.AutoRelogin;
                    }
                    endpointManager.AutoRelogin = false;

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Driven by the login status handlers and not by Login() itself. It becomes true only once
        /// a manager reports that the login started.
        /// </summary>
        public bool IsLoginInProgress
        {
            get
            {
                return this.isLoginInProgress;
            }
            set
            {
                if (!this.isLoginInProgress.Equals(value))
                {
                    this.isLoginInProgress = value;

                    this.OnPropertyChanged("IsLoginInProgress");
                }
            }
        }

        /// <summary>
        /// Set to true by both logoff handlers when a logoff starts. LogoffCompleted sets it back
        /// to false.
        /// </summary>
        public bool IsLogoffInProgress
        {
            get
            {
                return this.isLogoffInProgress;
            }
            set
            {
                if(!this.isLogoffInProgress.Equals(value))
                {
                    this.isLogoffInProgress = value;

                    this.OnPropertyChanged("IsLogoffInProgress");
                }
            }
        }

        public string StatusText
        {
            get
            {
                return this.statusText;
            }
            set
            {
                if (!this.statusText.Equals(value))
                {
                    this.statusText = value;

                    this.OnPropertyChanged("StatusText");
                }
            }
        }

        /// <summary>
        /// Read live from EndpointManager. UpdateData and HasDataChanged use it to choose between
        /// the portal credentials and the SIP credentials, and config_SettingsUpdated compares it
        /// with the configuration to detect a mode switch.
        /// </summary>
        public bool AllowOneXpsLogin
        {
            get
            {
                return EndpointManager.IsOneXpsUsed;
            }
        }

        /// <summary>
        /// Only an exactly empty custom title falls back to the localized default. Any other
        /// returned value is used as the title.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                var customTitle = Utility.GetCustomLoginTitle();
                if (customTitle != "")
                {
                    return customTitle;
                }

                return Utility.GetResourceString("String_LabelLoginTitle");
            }
        }
       
        /// <summary>
        /// Recomputed from Utility on every read, including each time AllowCustomDisclaimer is
        /// read.
        /// </summary>
        public string CustomDisclaimer
        {
            get
            {
                return Utility.GetCustomEmergencyCallHandlingDisclaimer();
            }
        }

        /// <summary>
        /// Example: a disclaimer of "" or null gives false, so the disclaimer area is hidden. Any
        /// non-empty text gives true.
        /// </summary>
        public bool AllowCustomDisclaimer
        {
            get
            {
                if (string.IsNullOrEmpty(CustomDisclaimer))
                {
                    return false;
                }
                return true;
            }
        }

        public bool HasUnexpectedLogoffOccurred
        {
            get
            {
                // SCM_LOGOFF_NEW_LOGIN serves as the "no unexpected logoff" value. It is both the
                // initial value and the value ClearUnexpectedLogoffError restores.
                return (this.unexpectedLogoffError != ReturnCode.SCM_LOGOFF_NEW_LOGIN);
            }
        }

        /// <summary>
        /// Exposes the stored code so a caller can pass it to CreateUnexpectedLogoffMessage. That
        /// method returns null for codes it has no message for.
        /// </summary>
        public ReturnCode UnexpectedLogoffError
        {
            get
            {
                return this.unexpectedLogoffError;
            }
        }

        /// <summary>
        /// Written from outside. It is read when the endpoint reports LoginStarted, where true
        /// makes the new login non-cancellable.
        /// </summary>
        public bool UnexpectedLogoffDuringVoipCallOccurred
        {
            get
            {
                return this.unexpectedLogoffDuringVoipCallOccurred;
            }
            set
            {
                this.unexpectedLogoffDuringVoipCallOccurred = value;
            }
        }

        /// <summary>
        /// Only config_SettingsUpdated sets it. No member here resets it.
        /// </summary>
        public bool IsRestartRequired
        {
            get
            {
                return this.isRestartRequired;
            }
        }

        /// <summary>
        /// The error-level log entry is written once, when the command object is first built, not
        /// each time it runs. The command can always execute, and Cancel() decides what to do.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    DorlaNixLogger.LoggerInstance.LogError("WindowLoginViewModel CancelCommand is called");

                    this.cancelCommand = new RelayCommand(param => true,
                                                          param => this.Cancel());
                }
               
                return this.cancelCommand;
            }
        }

        /// <summary>
        /// Always executable. It shuts the application down through the launch pad if one exists.
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                if (this.exitCommand == null)
                {
                    this.exitCommand = new RelayCommand(param => true,
                                                        param => ExitApplication());
                }
                return this.exitCommand;
            }
        }

        /// <summary>
        /// Always executable. It opens the help content for the login window.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (this.helpCommand == null)
                {
                    this.helpCommand = new RelayCommand(param => true,
                                                        param => ShowHelpWindow());
                }
                return this.helpCommand;
            }
        }

        /// <summary>
        /// The private setter raises notifications for the two derived selection flags as well,
        /// even when the value is unchanged, because their getters compare against CallMode.
        /// </summary>
        public CallModeType CallMode
        {
            get
            {
                return this.callMode;
            }
            private set
            {
                this.callMode = value;
                OnPropertyChanged("CallMode");
                OnPropertyChanged("IsMyComputerSelected");
                OnPropertyChanged("IsDeskPhoneSelected");
            }
        }
        /// <summary>
        /// CitrixMode is a nullable-style setting read through Value, so it must hold a value
        /// whenever this getter runs.
        /// </summary>
        public bool AllowMyComputerLogin
        {
            get
            {
                // Computer mode is hidden in Citrix mode even when the admin allows it.
                return AdminConfig.Login.AllowMyComputerLogin && !AdminConfig.InstallConfig.CitrixMode.Value;
            }
        }

        /// <summary>
        /// Used directly as the can-execute test of SelectDeskPhoneCommand.
        /// </summary>
        public bool AllowDeskPhoneLogin
        {
            get
            {
                return AdminConfig.Login.AllowDeskPhoneLogin;
            }
        }

        public bool AllowOtherPhoneLogin
        {
            get
            {
                return AdminConfig.Login.AllowOtherPhoneLogin;
            }
        }

        public bool AllowLoginModeVisible
        {
            get
            {
                if (AdminConfig.UISettings.ShowOutgoingCallsTab)
                {
                    int count = 0;

                    // Each allowed mode counts once. Two or three allowed modes show the selector,
                    // for example computer plus desk phone gives 2. A single mode hides it, and it
                    // is always hidden when the outgoing calls tab is off.
                    if (AdminConfig.Login.AllowMyComputerLogin && 
                        !AdminConfig.InstallConfig.CitrixMode.Value)
                    {
                        count++;
                    }

                    if (AdminConfig.Login.AllowDeskPhoneLogin)
                    {
                        count++;
                    }

                    if (AdminConfig.Login.AllowOtherPhoneLogin)
                    {
                        count++;
                    }

                    if (count > 1)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The setter also notifies OtherPhoneSelectionLabel, since that label is looked up from
        /// this Id.
        /// </summary>
        public string OtherPhoneSelectionId
        {
            get
            {
                return this.otherPhoneSelectionId;
            }
            private set
            {
                this.otherPhoneSelectionId = value;
                OnPropertyChanged("OtherPhoneSelectionId");
                OnPropertyChanged("OtherPhoneSelectionLabel");
            }
        }

        /// <summary>
        /// Computed on every read. Callers raise its change notification whenever the Id or the
        /// phone list changes.
        /// </summary>
        public string OtherPhoneSelectionLabel
        {
            get
            {             
                return this.GetSelectedOtherPhoneLabel();
            }
        }

        /// <summary>
        /// LoadPhoneNumbers replaces the whole collection instead of editing it, so bindings see
        /// the new list through this property's change notification.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PhoneNumber> PhoneNumbers
        {
            get
            {
                return this.phoneNumbers;
            }
            private set
            {
                phoneNumbers = value;
                this.OnPropertyChanged("PhoneNumbers");
            }
        }

        /// <summary>
        /// Recomputed on each LoadPhoneNumbers. For example, a list of three phones gives true and
        /// an empty list gives false.
        /// </summary>
        public bool PhoneNumbersAdded
        {
            get
            {
                return phoneNumbersAdded;
            }
            private set
            {
                phoneNumbersAdded = value;
                this.OnPropertyChanged("PhoneNumbersAdded");
            }
        }

        /// <summary>
        /// Raises a notification on every set, even for an unchanged value.
        /// </summary>
        public string MyExtension
        {
            get
            {
                return this.myExtension;
            }
            set
            {
                myExtension = value;
                this.OnPropertyChanged("MyExtension");
            }
        }

        /// <summary>
        /// The command's can-execute test re-reads AllowMyComputerLogin, so it follows the admin
        /// and Citrix settings.
        /// </summary>
        public ICommand SelectMyComputerCommand
        {
            get
            {
                if (this.selectMyComputerCommand == null)
                {
                    this.selectMyComputerCommand = new RelayCommand(param => this.AllowMyComputerLogin,
                                                                    param => this.SelectMyComputer());
                }
                return this.selectMyComputerCommand;
            }
        }

        /// <summary>
        /// UserControlVisible sets it to false when the endpoint uses TCP transport, matching the
        /// SCM_TCP_DESK_PHONE login error.
        /// </summary>
        public bool IsDeskphoneModeEnabled
        {
            get { return isDeskphoneModeEnabled; }
            set
            {
                this.isDeskphoneModeEnabled = value;
                this.OnPropertyChanged("IsDeskphoneModeEnabled");
            }
        }

        /// <summary>
        /// Built lazily like SelectMyComputerCommand, using the null-coalescing assignment form.
        /// </summary>
        public ICommand SelectDeskPhoneCommand
        {
            get
            {
                return this.selectDeskPhoneCommand ?? (this.selectDeskPhoneCommand = new RelayCommand(param => this.AllowDeskPhoneLogin,
                                                                                                     param => this.SelectDeskPhone()));
            }
        }

        /// <summary>
        /// Raises a notification on every set. Nothing else in this class reads the stored value.
        /// </summary>
        public string SelectedPrimaryPhone
        {
            get
            {
                return this.selectedPrimaryPhone;
            }
            set
            {
                this.selectedPrimaryPhone = value;
                this.OnPropertyChanged("SelectedPrimaryPhone");
            }
        }



        /// <summary>
        /// Replacing the collection also notifies RingAlsoNumber, because that label is derived
        /// from the list contents.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<RingPhoneNumber> RingPhoneNumbersList
        {
            get
            {
                return this.ringPhoneNumbers;
            }
            set
            {

                ringPhoneNumbers = value;
                this.OnPropertyChanged("RingPhoneNumbersList");
                this.OnPropertyChanged("RingAlsoNumber");
            }
        }


        /// <summary>
        /// Bound to the call-block choice. OnCallBlockSettingChanged pushes it to the portal when
        /// it differs from the portal's current value.
        /// </summary>
        public CallBlock.TYPE SelectedCallBlockSetting
        {
            get
            {
                return this.selectedCallBlockSetting;
            }
            set
            {
                this.selectedCallBlockSetting = value;
                this.OnPropertyChanged("SelectedCallBlockSetting");
            }
        }
        public string RingAlsoNumber
        {
            get
            {
                // With no ring numbers loaded, the mobile number from account settings is shown as
                // a label and is not added to the list. If no mobile number is set, this returns
                // an empty string.
                if (RingPhoneNumbersList.Count == 0)
                {
                    string tmpnumber = string.Empty;
                    UserControlSettingsAccountMobileViewModel instance = UserControlSettingsAccountMobileViewModel.GetInstance();
                    if (instance != null)
                    {
                        tmpnumber = instance.PhoneNumber;
                        // we won't add RingPhoneNumber to this.RingPhoneNumbersList, we return the mobile phone number tmpnumber without notifying the onexps server
                        if (!string.IsNullOrEmpty(tmpnumber))
                        {
                            RingPhoneNumber ringPhoneNumber = new RingPhoneNumber(new PhoneNumber()
                            {
                                Number = tmpnumber,
                                Name = FindStringResource("String_LabelMobile", "")
                            });
                            if (oneXpsManager.RingMobileNumber)
                            {
                                ringPhoneNumber.IsRingPhoneNumber = true;
                            }
                            tmpnumber = ringPhoneNumber.Label;
                        }
                    }
                    return tmpnumber;
                }
                else
                {
                    // The first entry's label is the default. The first entry flagged to ring
                    // replaces it, so with [A, B*] this returns B's label.
                    string ringAlsoNumber = RingPhoneNumbersList.ElementAt(0).Label;

                    foreach (RingPhoneNumber ringPhoneNumber in ringPhoneNumbers)
                    {
                        if (ringPhoneNumber.IsRingPhoneNumber)
                        {
                            ringAlsoNumber = ringPhoneNumber.Label;
                            break;
                        }
                    }
                    return ringAlsoNumber;
                }
            }
        }

        /// <summary>
        /// The getter reads only CallMode. The setter stores the value in myComputerSelected and
        /// raises the notification, after which bindings re-read CallMode.
        /// </summary>
        public bool IsMyComputerSelected
        {
            get
            {
                return CallMode == CallModeType.MyComputer;
            }
            set
            {
                this.myComputerSelected = value;
                this.OnPropertyChanged("IsMyComputerSelected");
            }
        }

        /// <summary>
        /// Works the same way as IsMyComputerSelected, for the desk phone mode.
        /// </summary>
        public bool IsDeskPhoneSelected
        {
            get
            {
                return CallMode == CallModeType.DeskPhone;
            }
            set
            {
                this.deskPhoneSelected = value;
                this.OnPropertyChanged("IsDeskPhoneSelected");
            }
        }

        /// <summary>
        /// Set once in the constructor from EndpointManager.IsOneXpsUsed. It does not follow later
        /// changes to that static value.
        /// </summary>
        public bool IsOneXpsUsed
        {
            get
            {
                return this.isOneXpsUsed;
            }
            set
            {
                this.isOneXpsUsed = value;
                this.OnPropertyChanged("IsOneXpsUsed");
            }
        }

        /// <summary>
        /// Written by SetAllowBlockCallsOption from the portal manager's AllowBlockCalls.
        /// </summary>
        public bool ShowAllowBlockCallsOption
        {
            get
            {
                return this.showAllowBlockCallsOption;
            }
            set
            {
                this.showAllowBlockCallsOption = value;
                this.OnPropertyChanged("ShowAllowBlockCallsOption");
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Reading AllowAutoLogin clears endpointManager.AutoRelogin and may arm
        /// needToSecondAttempt, so it is read exactly once here. When it is true, the login uses
        /// whatever credentials the fields already hold, normally those UpdateData loaded from
        /// configuration.
        /// </summary>
        public void AutoLoginCheck()
        {
            if (this.AllowAutoLogin)
            {
                this.Login();
            }
        }

        /// <summary>
        /// The username passes through the trimming setter before Login() runs. For example, "
        /// alice " is sent as "alice", while the password is sent as given.
        /// </summary>
        public void Login(string username, string password)
        {
            this.Username = username;
            this.Password = password;

            this.Login();
        }

        public void Cancel()
        {
            // During a phone login, cancelling means logging off the endpoint. Otherwise a portal
            // login this window started is aborted. If neither is true, nothing happens.
            if(endpointManager.IsLoginInProgress)
            {
                this.AllowCancel = false;

                DorlaNixLogger.LoggerInstance.LogError("WindowLoginViewModel Cancel is called");

                endpointManager.Logoff();
                return;
            }

            if(initiatedOneXpsLogin)
            {
                this.AllowCancel = false;

                oneXpsManager.AbortLogon();
            }

        }

        /// <summary>
        /// Pairs the stored Username with a password supplied by the caller, so AllowLogin can be
        /// updated as the password is typed.
        /// </summary>
        public void ValidateLoginData(string password)
        {
            ValidateLoginData(Username, password);
        }

        /// <summary>
        /// Example: username "alice" with an empty password gives AllowLogin false, and both fields
        /// filled gives true.
        /// </summary>
        public void ValidateLoginData(string username, string password)
        {
            if (!this.IsLoginInProgress)
            {
                // Login is allowed only when both fields are non-empty. While a login is in
                // progress the flag is left as the login handlers set it.
                this.AllowLogin = !(string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password));
            }
        }

        public void ValidateLoginCredentials()
        {
            // The admin check may rewrite username and password through ref, writing the fields
            // directly. In that case no property change is raised. When the check fails, the
            // launch pad verifies the credentials.
            if (!AdminConfig.ValidateLoginCredentials(ref username, ref password))
            {
                this.VerifyLoginCredentials();
            }
        }

        /// <summary>
        /// The session end goes through the engine resolved from the service locator. Cancel is
        /// then enabled again, because the recovery login had been made non-cancellable.
        /// </summary>
        public void EndActiveCallOnRecovery()
        {
            ServiceLocator.Current.GetInstance<IEngine>().RequestEndSession(-1);

            this.AllowCancel = true;
        }

        /// <summary>
        /// Only the field is reset. No change notification is raised for
        /// HasUnexpectedLogoffOccurred.
        /// </summary>
        public void ClearUnexpectedLogoffError()
        {
            this.unexpectedLogoffError = ReturnCode.SCM_LOGOFF_NEW_LOGIN;
        }

        /// <summary>
        /// Used after the user accepts an existing-login or active-session prompt, where
        /// ProcessLoginFailure returned true and the portal session was kept.
        /// </summary>
        public void LoginConfirmed()
        {
            endpointManager.LoginConfirmed();
        }

        /// <summary>
        /// Used when the user declines that prompt. The portal session kept for the retry is ended,
        /// if one is still up.
        /// </summary>
        public void LoginNotConfirmed()
        {
            if(oneXpsManager.IsLoggedIn)
            {
                oneXpsManager.Logoff();
            }
        }
        #endregion Public Methods

        #region Public Static Methods
        /// <summary>
        /// With no settings window open, a new one is created and shown modally, which blocks until
        /// it closes. An existing one is only shown again, without blocking.
        /// </summary>
        public static void ShowSettings(Window window)
        {
            WindowSettingsGeneral windowSettings = WindowSettingsGeneral.GetInstance();
            if (windowSettings == null)
            {
                windowSettings = WindowSettingsGeneral.Create(window);
                windowSettings.ShowDialog();
            }
            else
            {
                windowSettings.Show();
            }
        }

        public static void ShowAboutWindow(Window window)
        {
            WindowLaunchPad.ShowAboutWindow(window);
        }

        public static void ShowHelpWindow()
        {
            Content.Open(Help.ID.Window_Login);
        }

        /// <summary>
        /// Does nothing when no launch pad instance exists. Otherwise it logs at error level and
        /// shuts the launch pad down.
        /// </summary>
        public static void ExitApplication()
        {
            WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
            if (windowLaunchPad != null)
            {
                DorlaNixLogger.LoggerInstance.LogError("WindowLoginViewModel ExitApplication is called");

                windowLaunchPad.Shutdown();
            }
        }

        public static WindowMessageBox CreateLoginErrorMessage(Window window,
                                                               string title,
                                                               string message,
                                                               bool confirmLoginPending)
        {
            // The two retry-style login errors become a confirm box. All other errors become a
            // plain error box.
            WindowMessageBox.MessageType messageType = confirmLoginPending
                                                       ? WindowMessageBox.MessageType.CONFIRMATION
                                                       : WindowMessageBox.MessageType.STOP;

            return WindowMessageBox.Create(window, title, message, messageType); 
        }

        /// <summary>
        /// Built as an alert box with localized title and text. EndActiveCallOnRecovery ends the
        /// call when the user agrees.
        /// </summary>
        public static WindowMessageBox CreateActiveCallRecoveryMessage(Window window)
        {
            string title = Utility.GetResourceString("String_TitleActiveCall");
            string message = Utility.GetResourceString("String_MessageEndActiveCall");

            WindowMessageBox windowMessageBox = WindowMessageBox.Create(window, title, message, WindowMessageBox.MessageType.ALERT);

            return windowMessageBox;
        }

        public static WindowMessageBox CreateUnexpectedLogoffMessage(Window window, ReturnCode unexpectedLogoffError)
        {
            string title = Utility.GetResourceString("String_TitleLoggedOut");
            string message = string.Empty;

            switch (unexpectedLogoffError)
            {
                case ReturnCode.SCM_STATUS_NOT_IN_SERVICE:
                    message = Utility.GetResourceString("String_MessageOutOfService");
                    break;
                case ReturnCode.SCM_LOGOFF_SERVER_LOGIN:
                    message = Utility.GetResourceString("String_MessageLoggedOffByServer");
                    break;
                default:
                    // Only out-of-service and server-initiated logoffs produce a message. For any
                    // other code callers get null and must check for it.
                    return null;
            }

            // If the login window no longer exists, the box is created without an owner window.
            if (WindowLogin.GetInstance() != null)
            {
                return WindowMessageBox.Create(window, title, message, WindowMessageBox.MessageType.NOTIFY);
            }
            else
            {
                return WindowMessageBox.Create(null, title, message, WindowMessageBox.MessageType.NOTIFY);
            }
        }

        /// <summary>
        /// Shown after config_SettingsUpdated sets IsRestartRequired because the portal mode
        /// changed.
        /// </summary>
        public static WindowMessageBox CreateRestartRequiredMessage(Window window)
        {
            string title = Utility.GetResourceString("String_LabelRestartRequired");
            string message = Utility.GetResourceString("String_MessageRestartRequired");

            WindowMessageBox windowMessageBox = WindowMessageBox.Create(window, title, message, WindowMessageBox.MessageType.ALERT);

            return windowMessageBox;
        }

        /// <summary>
        /// The title is deliberately empty and only the localized message is shown, as an alert.
        /// </summary>
        public static WindowMessageBox CreateEmptyTelephonyCredentialsMessage(Window window)
        {
            string message = Utility.GetResourceString("String_MessageEmptyExtensionPwd");

            WindowMessageBox windowMessageBox = WindowMessageBox.Create(window, "", message, WindowMessageBox.MessageType.ALERT);

            return windowMessageBox;
        }

        /// <summary>
        /// Thin pass-through to Utility, so the view can reposition the window through its view
        /// model.
        /// </summary>
        public static void ValidateWindowPosition(Window window)
        {
            Utility.ValidateWindowPosition(window);
        }

        
        //to set the Menu path for "My Phone" button on the Window Login 
        //to enable menu and submenu from code behind
        public static void ShowButtonMenu(System.Windows.Controls.Button button)
        {
            Utility.ShowButtonMenu(button);
        }
        #endregion Public Static Methods

        #region Private Methods

        /// <summary>
        /// loginAttempted is set first so that AllowAutoLogin's first branch cannot fire again.
        /// initiatedOneXpsLogin is reset so that a phone-only path leaves the portal handlers
        /// inactive, and the unexpected-logoff error is cleared so that HasUnexpectedLogoffOccurred
        /// reads false for the new attempt.
        /// </summary>
        private void Login()
        {
            this.loginAttempted = true;
            initiatedOneXpsLogin = false;

            this.ClearUnexpectedLogoffError();

            if (EndpointManager.IsOneXpsUsed)
            {
                // If the portal session already exists, only the phone login runs, using
                // credentials the endpoint manager already holds. The entered username and
                // password are not passed.
                if(oneXpsManager.IsLoggedIn)
                {
                    endpointManager.Login();
                }
                else
                {
                    // This is set before calling the portal login, so the portal status handlers
                    // treat the resulting events as a login this window started. It is reset if
                    // Login reports it did not start.
                    initiatedOneXpsLogin = true;
                    if (!oneXpsManager.Login(username, password))
                    {
                        initiatedOneXpsLogin = false;
                    }
                }
            }
            else
            {
                // Without the portal, the entered credentials go straight to the phone login.
                endpointManager.Login(username, password);
            }
        }

        private void ValidateLoginData()
        {
            this.ValidateLoginData(Username, Password);
        }

        /// <summary>
        /// Maps a login status code to a localized title and message and raises LoginFailed. It
        /// returns true only when the user must confirm a retry. oneXps tells whether the failure
        /// came from the portal or the phone side, which changes the SSL wording. Most codes keep
        /// the default title and only pick a message. Example: SCM_LOGIN_NEW_LOGIN_RETRY sets the
        /// existing-login title and message and confirmLogin to true, raises LoginFailed with
        /// confirmation, and returns true.
        /// </summary>
        private bool ProcessLoginFailure(ReturnCode errorCode, bool oneXps)
        {
            string title = Utility.GetResourceString("String_TitleLoginError");
            string message = "";
            bool confirmLogin = false;
            switch (errorCode)
            {
                // Each case picks one resource string and breaks to the common notify step after
                // the switch.
                case ReturnCode.SCM_LOGIN_UC_UNAVAILABLE:
                    message = Utility.GetResourceString("String_MessageNotSupported");
                    break;
                case ReturnCode.SCM_LOGIN_NAT_PROBLEM:
                    message = Utility.GetResourceString("String_MessageNAPT");
                    break;
                case ReturnCode.SCM_GATEWAY_ERROR:
                    message = Utility.GetResourceString("String_MessageGatewayError");
                    break;
                case ReturnCode.SCM_STATUS_NOT_IN_SERVICE:
                    message = Utility.GetResourceString("String_MessageOutOfService");
                    break;
                case ReturnCode.SCM_STATUS_LIMIT_REACHED:
                    message = Utility.GetResourceString("String_MessageLimitReached");
                    break;
                case ReturnCode.SCM_INVALID_EMERGENCY_OPTION:
                    message = Utility.GetResourceString("String_MessageIncompatibleEmergencyOption");
                    break;
                case ReturnCode.SCM_INVALID_SETTYPE:
                    message = Utility.GetResourceString("String_MessageInvalidSetType");
                    break;
                case ReturnCode.SCM_SERVICE_BUSY:
                    message = Utility.GetResourceString("String_MessageBusy");
                    break;
                case ReturnCode.SCM_STATUS_TIMEOUT:
                    message = Utility.GetResourceString("String_MessageTimedOut");
                    break;
                case ReturnCode.SCM_INVALID_TYPE:
                    message = Utility.GetResourceString("String_MessageInvalidType");
                    break;
                case ReturnCode.SCM_INVALID_PARAMETER:
                    message = Utility.GetResourceString("String_MessageInvalidParameter");
                    break;
                case ReturnCode.SCM_STATUS_FAILED:
                    message = Utility.GetResourceString("String_MessageLoginFailed");
                    break;
                case ReturnCode.SCM_NO_SERVER_ADDRESS:
                    message = Utility.GetResourceString("String_MessageNoServerAddress");
                    break;
                // Both retry codes share one title and differ only in message. They are the only
                // codes that set the confirmation flag and make this method return true.
                case ReturnCode.SCM_LOGIN_NEW_LOGIN_RETRY:
                    message = Utility.GetResourceString("String_MessageExistingLogin");
                    title = Utility.GetResourceString("String_TitleExistingLogin");
                    confirmLogin = true;
                    break;
                case ReturnCode.SCM_LOGIN_ACTIVE_EXISTS_RETRY:
                    message = Utility.GetResourceString("String_MessageActiveSession");
                    title = Utility.GetResourceString("String_TitleExistingLogin");
                    confirmLogin = true;
                    break;
                case ReturnCode.SCM_STATUS_INVALID_AUTH:
                    // With the portal in use, bad phone credentials are reported as telephony
                    // settings. Without it, the wording depends on the signalling protocol:
                    // extension for SP_ACM, username otherwise.
                    if(EndpointManager.IsOneXpsUsed)
                    {
                        message = Utility.GetResourceString("String_MessageInvalidTelephonySettings");
                    }
                    else
                    {
                        message = Utility.GetResourceString((EndpointManager.SignalProtocol == etSignalProtocol.H323) ? "String_MessageInvalidExtensionOrPassword" : "String_MessageInvalidUsernameOrPassword");
                    }
                    break;
                // SUCCESS returns false without notifying anyone.
                case ReturnCode.SUCCESS:
                    return confirmLogin;
                // The only code besides the retry codes that replaces the default title.
                case ReturnCode.SCM_STATUS_FAILED_CRITICAL:
                    title = Utility.GetResourceString("String_TitleCriticalError");
                    message = Utility.GetResourceString("String_MessageGenericCriticalError");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_NO_ENDPOINT:
                    if(EndpointManager.IsOneXpsUsed)
                    {
                        // When the portal has no endpoint for the user, the portal login stays up
                        // on the failure that follows. The LoginFailed handler reads this flag.
                        retainOneXpsLoginOnFailure = true;
                    }
                    message = Utility.GetResourceString("String_MessageSCNoEndpointFound");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_INVALID_SERVICE:
                    message = Utility.GetResourceString("String_Message1XSInvalidURL");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_INVALID_CREDENTIALS:
                    message = Utility.GetResourceString("String_MessageInvalidUsernameOrPassword");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_NOT_LOGGED_IN:
                    // This is the single silent retry armed by AllowAutoLogin. Login() runs again
                    // and no error is shown. needToSecondAttempt is cleared here, so if the
                    // retry fails the same way the error is shown.
                    if(needToSecondAttempt)
                    {
                        needToSecondAttempt = false;
                        // The retry re-enters Login(), which resets initiatedOneXpsLogin and
                        // starts the portal or phone login again. The caller then continues as for
                        // any non-confirming result.
                        this.Login();
                        return confirmLogin;
                    }
                    else
                    {
                        message = Utility.GetResourceString("String_Message1XSSessionLoggedOff");
                    }
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_USERNAME_MISMATCH:
                    message = Utility.GetResourceString("String_Message1XSUsernameMismatch");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_INIT_FAILED:
                    message = Utility.GetResourceString("String_Message1XSInitializationFailed");
                    break;
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_TERMINATED:
                    message = Utility.GetResourceString("String_Message1XSUserTerminated");
                    break;
                case ReturnCode.SCM_LOGIN_SSL_REMOTE_CERT:
                    // The resource string's placeholder receives "HTTP" for a portal failure and
                    // "SIP" for a phone failure.
                    message = string.Format(Utility.GetResourceString("String_MessageSslRemoteCertError"), (oneXps ? "HTTP" : "SIP"));
                    break;
                case ReturnCode.SCM_LOGIN_SSL_CONNECT_FAIL:
                    message = string.Format(Utility.GetResourceString("String_MessageSslConnectError"), (oneXps ? "HTTP" : "SIP"));
                    break;
                case ReturnCode.SCM_LOGIN_SSL_UNTRUSTED_CERT:
                    message = Utility.GetResourceString("String_MessageLoginCertUntrusted");
                    break;
                case ReturnCode.SCM_LOGIN_SSL_EXPIRIED_CERT:
                    message = Utility.GetResourceString("String_MessageLoginCertExpired");
                    break;
                // These certificate problems all share one generic certificate message.
                case ReturnCode.SCM_LOGIN_SSL_INVALID_KU:
                case ReturnCode.SCM_LOGIN_SSL_NO_SAN:
                case ReturnCode.SCM_LOGIN_SSL_INVALID_SAN:
                case ReturnCode.SCM_LOGIN_SSL_NO_EKU:
                case ReturnCode.SCM_LOGIN_SSL_INVALID_EKU:
                    message = Utility.GetResourceString("String_MessageLoginCertProblem");
                    break;
                // These codes, and any code not listed, get the generic login-failed message under
                // the default title.
                case ReturnCode.SCM_LOGIN_EXTENSION_ERROR:
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_PHONE_NO_MATCH:
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_PHONE_ALREADY_LOGGEDIN:
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_PHONE_IS_NULL:
                case ReturnCode.SCM_LOGIN_ONEXPORTAL_PHONE_NOT_LOGGEDIN:
                // This default sits in the middle of the switch. That does not change matching,
                // since C# picks the case label by value, so the cases after it are still reached.
                default:
                    message = Utility.GetResourceString("String_MessageLoginFailed");
                    break;
                // Matches IsDeskphoneModeEnabled, which UserControlVisible turns off for TCP
                // transport.
                case ReturnCode.SCM_TCP_DESK_PHONE:
                    message = Utility.GetResourceString("String_MessageDeskphoneNotAllowedInTCP");
                    break;
                case ReturnCode.SCM_SAME_TELECOMMUTER_EXTENSION:
                    message = Utility.GetResourceString("String_MessageTelecommuterNumberSameAsExtension");
                    break;
            }

            // This suppresses the error only for the retried "portal not logged in" case. Every
            // other code, SUCCESS excepted since it returns early, is shown to the user and
            // disarms the retry.
            if (errorCode != ReturnCode.SCM_LOGIN_ONEXPORTAL_NOT_LOGGED_IN ||
                !needToSecondAttempt)
            {
                this.NotifyLoginFailed(title, message, confirmLogin);
                needToSecondAttempt = false;
            }

            return confirmLogin;
        }

        /// <summary>
        /// This compares against the same credential pair that UpdateData loads, chosen by portal
        /// mode.
        /// </summary>
        private bool HasDataChanged()
        {
            string configUsername;
            string configPassword;
            if (AllowOneXpsLogin)
            {
                configUsername = config.OneXPortalUserName;
                configPassword = config.OneXPortalPassword;
            }
            else
            {
                configUsername = config.UserAccount;
                configPassword = config.SipUserPassword;
            }
            // String.Equals is exact and case-sensitive. Username is stored trimmed, so a
            // configuration value with surrounding spaces always counts as changed. For example,
            // config " bob" against field "bob" reports a change, and UpdateData then reloads
            // "bob".
            if (!Username.Equals(configUsername) ||
                !Password.Equals(configPassword))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the credential pair that matches the portal mode into the properties, whose
        /// setters notify only on real changes. It then refreshes AllowLogin and raises
        /// PasswordChanged, so the view can refill a password box that cannot bind directly.
        /// </summary>
        private void UpdateData()
        {
            if (AllowOneXpsLogin)
            {
                Username = config.OneXPortalUserName;
                Password = config.OneXPortalPassword;
            }
            else
            {
                Username = config.UserAccount;
                Password = config.SipUserPassword;
            }

            // Recomputes AllowLogin from the loaded pair, for example disabling Login when the
            // stored password is empty, unless a login is already running.
            this.ValidateLoginData();
            this.NotifyPasswordChanged();

            if (!isInitialized)
            {
                isInitialized = true;
            }
        }

        /// <summary>
        /// Requires a launch pad instance. Its result is used without a null check.
        /// </summary>
        private void VerifyLoginCredentials()
        {
            WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
            windowLaunchPad.VerifyLoginCredentials();
        }

        /// <summary>
        /// Returns the buttons to the logged-off state: Login on, Cancel off. The phone-number
        /// settings model is created if missing and receives the saved call mode, with its
        /// other-phone number cleared. It is reached from the endpoint logoff when no portal
        /// session remains, or from the portal logoff.
        /// </summary>
        private void LogoffCompleted()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Logoff Completed.");
            IsLogoffInProgress = false;
            AllowLogin = true;
            AllowCancel = false;

            if (UserControlSettingsPhoneNumbersViewModel.GetInstance() == null)
            {
                UserControlSettingsPhoneNumbersViewModel.Create();
            }

            UserControlSettingsPhoneNumbersViewModel.GetInstance().InitialCallMode = callModeSettings.CallMode;
            // On logoff the initial other-phone number is reset to "". On login start it is taken
            // from the call mode settings.
            UserControlSettingsPhoneNumbersViewModel.GetInstance().InitialOtherPhoneNumber = "";
        }

        private void NotifyLoginStarted()
        {
            if (LoginStarted != null)
            {
                // The phone-number settings model gets its initial call mode and other-phone
                // number only when someone listens to LoginStarted. It is created first if
                // missing.
                if (UserControlSettingsPhoneNumbersViewModel.GetInstance() == null)
                {
                    UserControlSettingsPhoneNumbersViewModel.Create();
                }

                UserControlSettingsPhoneNumbersViewModel.GetInstance().InitialCallMode = callModeSettings.CallMode;
                UserControlSettingsPhoneNumbersViewModel.GetInstance().InitialOtherPhoneNumber = callModeSettings.OtherPhoneSelectionNumber;

                LoginStarted(this);
            }
        }

        /// <summary>
        /// With no subscriber, the failure text is dropped and the user sees nothing.
        /// </summary>
        private void NotifyLoginFailed(string title, string message, bool confirmLogin)
        {
            if (LoginFailed != null)
            {
                LoginFailedEventArgs e = new LoginFailedEventArgs(title, message, confirmLogin);
                LoginFailed(this, e);
            }
        }

        /// <summary>
        /// Like the other Notify methods, it raises the event only when there is at least one
        /// subscriber.
        /// </summary>
        private void NotifyPasswordChanged()
        {
            if (PasswordChanged != null)
            {
                PasswordChanged(this);
            }
        }

        private void NotifyEmptyTelephonyCredentials()
        {
            if (OneXCESEmptyTelephonyCredentials != null)
            {
                OneXCESEmptyTelephonyCredentials(this);
            }
        }

        #endregion Private Methods

        #region Event Handlers
        /// <summary>
        /// Follows the phone endpoint through a login. Start disables Login and may enable Cancel,
        /// progress shows the server, success locks both buttons and may restore the portal link,
        /// and failure re-enables Login and reports the error. Paired-endpoint logins are handled
        /// separately with their own messages.
        /// </summary>
        private void endpointManager_LoginStatusUpdated(object source, LoginStatusEventArgs e)
        {
            switch (e.LoginState)
            {
                case LoginState.LoginStarted:
                    this.StatusText = string.Empty;
                    this.AllowLogin = false;
                    this.IsLoginInProgress = true;
                    // While recovering from a logoff that happened during a VoIP call, the login
                    // cannot be cancelled.
                    this.AllowCancel = !this.UnexpectedLogoffDuringVoipCallOccurred;
                    this.NotifyLoginStarted();
                    break;
                case LoginState.LoginInProgress:
                    // An empty or missing server address leaves the current status text in place.
                    if (!string.IsNullOrEmpty(e.ServerAddress))
                    {
                        this.StatusText = string.Format(Utility.GetResourceString("String_LabelConnectingTo"), e.ServerAddress);
                    }
                    break;
                case LoginState.LoginSuccessful:
                    this.StatusText = string.Empty;
                    this.IsLoginInProgress = false;
                    this.AllowLogin = false;
                    this.AllowCancel = false;
                    // Set here too, so a successful login from any source stops the first-attempt
                    // branch of AllowAutoLogin.
                    loginAttempted = true;

                    // The phone is logged in but the portal is not, so the portal link is
                    // restored. isOneXpsLinkRecovery lets the portal success handler finish the
                    // recovery.
                    if(EndpointManager.IsOneXpsUsed && !oneXpsManager.IsLoggedIn)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Phone login successful while OneXps is in use but we are not logged into OneXps. Initiating OneXps login.");

                        oneXpsManager.Login();
                        isOneXpsLinkRecovery = true;
                    }
                    break;
                case LoginState.LoginFailed:
                    this.StatusText = string.Empty;
                    this.IsLoginInProgress = false;
                    this.AllowLogin = true;
                    this.AllowCancel = false;

                    // ProcessLoginFailure returns true only for the existing-login and
                    // active-session codes, where the user is asked to confirm. The portal session
                    // is kept then, so a confirmed retry can reuse it. Otherwise it is logged off,
                    // unless a "no endpoint" failure asked to keep it.
                    if(!ProcessLoginFailure(e.StatusCode, false))
                    {
                        if(oneXpsManager.IsLoggedIn && !retainOneXpsLoginOnFailure)
                        {
                            oneXpsManager.Logoff();
                        }
                        // The keep-portal flag applies to one failure only and is reset here. The
                        // paired-endpoint failure path reads it but does not reset it.
                        retainOneXpsLoginOnFailure = false;
                    }
                    break;

                // Unlike a normal start, Cancel stays off and LoginStarted is not raised, so the
                // phone-number settings model is not touched.
                case LoginState.PairedEndpointLoginStarted:
                    this.StatusText = string.Empty;
                    this.AllowLogin = false;
                    this.IsLoginInProgress = true;
                    this.AllowCancel = false;
                    break;

                case LoginState.PairedEndpointLoginFailed:
                    {
                        this.StatusText = string.Empty;
                        this.IsLoginInProgress = false;
                        this.AllowLogin = true;
                        this.AllowCancel = false;

                        string title = Utility.GetResourceString("String_TitleLoginError");
                        string message = "";

                        // Only a lost VDI connection has its own message. SCM_LOGIN_VDI_FAILED and
                        // every other code share the generic VDI failure text, always without a
                        // confirmation prompt.
                        switch (e.StatusCode)
                        {
                            case ReturnCode.SCM_LOGIN_VDI_CONNECTION_LOST:
                                message = Utility.GetResourceString("String_MessageVDICConnectionFailed");
                                break;

                            case ReturnCode.SCM_LOGIN_VDI_FAILED:
                            default:
                                message = Utility.GetResourceString("String_MessageVDICLoginFailed");
                                break;

                        }
                        this.NotifyLoginFailed(title, message, false);
                        if (oneXpsManager.IsLoggedIn && !retainOneXpsLoginOnFailure)
                        {
                            oneXpsManager.Logoff();
                        }
                    }
                    break;
            }
        }

        private void endpointManager_LogoffStatusUpdated(object source, LogoffStatusEventArgs e)
        {
            switch (e.LogoffState)
            {
                case LogoffState.LogoffStarted:
                case LogoffState.LogoffInProgress:
                    this.IsLogoffInProgress = true;
                    // While a portal login this window started is still pending, a phone logoff
                    // must not re-enable the Login button.
                    if(!initiatedOneXpsLogin)
                    {
                        this.AllowLogin = true;
                    }
                    this.AllowCancel = false;
                    break;
                case LogoffState.LogoffSuccessful:
                    // When the portal is still logged in, the end of the logoff is left to the
                    // portal's LogoffSuccessful event. That event calls LogoffCompleted.
                    if(!oneXpsManager.IsLoggedIn)
                    {
                        this.LogoffCompleted();
                    }
                    break;

                // A failed logoff leaves every flag as it was, including IsLogoffInProgress.
                case LogoffState.LogoffFailed:
                default:
                    break;
            }
        }

        private void endpointManager_UnexpectedLogoffOccurred(object source, EndpointStatusEventArgs e)
        {
            this.unexpectedLogoffError = e.StatusCode;

            // The phone dropped on its own, so the portal session is ended too. The stored status
            // code then drives HasUnexpectedLogoffOccurred.
            if(oneXpsManager.IsLoggedIn)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("The endpoint has logged off unexpectedly while logged into OneXps. Initiating OneXps logoff.");
                
                oneXpsManager.Logoff();
            }
        }

        /// <summary>
        /// Follows the portal through a login. Start, failure and abort touch the UI only when this
        /// window's Login() started the portal login. A success always triggers the mobile and
        /// outgoing-call requests, whoever started it.
        /// </summary>
        private void oneXpsManager_LoginStatusUpdated(object source, OneXpsLoginStatusEventArgs e)
        {
            switch (e.LoginState)
            {
                case LoginState.LoginStarted:
                    // A portal login started elsewhere, such as the link recovery after a phone
                    // success, leaves the buttons alone.
                    if(initiatedOneXpsLogin)
                    {
                        this.StatusText = string.Empty;
                        this.AllowLogin = false;
                        this.AllowCancel = true;
                        this.IsLoginInProgress = true;
                    }
                    break;
                case LoginState.LoginSuccessful:
                    if (initiatedOneXpsLogin)
                    {
                        // After a portal login this window started, the phone login follows with
                        // the stored SIP account, not the portal credentials typed in the window.
                        if (!endpointManager.IsLoggedIn)
                        {
                            DorlaNixLogger.LoggerInstance.LogDebug("OneXps login successful. Initiating phone login.");

                            // An empty stored extension or SIP password cannot be used for the
                            // phone login. Subscribers are told, and the phone login is not
                            // attempted.
                            if(string.IsNullOrEmpty(config.UserAccount) ||
                               string.IsNullOrEmpty(config.SipUserPassword))
                            {
                                this.NotifyEmptyTelephonyCredentials(); 
                            }
                            else if(!e.Exension.Equals(config.UserAccount))
                            {
                                this.StatusText = string.Empty;
                                this.IsLoginInProgress = false;
                                this.AllowLogin = true;
                                this.AllowCancel = false;

                                initiatedOneXpsLogin = false;

                                oneXpsManager.Logoff();

                                this.ProcessLoginFailure(ReturnCode.SCM_STATUS_INVALID_AUTH, true);
                            }
                            else
                            {
                                // The phone login uses the configuration's UserAccount and
                                // SipUserPassword, both known here to be non-empty.
                                endpointManager.Login(config.UserAccount, config.SipUserPassword);
                            }

                        }

                        // This is cleared on every success path, so later portal events are not
                        // treated as part of this login.
                        initiatedOneXpsLogin = false;
                    }

                    // This finishes a recovery started when the phone came up without the portal.
                    // It refreshes the display name and server lists once, then clears the flag.
                    if(endpointManager.IsLoggedIn && isOneXpsLinkRecovery)
                    {
                        WindowLaunchPad.GetInstance().SetDisplayName(oneXpsManager.DisplayName);
                        oneXpsManager.RequestServerLists();
                        isOneXpsLinkRecovery = false;
                    }

                    // These requests run after every successful portal login, including ones this
                    // window did not start.
                    oneXpsManager.RequestMobileApplications(UserConfigManager.AppData.CultureName);
                    oneXpsManager.RequestMobileCountryCodes();
                    oneXpsManager.RequestMobileSettings();
                    oneXpsManager.SaveOutgoingCallSettings();
                    break;

                case LoginState.LoginFailed:
                    if(initiatedOneXpsLogin)
                    {
                        this.StatusText = string.Empty;
                        this.IsLoginInProgress = false;
                        this.AllowLogin = true;
                        this.AllowCancel = false;

                        // The flag is cleared before ProcessLoginFailure. A silent retry inside it
                        // calls Login(), which may set the flag again, and clearing it afterwards
                        // would undo that.
                        initiatedOneXpsLogin = false;

                        this.ProcessLoginFailure(e.StatusCode, true);
                    }
                    break;
                // AbortLogon from Cancel() leads here. The buttons return to the ready state and
                // no error is shown.
                case LoginState.LoginAborted:
                    if (this.initiatedOneXpsLogin)
                    {
                        this.StatusText = string.Empty;
                        this.IsLoginInProgress = false;
                        this.AllowLogin = true;
                        this.AllowCancel = false;

                        this.initiatedOneXpsLogin = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void oneXpsManager_LogoffStatusUpdated(object source, LogoffStatusEventArgs e)
        {
            switch (e.LogoffState)
            {
                case LogoffState.LogoffStarted:
                case LogoffState.LogoffInProgress:
                    this.IsLogoffInProgress = true;
                    // A portal logoff that is part of a login this window started keeps Login
                    // disabled. Any other portal logoff enables it.
                    if (this.initiatedOneXpsLogin)
                    {
                        this.AllowLogin = false;
                    }
                    else
                    {
                        this.AllowLogin = true;
                    }
                    this.AllowCancel = false;
                    break;
                // Unlike the endpoint handler, the portal's successful logoff always finishes the
                // logoff, with no check of the other manager.
                case LogoffState.LogoffSuccessful:
                    this.LogoffCompleted();
                    break;
                case LogoffState.LogoffFailed:
                default:
                    break;
            }
        }

        /// <summary>
        /// Portal unexpected logoffs are subscribed, but they leave this window's state unchanged.
        /// </summary>
        private void oneXpsManager_UnexpectedLogoffOccurred(object source, EndpointStatusEventArgs e)
        {
        }

        private void config_SettingsUpdated()
        {
            if (this.isInitialized)
            {
                // Switching portal mode in settings cannot take effect in this window. It is
                // flagged as needing a restart, and the flag is never cleared.
                if (this.AllowOneXpsLogin != config.UsingOneXPortal && !this.isRestartRequired)
                {
                    this.isRestartRequired = true;
                }

                // Fields are reloaded only when the stored credentials differ from the ones shown.
                // This keeps typing from being overwritten by unrelated settings changes.
                if (HasDataChanged())
                {
                    this.UpdateData();
                }
            }
        }

        private void oneXpsManager_ConferenceResourceChangedEventReceived(ConferenceResourceChangeEvent e)
        {
            // A conference resource change ends the chance to cancel.
            this.AllowCancel = false;
        }

        /// <summary>
        /// Attached in UserControlVisible and removed in UserControlHidden, so it runs only while
        /// the control is shown.
        /// </summary>
        private void callModeSettings_CallModeChanged(object source)
        {
            this.LoadCallMode();
        }

        /// <summary>
        /// Serves both the internal and the external phone-number change events.
        /// </summary>
        private void callModeSettings_PhoneNumbersChanged(object source)
        {
            this.LoadPhoneNumbers();
        }
        #endregion Event Handlers

        #region Call Mode

        /// <summary>
        /// Mode first, then the Id, then the marks on the phones. During construction the phone
        /// list is still empty at this point, so no phone is marked until LoadPhoneNumbers runs.
        /// </summary>
        private void LoadCallMode()
        {
            this.CallMode = callModeSettings.CallMode;
            this.OtherPhoneSelectionId = callModeSettings.OtherPhoneSelectionId;
            this.CheckOtherPhoneSelectionNumber();
        }

        /// <summary>
        /// Clears the selected Id, raising the label notification, and unmarks every phone that was
        /// marked.
        /// </summary>
        private void ClearOtherPhoneSelection()
        {
            this.OtherPhoneSelectionId = string.Empty;

            foreach (PhoneNumber phone in this.phoneNumbers)
            {
                if (phone.IsOtherPhoneSelection)
                {
                    phone.IsOtherPhoneSelection = false;
                }
            }
        }

        private void CheckOtherPhoneSelectionNumber()
        {
            foreach (PhoneNumber phone in this.phoneNumbers)
            {
                // A phone is marked only when an other-phone selection exists and its Id equals
                // the stored selection. All other phones are unmarked.
                if (!string.IsNullOrEmpty(this.OtherPhoneSelectionId) && phone.Id.Equals(callModeSettings.OtherPhoneSelectionId))
                {
                    phone.IsOtherPhoneSelection = true;
                    // The setter runs for each matching phone and raises both notifications each
                    // time, even when the Id is unchanged.
                    this.OtherPhoneSelectionId = callModeSettings.OtherPhoneSelectionId;
                }
                else if (phone.IsOtherPhoneSelection)
                {
                    phone.IsOtherPhoneSelection = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds both lists from CallModeSettings. The phone list is replaced first, and
        /// other-phone marks are refreshed only in OtherPhone mode. The ring list is then cleared,
        /// rebuilt with the portal's ring flags, swapped in, and the mobile entry appended, all
        /// through the dispatcher. When dispatcher is null, the ring list is neither cleared nor
        /// replaced, though the mobile entry step still runs.
        /// </summary>
        public void LoadPhoneNumbers()
        {
            System.Collections.ObjectModel.ObservableCollection<PhoneNumber> tmpPhoneNumbers = new System.Collections.ObjectModel.ObservableCollection<PhoneNumber>();

            if (this.callModeSettings != null)
            {
                // GetPhoneNumbers fills the collection passed by ref. A new collection is passed
                // each time, so the bound list is never edited in place.
                this.callModeSettings.GetPhoneNumbers(ref tmpPhoneNumbers);
                PhoneNumbers = tmpPhoneNumbers;

                this.PhoneNumbersAdded = this.phoneNumbers.Count > 0;

                if (this.CallMode == CallModeType.OtherPhone)
                {
                    this.CheckOtherPhoneSelectionNumber();
                }
                if (dispatcher != null)
                {
                    // The ObservableCollections RingPhoneNumbersList & PhoneNumbers are modified in multiple threads. Their ordering is different.
                    dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => RingPhoneNumbersList.Clear()));
                }
                // Each ring entry is built from a phone in the new list. With phones [A, B] the
                // list holds two entries, later followed by the mobile entry if one exists.
                System.Collections.ObjectModel.ObservableCollection<RingPhoneNumber> tempRingPhoneNumbers = new System.Collections.ObjectModel.ObservableCollection<RingPhoneNumber>();
                foreach (PhoneNumber phoneNumber in this.phoneNumbers)
                {
                    tempRingPhoneNumbers.Add(new RingPhoneNumber(phoneNumber));
                }

                if (oneXpsManager != null)
                {
                    // highlight 'Ring me on'
                    string[] ringPhones = this.oneXpsManager.GetRingPhoneNumbers();
                    // Each Id the portal reports as a ring phone flags the first matching entry.
                    // Ids with no match are ignored.
                    for (int i = 0; i < ringPhones.Length; i++)
                    {
                        string ringPhone = ringPhones[i];
                        foreach (RingPhoneNumber tmpPhoneNumber in tempRingPhoneNumbers)
                        {
                            if (tmpPhoneNumber.Id == ringPhone)
                            {
                                tmpPhoneNumber.IsRingPhoneNumber = true;
                                break;
                            }
                        }
                    }
                    if (dispatcher != null)
                    {
                        // The replacement goes through the property setter on the dispatcher
                        // thread, so the RingAlsoNumber notification is raised there as well.
                        dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => RingPhoneNumbersList = tempRingPhoneNumbers));
                    }
                    // The mobile entry goes in after the list is replaced, so it always ends up
                    // last.
                    this.AddMobileNumber();
                }
            }
        }

        private bool IsPhoneNumberIdValid(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                PhoneNumber phoneNumber = this.GetPhoneNumberById(this.OtherPhoneSelectionId);
                if (phoneNumber != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: with a selected phone named "Home" this returns the localized other-phone label
        /// followed by ": Home". With no name but number "1234" the suffix is ": 1234". With no
        /// matching phone only the label is returned.
        /// </summary>
        private string GetSelectedOtherPhoneLabel()
        {
            string otherPhoneSelectionLabel = this.GetString("String_LabelOtherPhone");

            PhoneNumber phoneNumber = this.GetPhoneNumberById(this.OtherPhoneSelectionId);

            if (phoneNumber != null)
            {
                if (!string.IsNullOrEmpty(phoneNumber.Name))
                {
                    otherPhoneSelectionLabel += string.Format(": {0}", phoneNumber.Name);
                }
                else
                {
                    otherPhoneSelectionLabel += string.Format(": {0}", phoneNumber.Number);
                }
            }

            return otherPhoneSelectionLabel;
        }

        /// <summary>
        /// Resolves the key through the application's resource lookup and returns its text form.
        /// </summary>
        private string GetString(string identifier)
        {
            string strResource;
            Application app = Application.Current;
            // FindResource throws if the key is missing.
            strResource = app.FindResource(identifier).ToString();
            return strResource;
        }

        /// <summary>
        /// Returns the first non-null phone whose Id equals id. An empty or null id, or no match,
        /// gives null.
        /// </summary>
        private PhoneNumber GetPhoneNumberById(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                foreach (PhoneNumber phone in this.phoneNumbers)
                {
                    // Null entries in the list are skipped.
                    if ((phone != null) && phone.Id.Equals(id))
                    {
                        return phone;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the Ids of flagged ring entries in list order, and returns an empty array when
        /// none is flagged.
        /// </summary>
        private string[] GetSelectedPhoneNumbers()
        {
            System.Collections.Generic.List<string> selectedPhoneNumbers = new System.Collections.Generic.List<string>();

            foreach (RingPhoneNumber phoneNumber in this.RingPhoneNumbersList)
            {
                if (phoneNumber.IsRingPhoneNumber)
                {
                    selectedPhoneNumbers.Add(phoneNumber.Id);
                }
            }

            return selectedPhoneNumbers.ToArray();
        }

        /// <summary>
        /// Appends the account's mobile number as a ring entry, flagged when the portal rings the
        /// mobile. Nothing is added without a mobile number or a dispatcher, and any exception is
        /// logged and swallowed so LoadPhoneNumbers can finish.
        /// </summary>
        private void AddMobileNumber()
        {
            string mobileNumber = string.Empty;
            try
            {
                UserControlSettingsAccountMobileViewModel instance = UserControlSettingsAccountMobileViewModel.GetInstance();
                if (instance != null)
                {
                    mobileNumber = instance.PhoneNumber;
                    if (!string.IsNullOrEmpty(mobileNumber))
                    {
                        PhoneNumber phoneNumber = new PhoneNumber();
                        phoneNumber.Number = mobileNumber;
                        // Unlike RingAlsoNumber, which uses FindStringResource, this reads the
                        // mobile label directly from the application resources.
                        phoneNumber.Name = Application.Current.FindResource("String_LabelMobile").ToString();
                        RingPhoneNumber ringPhoneNumber = new RingPhoneNumber(phoneNumber);
                        if (oneXpsManager.RingMobileNumber)
                        {
                            ringPhoneNumber.IsRingPhoneNumber = true;
                        }
                        if (dispatcher != null)
                        {
                            dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => RingPhoneNumbersList.Add(ringPhoneNumber)));
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                DorlaNixLogger.LoggerInstance.LogException(exc);
            }
        }
        #endregion Call Mode

        #region Element States

        /// <summary>
        /// Loading runs before the change handlers are attached, and any exception is logged. The
        /// same handler serves internal and external phone number changes.
        /// </summary>
        public void UserControlVisible()
        {
            try
            {
                LoadCallMode();
                LoadPhoneNumbers();

                callModeSettings.CallModeChanged += new CallModeSettings.CallModeChangedEventHandler(callModeSettings_CallModeChanged);
                callModeSettings.PhoneNumbersChanged += new CallModeSettings.PhoneNumbersChangedEventHandler(callModeSettings_PhoneNumbersChanged);
                callModeSettings.PhoneNumbersChangedExternally += new CallModeSettings.PhoneNumbersChangedExternallyEventHandler(this.callModeSettings_PhoneNumbersChanged);
                // Both labels are computed, so they are announced explicitly once the mode and
                // lists are loaded.
                OnPropertyChanged("OtherPhoneSelectionLabel");
                OnPropertyChanged("RingAlsoNumber");
                if (oneXpsManager != null)
                {
                    // Copies the portal's current call-block setting, so OnCallBlockSettingChanged
                    // sends nothing until the user picks a different value.
                    SelectedCallBlockSetting = oneXpsManager.CallBlockSetting;
                }
                IsDeskphoneModeEnabled = !EndpointManager.UsingTCPTransport();
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }
        }

        public void UserControlHidden()
        {
            // Removal with a new delegate works because delegates compare equal by target and
            // method.
            callModeSettings.CallModeChanged -= new CallModeSettings.CallModeChangedEventHandler(callModeSettings_CallModeChanged);
            callModeSettings.PhoneNumbersChanged -= new CallModeSettings.PhoneNumbersChangedEventHandler(callModeSettings_PhoneNumbersChanged);
            callModeSettings.PhoneNumbersChangedExternally -= new CallModeSettings.PhoneNumbersChangedExternallyEventHandler(this.callModeSettings_PhoneNumbersChanged);
        }
        #endregion Element States

        #region Call Mode

        /// <summary>
        /// The other-phone selection is cleared even when the mode is unchanged. The mode is saved
        /// only on a real change. Example: in OtherPhone mode with Id "7", this clears the Id,
        /// switches to MyComputer and saves MyComputer with an empty Id.
        /// </summary>
        public void SelectMyComputer()
        {
            // Computer and desk phone modes carry no other-phone selection, so it is cleared
            // before saving.
            ClearOtherPhoneSelection();

            if (this.CallMode != CallModeType.MyComputer)
            {
                this.CallMode = CallModeType.MyComputer;
                this.callModeSettings.SaveCallMode(this.CallMode, this.OtherPhoneSelectionId);
            }
        }

        /// <summary>
        /// Follows the same steps as SelectMyComputer, for the desk phone mode.
        /// </summary>
        public void SelectDeskPhone()
        {
            ClearOtherPhoneSelection();

            if (this.CallMode != CallModeType.DeskPhone)
            {
                this.CallMode = CallModeType.DeskPhone;
                this.callModeSettings.SaveCallMode(this.CallMode, this.OtherPhoneSelectionId);
            }
        }

        /// <summary>
        /// A null phone is ignored. Otherwise the Id is set before the mode and then saved together
        /// with it, and CheckOtherPhoneSelectionNumber marks the matching phone and unmarks the
        /// rest.
        /// </summary>
        public void SelectOtherPhone(PhoneNumber phoneNumber)
        {
            if (phoneNumber != null)
            {
                // Choosing the phone already selected saves nothing.
                if (this.CallMode != CallModeType.OtherPhone || this.OtherPhoneSelectionId != phoneNumber.Id)
                {
                    this.OtherPhoneSelectionId = phoneNumber.Id;
                    this.CallMode = CallModeType.OtherPhone;
                    this.callModeSettings.SaveCallMode(this.CallMode, this.OtherPhoneSelectionId);
                    CheckOtherPhoneSelectionNumber();
                }
            }
        }

        public void OnCallBlockSettingChanged()
        {
            // A request goes out only when the selection differs from the portal's current
            // setting. The settings page and the launch pad are then updated to match.
            if (oneXpsManager != null && this.SelectedCallBlockSetting != oneXpsManager.CallBlockSetting)
            {
                oneXpsManager.SendCallBlockSettingsRequest(this.SelectedCallBlockSetting);
                UserControlSettingsCallHandlingViewModel instance = UserControlSettingsCallHandlingViewModel.GetInstance();
                if (instance != null)
                {
                    instance.SelectedCallBlockSetting = SelectedCallBlockSetting;
                }
                WindowLaunchPad window = WindowLaunchPad.GetInstance();
                if (window != null)
                {
                    window.SetPhonePanelStyleAndTooltip(SelectedCallBlockSetting);
                }
            }
        }

        /// <summary>
        /// Reports the current ring-also choices to the portal. isPhoneOption ends up true only
        /// when the mobile entry is found and flagged. The label notification at the end makes
        /// RingAlsoNumber recompute from the list.
        /// </summary>
        public void OnRingAlsoClicked()
        {
            string tmpnumber = string.Empty;
            bool isPhoneOption = false;
            {
                UserControlSettingsAccountMobileViewModel instance = UserControlSettingsAccountMobileViewModel.GetInstance();
                if (instance != null)
                {
                    tmpnumber = instance.PhoneNumber;
                }
                if (!string.IsNullOrEmpty(tmpnumber))
                {
                    foreach (RingPhoneNumber ringphone in this.RingPhoneNumbersList)
                    {
                        // The mobile entry is the one whose number equals the stored mobile number
                        // and whose Id is empty. Whether it rings is sent as a separate flag.
                        if (ringphone.Number.Equals(tmpnumber) && string.IsNullOrEmpty(ringphone.Id))
                        {
                            if (ringphone.IsRingPhoneNumber)
                            {
                                isPhoneOption = true;
                            }
                            break;
                        }
                    }
                }
            }

            // Only flagged entries are sent, by Id, so the mobile entry contributes an empty Id
            // here as well.
            string[] selectedRingAlsoNumbers = GetSelectedPhoneNumbers();
            if (oneXpsManager != null)
            {
                oneXpsManager.SendRingAlsoPhoneNumbersRequest(selectedRingAlsoNumbers, isPhoneOption);
            }
            this.OnPropertyChanged("RingAlsoNumber");
        }

        /// <summary>
        /// Shows the block-calls option only as the portal allows. The value is refreshed only when
        /// this method is called.
        /// </summary>
        public void SetAllowBlockCallsOption()
        {
            if (oneXpsManager != null)
            {
                this.ShowAllowBlockCallsOption = oneXpsManager.AllowBlockCalls;
            }
        }
        #endregion Call Mode

    }
}
