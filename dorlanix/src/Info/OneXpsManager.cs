/*
 * Keeps the client's session with a OneX portal server through an engine taken from the service
 * locator. Public methods send login, logoff and settings requests to the engine. A single
 * handler, OnMessageReceived, runs under a lock, reads every message the engine delivers and moves
 * a registration state machine forward. A login goes from LoggedOff to LoginStarted, then on
 * server events through LoginPendingUserAddresses, LoginPendingUserMode and
 * LoginPendingPhoneAccount to LoggedIn, and a timer aborts it if the first login status does not
 * arrive in time. Settings messages refresh cached fields exposed as properties and are passed on
 * to subscribers through the public events. Create must run once, with a non-null EndpointManager,
 * before GetInstance can be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Log;
using dorlanix.ViewModel;
using System.Web;
using dorlanix.Config;
using System.Windows;

namespace dorlanix.Info
{
    /// <summary>
    /// The single instance lives in a static field, and the private constructor means instances
    /// come only from Create.
    /// </summary>
    public class OneXpsManager
    {
        #region Event Declarations

        /// <summary>
        /// Raised with LoginStarted, LoginFailed, LoginSuccessful or LoginAborted. Handlers run
        /// synchronously on the raising thread, which for server messages is inside the message
        /// lock and for a timeout is the timer's thread.
        /// </summary>
        public event LoginStatusEventHandler LoginStatusUpdated;
        /// <summary>
        /// Raised with LogoffStarted when a logoff or abort is sent, then LogoffSuccessful or
        /// LogoffFailed when the server answers.
        /// </summary>
        public event LogoffStatusEventHandler LogoffStatusUpdated;
        /// <summary>
        /// Raised only while LoggedIn, when a login status event reports ERR_ACCOUNT_PASSWORD_INCOR
        /// or ERR_NOT_LOGIN.
        /// </summary>
        public event UnexpectedLogoffEventHandler UnexpectedLogoffOccurred;

        public event VMMResourceChangedEventHandler VMMResourceChangedEventReceived;
        public event ConferenceResourceChangedEventHandler ConferenceResourceChangedEventReceived;
        /// <summary>
        /// Receives the effective DisplayName, so it may carry the login default rather than the
        /// name that was just set.
        /// </summary>
        public event ApplicationDisplayNameChangedEventHandler ApplicationDisplayNameChangedEventReceived;
        public event MobileTelephonyResourceChangeEventHandler MobileTelephonyResourceChangeEventReceived;
        public event MobileTelephonySmsDomainListEventHandler MobileTelephonySmsDomainListEventReceived;
        public event MobileTelephonyApplicationListEventHandler MobileTelephonyApplicationListEventReceived;
        /// <summary>
        /// Receives the URL-decoded mobile country code from every application settings message,
        /// whether or not it changed.
        /// </summary>
        public event MobileTelephonyCountryNameChangeEventHandler MobileTelephonyCountryNameChangeEventReceived;
        public event MobileTelephonySMSStatusEventHandler MobileTelephonySMSStatusEventReceived;
        public event CountryCodeListEventHandler CountryCodeListEventReceived;
        public event CountryCallingCodeListEventHandler CountryCallingCodeListEventReceived;

        /// <summary>
        /// Receives the URL-decoded extension and password from every TelephonyResourceChangeEvent,
        /// in any login state.
        /// </summary>
        public event TelephonyResourceChangedEventHandler TelephonyResourceChangedEventReceived;
        #endregion

        #region Public properties

        /// <summary>
        /// Holds the last value from a ConferenceControlEnableEvent and stays false until one
        /// arrives.
        /// </summary>
        public bool IsConferenceControlEnable
        { get { return conferenceControlEnable; } }

        /// <summary>
        /// Holds the last value from a VoiceMessagingEnableEvent and stays false until one arrives.
        /// </summary>
        public bool IsVoiceMessagingEnable
        { get { return voiceMessagingEnable; } }

        /// <summary>
        /// Holds the last value from a MobileResourceEnableEvent and stays false until one arrives.
        /// </summary>
        public bool IsMobileResourceEnable
        { get { return mobileResourceEnable; } }

        public bool IsLoginInProgress
        {
            // True in any of the five pending login states. LoggedIn, LogoffRequested and
            // LoggedOff all read as not in progress.
            get { return (regState == RegistrationState.LoginRequested || regState == RegistrationState.LoginStarted || regState == RegistrationState.LoginPendingUserAddresses || regState == RegistrationState.LoginPendingUserMode || regState == RegistrationState.LoginPendingPhoneAccount); }
        }

        public bool IsLoggedIn
        {
            // Becomes true only when a TelephonyResourceChangeEvent completes a login from
            // LoginPendingPhoneAccount.
            get { return (regState == RegistrationState.LoggedIn); }
        }

        public string DisplayName
        {
            // Uses the name set by the user or by application settings, and falls back to the
            // default from the login status event. ClearInfo empties both, which gives an empty
            // string.
            get { return string.IsNullOrEmpty(displayName) ? displayNameDefault : displayName; }
        }

        public CallBlock.TYPE CallBlockSetting
        {
            // Updated from each UserModeUpdatedEvent, and also set at once by
            // SendCallBlockSettingsRequest before the server replies.
            get { return callBlockSetting; }
        }

        public bool AllowBlockCalls
        {
            // Becomes true after a successful MobileTelephonyGetApplicationsResponse and false
            // after NO_PHONE_CONFIGURED. Other codes leave it unchanged.
            get { return allowBlockCalls; }
        }

        public bool RingMobileNumber
        {
            // Taken from the ringOffPbxExt flag of the latest UserModeUpdatedEvent.
            get { return ringMobileNumber; }
        }

        #endregion


        /// <summary>
        /// Starts as LoggedOff, one of the two states from which Login accepts a request. Every
        /// later change goes through SetRegState.
        /// </summary>
        private RegistrationState regState = RegistrationState.LoggedOff;
        /// <summary>
        /// Serializes OnMessageReceived, so each engine message is handled fully before the next
        /// one can change state.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Holds the portal URL and the saved credentials that Login reads and writes.
        /// </summary>
        private Configuration config = Configuration.Instance;

        /// <summary>
        /// Set from the successful login status event and used whenever displayName is empty.
        /// </summary>
        private string displayNameDefault = string.Empty;
        private string displayName = string.Empty;
        private CallBlock.TYPE callBlockSetting = CallBlock.TYPE.NONE;

        /// <summary>
        /// Numbers to ring along with the user's phone. Each UserModeUpdatedEvent replaces the
        /// whole list.
        /// </summary>
        private List<String> ringPhones = new List<string>();

        /// <summary>
        /// Resolved when the instance is built. Field initializers run before the constructor body,
        /// so the engine already exists when the constructor subscribes to its messages. The
        /// locator must be able to supply an IEngine before Create is called.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        
        #region enums

        /// <summary>
        /// A login walks these in declared order from LoginStarted to LoggedIn.
        /// LoginPendingUserAddresses can jump straight to LoginPendingPhoneAccount when the user
        /// mode arrives without an address list.
        /// </summary>
        public enum RegistrationState
        {
            LoginRequested,
            LoginStarted,
            LoginPendingUserAddresses,
            LoginPendingUserMode,
            LoginPendingPhoneAccount,
            LoggedIn,
            LogoffRequested,
            LoggedOff,
        }

        public enum CallBlockState
        {
            All,
            NonVIP,
            None
        }
        #endregion enums

        #region Event handler delegates
        public delegate void LoginStatusEventHandler(object source, OneXpsLoginStatusEventArgs e);
        public delegate void LogoffStatusEventHandler(object source, LogoffStatusEventArgs e);
        public delegate void UnexpectedLogoffEventHandler(object source, EndpointStatusEventArgs e);
        public delegate void VMMResourceChangedEventHandler(VMMResourceChangeEvent e);
        public delegate void ConferenceResourceChangedEventHandler(ConferenceResourceChangeEvent e);
        public delegate void ApplicationDisplayNameChangedEventHandler(string displayName);
        public delegate void MobileTelephonyResourceChangeEventHandler(MobileTelephonyResourceChangeEvent e);
        public delegate void MobileTelephonySmsDomainListEventHandler(MobileTelephonySmsDomainListEvent e);
        public delegate void MobileTelephonyApplicationListEventHandler(MobileTelephonyApplicationListEvent e);
        public delegate void MobileTelephonyCountryNameChangeEventHandler(string countryName);
        public delegate void MobileTelephonySMSStatusEventHandler(MobileTelephonySMSStatusEvent e);
        public delegate void CountryCodeListEventHandler(CountryCodeListEvent e);
        public delegate void CountryCallingCodeListEventHandler(CountryCallingCodeListEvent e);
        public delegate void TelephonyResourceChangedEventHandler(string extension, string password);
        #endregion Event handler delegates

        #region Construction

        /// <summary>
        /// Set only by Create and cleared only by Destroy.
        /// </summary>
        private static OneXpsManager instance;

        /// <summary>
        /// Checked for initialization before every login, logoff and user-mode update.
        /// </summary>
        private EndpointManager endpointManager;

        private bool allowBlockCalls = false;
        private bool ringMobileNumber = false;

        private bool conferenceControlEnable = false;
        private bool voiceMessagingEnable = false;
        private bool mobileResourceEnable = false;
        
        /// <summary>
        /// Throws before subscribing when endpointManager is null, so no half-built instance stays
        /// attached to the engine.
        /// </summary>
        private OneXpsManager(EndpointManager endpointManager)
        {
            if (endpointManager == null)
            {
                throw new ArgumentNullException("endpointManager");
            }

            this.endpointManager = endpointManager;

            engine.MessageReceived += OnMessageReceived;

            // CESLoginTimeout is in seconds, so 45 gives a 45,000 ms interval. Zero or a negative
            // value falls back to 30 seconds.
            if (UserConfigManager.AppData.CESLoginTimeout > 0)
            {
                LoginTimeout = new System.Timers.Timer(UserConfigManager.AppData.CESLoginTimeout * 1000); // wait for successful login before sending logoff request
            }
            else
                LoginTimeout = new System.Timers.Timer(30 * 1000); // wait for successful login before sending logoff request

            // Left disabled here. NotifyLoginStarted starts the countdown for each login.
            LoginTimeout.Enabled = false;
            LoginTimeout.Elapsed += new System.Timers.ElapsedEventHandler(LoginTimeout_Elapsed);
        }

        /// <summary>
        /// Throws instead of creating an instance, because construction needs the EndpointManager
        /// that only Create receives.
        /// </summary>
        public static OneXpsManager GetInstance()
        {
            if (instance == null)
            {
                throw new Exception("Singleton class OneXpsManager does not have an instance. You must first call Create().");
            }

            return instance;
        }

        /// <summary>
        /// Throws on a second call, so the engine subscription and the timer are set up only once.
        /// </summary>
        public static OneXpsManager Create(EndpointManager endpointManager)
        {
            if (instance != null)
            {
                throw new Exception("Singleton class OneXpsManager already created. Call GetInstance() instead.");
            }

            instance = new OneXpsManager(endpointManager);
            return instance;
        }

        private static void Destroy()
        {
            instance = null;
        }

        #endregion Construction

        #region Operations

        /// <summary>
        /// Uses the credentials stored in configuration, which the two-argument overload saves
        /// whenever it sends a request.
        /// </summary>
        public bool Login()
        {
            return Login(config.OneXPortalUserName, config.OneXPortalPassword);
        }

        /// <summary>
        /// Returns true only when a request was sent, and the result arrives later through
        /// LoginStatusUpdated. It returns false without contacting the server when the endpoint is
        /// not initialized, OneXps is not in use, the user is already logged in, or a login is
        /// already pending.
        /// </summary>
        public bool Login(string username, string password)
        {
            if (!endpointManager.IsInitialized)
            {
                DorlaNixLogger.LoggerInstance.LogWarn("Attempting OneXps login prior to EndpointManager being initialized!");
                return false;
            }

            if (!EndpointManager.IsOneXpsUsed)
            {
                DorlaNixLogger.LoggerInstance.LogWarn("Attempting OneXps login when the client is not configured to use OneXps!");
                return false;
            }

            if (IsLoggedIn)
            {
                DorlaNixLogger.LoggerInstance.LogWarn("Attempting OneXps login while already logged into OneXps!");
                return false;
            }

            // Runs before the state check, so the display names are cleared even when the default
            // branch refuses the request.
            ClearInfo();

            switch (regState)
            {
                case RegistrationState.LoggedOff:
                // LogoffRequested is accepted too, so a new login can start before the reply to a
                // logoff arrives.
                case RegistrationState.LogoffRequested:
                    // save login credentials
                    DorlaNixLogger.LoggerInstance.LogDebug("Saving OneXps login credentials.");
                    // The credentials are committed before the request goes out and stay saved
                    // even if the login later fails.
                    config.BeginTransaction();
                    config.OneXPortalUserName = username;
                    config.OneXPortalPassword = password;
                    config.CommitTransactionAndWait();

                    // request login
                    DorlaNixLogger.LoggerInstance.LogDebug("Requesting OneXps login for user {0}.", username);
                    // The state is set before NotifyLoginStarted, so subscribers reading
                    // IsLoginInProgress see true. The server request goes out last, after the
                    // timer is running.
                    SetRegState(RegistrationState.LoginStarted);
                    NotifyLoginStarted();
                    engine.RequestOneXServerLogin(config.OneXPortalURL, username, password);
                    return true;

                // Every pending login state lands here, so a second Login during a login is
                // refused.
                default:
                    DorlaNixLogger.LoggerInstance.LogWarn("OneXps login not allowed, regState={0}", regState);
                    return false;
            }
        }

        /// <summary>
        /// Allowed only from LoggedIn. The result comes back through a later
        /// OneXPortalLoginStatusEvent or a failed OneXPortalLogoutResponse.
        /// </summary>
        public bool Logoff()
        {
            if (!endpointManager.IsInitialized)
            {
                DorlaNixLogger.LoggerInstance.LogWarn("Attempting OneXps logoff prior to EndpointManager being initialized!");
                return false;
            }

            if (!IsLoggedIn)
            {
                DorlaNixLogger.LoggerInstance.LogWarn("Attempting OneXps logoff while already logged out of OneXps!");
                return false;
            }

            // The state is set first, so the status event that follows the logoff request is read
            // as the answer to the logoff.
            SetRegState(RegistrationState.LogoffRequested);

            NotifyLogoffStarted();
            engine.RequestOneXServerLogoff();

            return true;
        }

        /// <summary>
        /// Works from any state. It stops the timer so it cannot start a second abort, then sets
        /// the flag that makes the next OneXPortalLogoutResponse finish the abort, and finally
        /// requests logoff.
        /// </summary>
        public void AbortLogon()
        {
            LoginTimeout.Enabled = false;
            m_bLoginAborted = true;
            engine.RequestOneXServerLogoff();
            SetRegState(RegistrationState.LogoffRequested);

            NotifyLogoffStarted();
        }

        /// <summary>
        /// Each request method below only forwards to the engine. Replies come back through
        /// OnMessageReceived and the matching event.
        /// </summary>
        public void RequestServerLists()
        {
            engine.RequestOneXServerLists();
        }

        /// <summary>
        /// Also called by the message handler to move a login from the user-mode step to the
        /// phone-account step.
        /// </summary>
        public void RequestTelephonyResources()
        {
            engine.GetTelephonySettingsRequest();
        }

        public void RequestSMSDomainList(string countryCode)
        {
            engine.RequestSMSDomainList(countryCode);
        }

        public void RequestDeletePhone()
        {
            engine.RequestDeletePhone();
        }

        public void RequestMobileSettings()
        {
            engine.RequestMobileSettings();
        }

        public void RequestMobileApplications(string language)
        {
            engine.RequestMobileApplications(language);
        }

        public void RequestMobileCountryCodes()
        {
            engine.RequestMobileCountryCodes();
        }

        public void RequestResendSMSLink(string manufacturer, string model, string language, string smsAddress)
        {
            engine.RequestResendSMSLink(manufacturer, model, language, smsAddress);
        }

        public void SaveBridgeConferencingSettings(string displayName, string primaryBridgeNumber, string alternateBridgeNumber, string moderatorCode, string participantCode, string pinCode)
        {
            engine.RequestBridgeConferencingSettings(displayName, primaryBridgeNumber, alternateBridgeNumber, moderatorCode, participantCode, pinCode);
        }

        public void SaveVoicemailSettings(string displayName, string mailBox, string password, string notifySms, string subscriberURL)
        {
            engine.RequestVoicemailSettings(displayName, mailBox, password, notifySms, subscriberURL);
        }

        public void SaveMobileSettings(string phoneNumber, string manufacturer, string model, string smsAddress, string countryCode)
        {
            engine.SendMobileSettings(phoneNumber, manufacturer, model, smsAddress, countryCode);
        }

        /// <summary>
        /// Does nothing when no CallModeSettings instance exists.
        /// </summary>
        public void SaveOutgoingCallSettings()
        {
            CallModeSettings outgoingCallSetting = CallModeSettings.GetInstance();
            if (outgoingCallSetting != null)
                outgoingCallSetting.Save();
        }

        /// <summary>
        /// Changes the cached setting at once. The next UserModeUpdatedEvent replaces it with the
        /// value the server holds.
        /// </summary>
        public void SendCallBlockSettingsRequest(CallBlock.TYPE callBlockType)
        { 
            callBlockSetting = callBlockType;
            engine.SendCallBlockSettingsRequest(callBlockType);
        }

        /// <summary>
        /// Leaves ringPhones and ringMobileNumber alone. Those change only when a
        /// UserModeUpdatedEvent comes back from the server.
        /// </summary>
        public void SendRingAlsoPhoneNumbersRequest(string[] ringPhones, bool ringMobilePhone)
        {
            engine.SendRingOtherPhonesSettingsRequest(ringPhones, ringMobilePhone);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the cached list.
        /// </summary>
        public string[] GetRingPhoneNumbers()
        {
            string[] result = ringPhones.ToArray();
            return result;
        }

        /// <summary>
        /// Compares effective names, so the event and the server request go out only when
        /// DisplayName changes. With default "Desk" and an empty name, setting "Desk" sends
        /// nothing. After "Sales", setting "" changes DisplayName to "Desk", notifies with "Desk"
        /// and sends "" to the server.
        /// </summary>
        public void SetApplicationDisplayName(string displayName)
        {
            string previousDisplayName = DisplayName;
            this.displayName = displayName;

            if (!string.Equals(previousDisplayName, DisplayName))
            {
                NotifyApplicationDisplayNameChangedEvent(DisplayName);
                engine.SendSetApplicationDisplayName(displayName);
            }
        }

        public void SendTelephonyRequest(string userName, string password)
        {
            engine.SendTelephonySetSettingsRequest(userName, password);
        }

        #endregion Operations

        #region Internal operations

        /// <summary>
        /// The only place regState changes, so every transition is logged.
        /// </summary>
        private void SetRegState(RegistrationState regState)
        {
            this.regState = regState;
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps registration state updated: {0}", regState);
        }

        /// <summary>
        /// Clears only the display names. State, call settings and ring numbers are kept.
        /// </summary>
        private void ClearInfo()
        {
            displayNameDefault = string.Empty;
            displayName = string.Empty;
        }

        #endregion

        #region Notify Operations

        /// <summary>
        /// Starts the login timer after notifying, so each login gets a full countdown.
        /// </summary>
        private void NotifyLoginStarted()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Login started");
            NotifyLoginStatusUpdated(LoginState.LoginStarted, 0, string.Empty, string.Empty);

            LoginTimeout.Enabled = true;
        }

        /// <summary>
        /// Used for a login reply, a login status or telephony settings failure, and the timeout.
        /// </summary>
        private void NotifyLoginFailed(ReturnCode statusCode)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Login failed, statusCode[{0}]", statusCode);
            NotifyLoginStatusUpdated(LoginState.LoginFailed, statusCode, string.Empty, string.Empty);
        }

        private void NotifyLoginSuccesful(string extension, string password)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Login successful");
            NotifyLoginStatusUpdated(LoginState.LoginSuccessful, 0, extension, password);
        }

        private void NotifyLogoffStarted()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Logoff started");
            NotifyLogoffStatusUpdated(LogoffState.LogoffStarted, 0);
        }

        private void NotifyLogoffFailed(ReturnCode statusCode)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Logoff failed, statusCode[{0}]", statusCode);
            NotifyLogoffStatusUpdated(LogoffState.LogoffFailed, statusCode);
        }

        private void NotifyLogoffSuccessful()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("OneXps Logoff successful");
            NotifyLogoffStatusUpdated(LogoffState.LogoffSuccessful, 0);
        }

        /// <summary>
        /// All event helpers share this shape: check for subscribers, build the arguments only if
        /// some exist, then invoke them synchronously.
        /// </summary>
        private void NotifyLoginStatusUpdated(LoginState loginState, ReturnCode statusCode, string extension, string password)
        {
            if (LoginStatusUpdated != null)
            {
                OneXpsLoginStatusEventArgs e = new OneXpsLoginStatusEventArgs(loginState, statusCode, extension, password);
                LoginStatusUpdated(this, e);
            }
        }

        private void NotifyLogoffStatusUpdated(LogoffState logoffState, ReturnCode statusCode)
        {
            if (LogoffStatusUpdated != null)
            {
                LogoffStatusEventArgs e = new LogoffStatusEventArgs(logoffState, statusCode);
                LogoffStatusUpdated(this, e);
            }
        }

        /// <summary>
        /// Called only from the LoggedIn branch of the login status handling. It does not change
        /// regState.
        /// </summary>
        private void NotifyUnexpectedLogoffOccurred(ReturnCode statusCode)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Unexpected OneXps logoff occurred, statusCode[{0}]", statusCode);
            if (UnexpectedLogoffOccurred != null)
            {
                EndpointStatusEventArgs e = new EndpointStatusEventArgs(statusCode);
                UnexpectedLogoffOccurred(this, e);
            }
        }

        private void NotifyVMMResourceChangedEvent(VMMResourceChangeEvent e)
        {
            if (VMMResourceChangedEventReceived != null)
            {
                VMMResourceChangedEventReceived(e);
            }
        }

        private void NotifyConferenceResourceChangedEvent(ConferenceResourceChangeEvent e)
        {
            if (ConferenceResourceChangedEventReceived != null)
            {
                ConferenceResourceChangedEventReceived(e);
            }
        }

        private void NotifyMobileTelephonyResourceChangeEvent(MobileTelephonyResourceChangeEvent e)
        {
            if (MobileTelephonyResourceChangeEventReceived != null)
            {
                MobileTelephonyResourceChangeEventReceived(e);
            }
        }
        private void NotifyMobileTelephonySmsDomainListEvent(MobileTelephonySmsDomainListEvent e)
        { 
            if (MobileTelephonySmsDomainListEventReceived != null) 
            { 
                MobileTelephonySmsDomainListEventReceived(e); 
            } 
        }

        private void NotifyMobileTelephonyApplicationListEvent(MobileTelephonyApplicationListEvent e)
        { 
            if (MobileTelephonyApplicationListEventReceived != null) 
            {
                MobileTelephonyApplicationListEventReceived(e); 
            } 
        }

        private void NotifySMSStatus(MobileTelephonySMSStatusEvent e)
        {
            if (MobileTelephonySMSStatusEventReceived != null)
            {
                MobileTelephonySMSStatusEventReceived(e);
            }
        }

        private void NotifyCountryCodeListEvent(CountryCodeListEvent e)
        { 
            if (CountryCodeListEventReceived != null) 
            { 
                CountryCodeListEventReceived(e);
            } 
        }

        private void NotifyMobileTelephonyCountryNameChangedEvent(string countryName)
        {
            if (MobileTelephonyCountryNameChangeEventReceived != null)
            {
                MobileTelephonyCountryNameChangeEventReceived(countryName);
            }
        }

        private void NotifyCountryCallingCodeListEvent(CountryCallingCodeListEvent e)
        {
            if (CountryCallingCodeListEventReceived != null)
            {
                CountryCallingCodeListEventReceived(e);
            }
        }

        /// <summary>
        /// A null list leaves ringPhones empty. The call-handling and phone-panel view models
        /// reload their numbers only when the mobile account view model exists and holds a
        /// non-empty phone number.
        /// </summary>
        private void SetRingAlsoPhoneNumbers(string[] ringPhoneNumbersList)
        {
            string phoneNumber = string.Empty;
            ringPhones.Clear();
            if (ringPhoneNumbersList != null)
            {
                foreach (string str in ringPhoneNumbersList)
                {
                    ringPhones.Add(str);
                }
            }

            UserControlSettingsAccountMobileViewModel accountMobileVM = UserControlSettingsAccountMobileViewModel.GetInstance();
            if (accountMobileVM != null)
            {
                phoneNumber = accountMobileVM.PhoneNumber;
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    UserControlSettingsCallHandlingViewModel userControlSettingsCallHandlingVM = UserControlSettingsCallHandlingViewModel.GetInstance();
                    if (userControlSettingsCallHandlingVM != null)
                    {
                        userControlSettingsCallHandlingVM.LoadRingPhoneNumbers();
                    }

                    UserControlSettingsPanelPhoneViewModel userControlSettingsPanelPhoneVM = UserControlSettingsPanelPhoneViewModel.GetInstance();
                    if (userControlSettingsPanelPhoneVM != null)
                    {
                        userControlSettingsPanelPhoneVM.LoadPhoneNumbers();
                    }
                }
            }
        }

        private void NotifyApplicationDisplayNameChangedEvent(string displayName)
        {
            if (ApplicationDisplayNameChangedEventReceived != null)
            {
                ApplicationDisplayNameChangedEventReceived(displayName);
            }
        }

        private void NotifyTelephonyResourceChangedEventHandler(string extension, string password)
        {
            if (TelephonyResourceChangedEventReceived != null)
            {
                TelephonyResourceChangedEventReceived(extension, password);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Dispatches by message type through one if-else chain under lockObject, so at most one
        /// branch runs per message and messages never interleave. A null message is ignored.
        /// </summary>
        private void OnMessageReceived(object sender, ReceivedEventArgs e)
        {
            lock (lockObject)
            {
                if (e.msg == null)
                {
                    return;
                }
                else if (e.msg is OneXPortalLoginResponse)
                {
                    OneXPortalLoginResponse msg = (OneXPortalLoginResponse)e.msg;
                    // Acts only on a failure while LoginStarted. A success waits for the
                    // OneXPortalLoginStatusEvent, which drives the next step.
                    ReturnCode statusCode = (ReturnCode)(msg.statusCode);
                    if (regState == RegistrationState.LoginStarted)
                    {
                        if (statusCode != ReturnCode.SUCCESS)
                        {
                            DorlaNixLogger.LoggerInstance.LogDebug("OneXPortalLoginResponse failed.");
                            LoginTimeout.Enabled = false;
                            SetRegState(RegistrationState.LoggedOff);
                            NotifyLoginFailed(statusCode);
                        }
                    }
                    
                }
                else if (e.msg is TelephonyGetSettingsResponse)
                {
                    TelephonyGetSettingsResponse msg = (TelephonyGetSettingsResponse)e.msg;
                    ReturnCode statusCode = (ReturnCode)msg.statusCode;
                    // A failed telephony settings reply ends a login that was waiting for the
                    // phone account. In other states it is only logged.
                    if (statusCode != ReturnCode.SUCCESS)
                    {
                        DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], status[{1}], reason[{2}]", e.msg, statusCode, msg.reason);
                        if (regState == RegistrationState.LoginPendingPhoneAccount)
                        {
                            SetRegState(RegistrationState.LoggedOff);
                            NotifyLoginFailed(statusCode);
                        }
                        else
                        {
                            DorlaNixLogger.LoggerInstance.LogWarn("Received TelephonyGetSettingsResponse even if the state is not pending for account.");
                        }
                    }

                }
                else if (e.msg is UserModeUpdatedEvent)
                {
                    UserModeUpdatedEvent msg = (UserModeUpdatedEvent)e.msg;

                    // Messages that arrive before the endpoint is initialized are dropped, along
                    // with their state changes.
                    if(!endpointManager.IsInitialized)
                        return;

                    // update call block time and number of minutes
                    callBlockSetting = msg.userMode.block;                    

                    // update if also ring at mobile number
                    ringMobileNumber = msg.userMode.ringOffPbxExt;

                    // update list of ring phone numbers
                    SetRingAlsoPhoneNumbers(msg.userMode.ringPhones);

                    // The cached settings above are refreshed in every state, but this switch only
                    // advances a pending login. In LoginPendingUserAddresses it skips the address
                    // list and goes straight to the phone-account request.
                    switch (regState)
                    {
                        case RegistrationState.LoginPendingUserAddresses:
                            DorlaNixLogger.LoggerInstance.LogWarn("Received UserModeUpdatedEvent when expecting UserAddressListEvent, this can happen if no user addresses have been configured. Consider OneXps call mode data successfully initialized.");
                            SetRegState(RegistrationState.LoginPendingPhoneAccount);
                            RequestTelephonyResources();
                            break;

                        case RegistrationState.LoginPendingUserMode:
                            SetRegState(RegistrationState.LoginPendingPhoneAccount);
                            RequestTelephonyResources();
                            break;
                    }
                }
                else if (e.msg is UserAddressListEvent)
                {
                    UserAddressListEvent msg = (UserAddressListEvent)e.msg;
                    // Advances only from LoginPendingUserAddresses. In any other state the list is
                    // ignored.
                    if (regState == RegistrationState.LoginPendingUserAddresses)
                    {
                        SetRegState(RegistrationState.LoginPendingUserMode);
                    }
                }
                else if (e.msg is OneXPortalLoginStatusEvent)
                {
                    OneXPortalLoginStatusEvent msg = (OneXPortalLoginStatusEvent)e.msg;
                    ReturnCode statusCode = (ReturnCode)(msg.statusCode);
                    // The status means different things by state: in LoginStarted it completes or
                    // fails the login, in LoggedIn it signals a lost session, and in
                    // LogoffRequested it answers a logoff.
                    switch (regState)
                    {
                        case RegistrationState.LoginStarted:
                            if (statusCode == ReturnCode.SUCCESS)
                            {
                                // Stops the timer here, so the address, user-mode and
                                // phone-account steps run with no timeout.
                                LoginTimeout.Enabled = false;

                                DorlaNixLogger.LoggerInstance.LogDebug("OneXPortalLoginStatusEvent successful, waiting for UserAddressListEvent.");
                                SetRegState(RegistrationState.LoginPendingUserAddresses);
                                displayNameDefault = msg.displayName;
                            }
                            else
                            {
                                DorlaNixLogger.LoggerInstance.LogDebug("OneXPortalLoginStatusEvent failed.");
                                // After a failed status the client still requests logoff and moves
                                // to LogoffRequested, so the next status event is read as the
                                // answer to that logoff.
                                NotifyLoginFailed(statusCode);
                                engine.RequestOneXServerLogoff();
                                LoginTimeout.Enabled = false;
                                SetRegState(RegistrationState.LogoffRequested);
                            }
                            break;

                        case RegistrationState.LoggedIn:
                            // Neither code changes regState, and only ERR_NOT_LOGIN also clears
                            // the display names. Any other code is ignored while logged in.
                            if (statusCode == ReturnCode.ERR_ACCOUNT_PASSWORD_INCOR)
                            {
                                NotifyUnexpectedLogoffOccurred(statusCode);
                            }
                            else if (statusCode == ReturnCode.ERR_NOT_LOGIN)
                            {
                                ClearInfo();
                                NotifyUnexpectedLogoffOccurred(statusCode);
                            }
                            break;

                        case RegistrationState.LogoffRequested:
                            // ERR_NOT_LOGIN means the server no longer holds a session, which is
                            // what a logoff should produce. Any other code still ends in LoggedOff
                            // but is reported as a failed logoff.
                            if (statusCode == ReturnCode.ERR_NOT_LOGIN)
                            {
                                ClearInfo();
                                SetRegState(RegistrationState.LoggedOff);
                                NotifyLogoffSuccessful();
                            }
                            else
                            {
                                SetRegState(RegistrationState.LoggedOff);
                                NotifyLogoffFailed(statusCode);
                            }
                            break;

                        // Covers LoggedOff and the pending states that follow LoginStarted.
                        default:
                            DorlaNixLogger.LoggerInstance.LogWarn("Unexpected Message: name[{0}], satus[{1}], reason[{2}]", msg, statusCode, msg.reason);
                            break;
                    }
                }
                else if (e.msg is VMMResourceChangeEvent)
                {
                    VMMResourceChangeEvent msg = (VMMResourceChangeEvent)e.msg;
                    NotifyVMMResourceChangedEvent(msg);

                }
                else if (e.msg is ConferenceResourceChangeEvent)
                {
                    ConferenceResourceChangeEvent msg = (ConferenceResourceChangeEvent)e.msg;
                    NotifyConferenceResourceChangedEvent(msg);
                }
                else if (e.msg is MobileTelephonyResourceChangeEvent)
                {
                    MobileTelephonyResourceChangeEvent msg = (MobileTelephonyResourceChangeEvent)e.msg;
                    NotifyMobileTelephonyResourceChangeEvent(msg);
                }
                else if (e.msg is MobileTelephonySmsDomainListEvent)
                {
                    MobileTelephonySmsDomainListEvent msg = (MobileTelephonySmsDomainListEvent)e.msg;
                    NotifyMobileTelephonySmsDomainListEvent(msg);
                }
                else if (e.msg is MobileTelephonyApplicationListEvent)
                {
                    MobileTelephonyApplicationListEvent msg = (MobileTelephonyApplicationListEvent)e.msg;
                    NotifyMobileTelephonyApplicationListEvent(msg);
                }
                else if (e.msg is MobileTelephonyGetApplicationsResponse)
                {
                    MobileTelephonyGetApplicationsResponse msg = (MobileTelephonyGetApplicationsResponse)e.msg;
                    ReturnCode statusCode = (ReturnCode)(msg.statusCode);
                    // Other status codes leave allowBlockCalls unchanged.
                    if (statusCode == ReturnCode.SUCCESS)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Setting the AllowBlockCalls to true since Mobile Telephony resource is configured for the user.");
                        allowBlockCalls = true;
                    }
                    else if (statusCode == ReturnCode.NO_PHONE_CONFIGURED)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Setting the AllowBlockCalls to false since Mobile Telephony resource is not configured for the user.");
                        allowBlockCalls = false;
                    }
                }
                else if (e.msg is MobileTelephonySMSStatusEvent)
                {
                    MobileTelephonySMSStatusEvent msg = (MobileTelephonySMSStatusEvent)e.msg;
                    NotifySMSStatus(msg);
                }
                else if (e.msg is CountryCodeListEvent)
                {
                    CountryCodeListEvent msg = (CountryCodeListEvent)e.msg;
                    NotifyCountryCodeListEvent(msg);
                }
                else if (e.msg is CountryCallingCodeListEvent)
                {
                    CountryCallingCodeListEvent msg = (CountryCallingCodeListEvent)e.msg;
                    NotifyCountryCallingCodeListEvent(msg);
                }
                else if (e.msg is ApplicationSettingsChangeEvent)
                {
                    ApplicationSettingsChangeEvent msg = (ApplicationSettingsChangeEvent)e.msg;
                    String prevDisplayName = DisplayName;

                    // The name is URL-decoded, so "Front%20Desk" becomes "Front Desk". A null or
                    // empty value clears the name, and DisplayName falls back to the default.
                    if (!String.IsNullOrEmpty(msg.displayName))
                        displayName = HttpUtility.UrlDecode(msg.displayName);
                    else
                        displayName = String.Empty;

                    // Compares effective names as SetApplicationDisplayName does, but does not
                    // send anything back to the server.
                    if (!string.Equals(prevDisplayName, DisplayName))
                    {
                        NotifyApplicationDisplayNameChangedEvent(DisplayName);
                    }

                    NotifyMobileTelephonyCountryNameChangedEvent(HttpUtility.UrlDecode(msg.mobileCountryCode));

                }
                else if (e.msg is TelephonyResourceChangeEvent)
                {
                    TelephonyResourceChangeEvent msg = (TelephonyResourceChangeEvent)e.msg;
                    // Decoded once and passed both to the login completion and to
                    // TelephonyResourceChangedEventReceived.
                    string telephonyExtension = HttpUtility.UrlDecode(msg.extension);
                    string telephonyPassword = HttpUtility.UrlDecode(msg.password);

                    // Only this message completes a login. In other states it just refreshes
                    // subscribers.
                    if (regState == RegistrationState.LoginPendingPhoneAccount)
                    {
                        LoginTimeout.Enabled = false;

                        DorlaNixLogger.LoggerInstance.LogDebug("OneXPortalLoginStatusEvent successful, waiting for UserAddressListEvent.");
                        SetRegState(RegistrationState.LoggedIn);
                        NotifyLoginSuccesful(telephonyExtension, telephonyPassword);
                    }
                    NotifyTelephonyResourceChangedEventHandler(telephonyExtension, telephonyPassword);
                }
                else if (e.msg is ConferenceControlEnableEvent)
                {
                    ConferenceControlEnableEvent msg = (ConferenceControlEnableEvent)e.msg;

                    // statusCode is a flag here, not a return code, and it sets the cached value
                    // either way.
                    if (msg.statusCode)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Conference control enabled.");
                        conferenceControlEnable = true;
                    }
                    else
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Conference control disabled.");
                        conferenceControlEnable = false;
                    }
                }
                else if (e.msg is VoiceMessagingEnableEvent)
                {
                    VoiceMessagingEnableEvent msg = (VoiceMessagingEnableEvent)e.msg;

                    if (msg.statusCode)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Voice messaging enabled.");
                        voiceMessagingEnable = true;
                    }
                    else
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Voice messaging disabled.");
                        voiceMessagingEnable = false;
                    }
                }
                else if (e.msg is MobileResourceEnableEvent)
                {
                    MobileResourceEnableEvent msg = (MobileResourceEnableEvent)e.msg;

                    if (msg.statusCode)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Mobile resource enabled.");
                        mobileResourceEnable = true;
                    }
                    else
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Mobile resource disabled.");
                        mobileResourceEnable = false;
                    }
                }
                else if ((e.msg is OneXPortalLogoutResponse) && m_bLoginAborted)
                {
                    OneXPortalLogoutResponse msg = (OneXPortalLogoutResponse)e.msg;

                    DorlaNixLogger.LoggerInstance.LogDebug("OneXps Login cancelled, statusCode[{0}]", msg.statusCode);

                    SetRegState(RegistrationState.LoggedOff);

                    // Subscribers get a LoginAborted status and a successful logoff. The flag is
                    // then cleared, so later logout replies take the general branch.
                    NotifyLoginStatusUpdated(LoginState.LoginAborted, 0, String.Empty, String.Empty);
                    NotifyLogoffSuccessful();
                    m_bLoginAborted = false;
                }
                else if (e.msg is OneXPortalLogoutResponse
                    || e.msg is SetRingPhonesSettingsResponse
                    || e.msg is SetCallBlockSettingsResponse
                    || e.msg is SetApplicationDisplayNameResponse
                    || e.msg is TelephonySetSettingsResponse
                    || e.msg is UpdateUserModeResponse
                    || e.msg is UpdateUserAddressResponse
                    || e.msg is RemoveUserAddressResponse
                    || e.msg is SetOutgoingCallSettingsResponse)
                {
                    // All of these are treated as BaseResponse, and only a non-success status is
                    // acted on.
                    BaseResponse msg = (BaseResponse)e.msg;
                    ReturnCode statusCode = (ReturnCode)msg.statusCode;

                    if (statusCode != ReturnCode.SUCCESS)
                    {
                        DorlaNixLogger.LoggerInstance.LogError("FAILED: message[{0}], status[{1}], reason[{2}]", e.msg, statusCode, msg.reason);

                        // The numeric code 22011 and ERR_LOGIN_TIMEOUT set LoggedOff without
                        // notifying anyone. A logout reply with UNDEFINED_ERROR also ends in
                        // LoggedOff but reports a failed logoff. Other failures are only logged.
                        if (statusCode == (ReturnCode)22011 || statusCode == ReturnCode.ERR_LOGIN_TIMEOUT)
                        {
                            SetRegState(RegistrationState.LoggedOff);
                        }
                        else if (e.msg is OneXPortalLogoutResponse && statusCode == ReturnCode.UNDEFINED_ERROR)
                        { 
                            DorlaNixLogger.LoggerInstance.LogDebug("OneXPortalLogoutResponse failed.");
                            SetRegState(RegistrationState.LoggedOff);
                            NotifyLogoffFailed(statusCode);
                        }
                    }
                }
            }
        }

        #endregion Event handlers

        /// <summary>
        /// Created in the constructor. It runs from NotifyLoginStarted until the first login status
        /// event, a failed login reply, AbortLogon or its own expiry.
        /// </summary>
        private System.Timers.Timer LoginTimeout;

        /// <summary>
        /// Disables the timer first, because System.Timers.Timer repeats by default. It then aborts
        /// the login and reports a failure with ERR_LOGIN_TIMEOUT, and the logoff reply later adds
        /// a LoginAborted notice.
        /// </summary>
        void LoginTimeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            LoginTimeout.Enabled = false;
            AbortLogon();
            NotifyLoginFailed(ReturnCode.ERR_LOGIN_TIMEOUT);
        }

        /// <summary>
        /// Set by AbortLogon and cleared when the matching OneXPortalLogoutResponse is handled.
        /// While it is set, the next logout reply is read as the end of an aborted login.
        /// </summary>
        bool m_bLoginAborted = false;
    }
}
