/*
 * Hosts the main launch-pad window, which creates itself as a process-wide singleton, brings up
 * the splash screen and tray icon, and starts the endpoint engine when the window loads. Static
 * properties let other code reach the window's managers and login state through the single
 * instance or static fields. Window_Loaded wires the message hook, timers and engine-stopped
 * handler, then calls InitializeSparkManager. The helpers below subscribe to engine and
 * configuration events before calling each component's Initialize, so events raised during
 * initialization are not missed. InitializeAdminConfig overlays administrator settings onto the
 * stored configuration and commits them in one transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

using dorlanix.Log;
using dorlanix.Info;
using dorlanix.Info.Services;
using dorlanix.Config;
using dorlanix.Info.Contacts;
using dorlanix.Docking;
using dorlanix.Media;
using Galdevia.UCA.URIHandler;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using Microsoft.Win32;
using Galdevia.UCA.SparkManager;


namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowLaunchPad.xaml
    /// </summary>
    public partial class WindowLaunchPad : Window
    {
        /// <summary>
        /// Static events, so subscribers attach to the class rather than to a window instance and
        /// stay attached as long as they are not removed.
        /// </summary>
        public static event AllowAudioSettingsChangesEventManager AllowAudioSettingChangesEvent;
        public static event AllowVideoSettingsChangesEventManager AllowVideoSettingChangesEvent;
        public static event IncomingOrOutgoingCallEventManager IncomingOrOutgoingCallEvent;

        #region Delegates

        /// <summary>
        /// A public static delegate field rather than an event, so any outside code can replace its
        /// invocation list or invoke it directly.
        /// </summary>
        public static EventHandler SessionStateChanged;

        #endregion

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetSystemMetrics(int nIndex);

        private const string sparkAppProcessName = "GaldeviaFlareEngine";
        private const string avcAppProcessName = "AVC";
        private const string mcsysAppProcessName = "mcsys";
        private const string MS_MUTE = "MS_MUTE";
        private const string MS_UNMUTE = "MS_UNMUTE";
        private const int CLIPB_DIAL_ITEM_INDEX = 0;
        private const int MAX_COPY_TEXT_LENGTH = 48;
        /// <summary>
        /// Opacity for the drag adorner; the drag fields below track one drag operation at a time.
        /// </summary>
        private const double adornerOpacity = .5;
        public const string WindowHandleTag = "HwndLaunchPad";
        public const ulong LDAP_INVALID_CREDENTIALS = 49;
        public const ulong LDAP_SERVER_DOWN = 81;
        public const double ContactSize = 22;
        /// <summary>
        /// Its Elapsed handler is hooked in Window_Loaded with a 1000 ms interval; like any
        /// System.Timers.Timer without a synchronizing object, it fires on a thread-pool thread,
        /// not the UI thread.
        /// </summary>
        private System.Timers.Timer m_sparkAppReadyRetryTimer = new System.Timers.Timer();
        /// <summary>
        /// Set to 30000 ms in Window_Loaded; if it ever elapses, shutdownTimer_Elapsed kills the
        /// whole process.
        /// </summary>
        System.Timers.Timer shutdownTimer = new System.Timers.Timer();
        public bool isContactsStatisticShow = true;
        private System.Windows.Forms.NotifyIcon m_notifyIcon = null;
        private System.Windows.Forms.ContextMenu cnMenu = null;
        private System.Windows.Forms.MenuItem menuItemSettings = null;
        private System.Windows.Forms.MenuItem menuItemResetPosition = null;
        private System.Windows.Forms.MenuItem menuItemOpen = null;

        /// <summary>
        /// -1 means no signal manager id has been assigned yet.
        /// </summary>
        private int ActiveSignalManagerId = -1;
        private string m_clipText = "";
        private List<WindowInstantMessage> instantMessageWindows = new List<WindowInstantMessage>();
        private object instantMsgWindowsLock = new object();
        private string m_sMxAddress = "";
        private WindowMessageBox windowMessageBoxShutdown;
        private WindowMessageBox windowMessageBoxPromptLogging;
        public WindowMessageProgress windowMessageContactsImport;
        private FrameworkElement dragScope = null;
        private DragAdorner dragAdorner = null;
        private bool dropHandled;
		private bool isDragging;
		private bool initialized = false;
        private bool isBSMinUse;
        private bool isSparkApiInitialized;
        /// <summary>
        /// Resolved from the service locator in a field initializer, which runs before the
        /// constructor body, so the locator must already be configured when the window is created
        /// or construction fails.
        /// </summary>
        private IEngine engine = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>();
        public bool dragHasLeftScope = false;
        private bool isPreferredDeviceSelected = false;
        /// <summary>
        /// Created with the window but inert until SubscribeToMonitorRegistry starts it; it watches
        /// a key under HKEY_CURRENT_USER.
        /// </summary>
        private RegistryMonitor registryMonitor = new RegistryMonitor(Microsoft.Win32.RegistryHive.CurrentUser, @"AppEvents\Schemes\Apps\Galdevia one-X Communicator");
        private bool shownVideoLicensingWarning = false;
        private WindowDiscover windowDiscover = null;
        bool firstRun = false;
        bool sendH323DiscoveryRequest = false;
        public int SM_SHUTTINGDOWN = 0x2000;
        private Galdevia.UCA.SparkManager.Helpers.Discovery discovery;
        private dorlanix.ViewModel.WindowLaunchPadViewModel viewModel;
        private bool imConnectionFailed = false;
        private bool encryptionErrorEventDisplayed = false;
        private URIHandlerCallEventArgs pendingURICallRequest = null;
        private URIHandlerMessageEventArgs pendingURIMessageRequest = null;
        private bool controlKeyIsDown;
            #region engine controllers override
        private EndpointManager endpointManager = null;
        private OneXpsManager oneXpsManager = null;
        private IContactsManager contactsManager = null;
        private dorlanix.Docking.DockManager dockManager = null;
        private URIHandler uriHandler = null;
        private PresenceNotificationService presenceNotificationService;
        private UserControlDialpad dialpad = null;
        private UserControlBridgeConference bridgeConference = null;
        private static AudioManager audioManager = null;
        #endregion

        // screens that are created and opened on demand -- and closed when finished.
        private dorlanix.ViewModel.WindowLoginViewModel viewModelWindowLogin;
        private dorlanix.ViewModel.WindowWizardViewModel viewModelWindowWizard;
        #region singleton management

        /// <summary>
        /// Singleton instance of the WindowLaunchPad class.
        /// </summary>
        private static WindowLaunchPad instance;

        /// <summary>
        /// Gets the singleton instance of the WindowLaunchPad class.
        /// </summary>
        /// <returns>The singleton instance.</returns>
        public static WindowLaunchPad GetInstance()
        {
            // Returns whichever WindowLaunchPad was constructed last, or null if the constructor
            // has not run yet.
            return instance;
        }
        #endregion
        
        public static AudioManager AudioManager
        {
            get
            {
                // Stays null until InitializeAudioManager runs.
                return audioManager;
            }
        }

        public static InstantMessageManager InstantMessageManager
        {
            get
            {
                return instantMesssageManager;
            }
        }

        public static ToastWindowsManager ToastWindowsManager
        {
            get
            {
                return toastWindowsManager;
            }
        }

        public static bool AllowAudioSettingChanges
        {
            get
            {
                return allowaudiosettingchanges;
            }
        }

        public static bool AllowVideoSettingChanges
        {
            get
            {
                return allowvideosettingchanges;
            }
        }

        public static bool IsLoggedIn
        {
            get
            {
                // False both before any window exists and before InitializeEndpointManager has
                // created the endpoint manager.
                if((instance != null) && (instance.endpointManager != null))
                    return instance.endpointManager.IsLoggedIn;
                else
                    return false;
            }
        }

        public static bool IsLoggingIn
        {
            get
            {
                // Uses the endpoint manager's own static accessor instead of the window instance,
                // so it works even when no window has been constructed; GetInstance is called
                // twice, once to test and once to read.
                if ((EndpointManager.GetInstance() != null))
                    return EndpointManager.GetInstance().IsLoginInProgress;
                else
                    return false;
            }
        }

        public bool DropHandled
        {
			get { return dropHandled; }
            set { dropHandled = value; }
		}
        public bool IsDragging
        {
            get { return isDragging; }
            set { isDragging = value; }
        }

        public bool IsPreferredDeviceSelected
        {
            // Read-only from outside; only this class changes the flag.
            get { return isPreferredDeviceSelected; }
        }

        public static Configuration SparkConfig
        {
            // Always the Configuration singleton; the constructor registers the same object with
            // the Unity container.
            get { return Configuration.Instance; }
        }

        public static bool UsingSIP
        {
            // Both protocol checks read the static EndpointManager.SignalProtocol, so at most one
            // of UsingSIP and UsingH323 is true at a time.
            get { return (EndpointManager.SignalProtocol == etSignalProtocol.SIP); }
        }
        public static bool UsingH323
        {
            get { return (EndpointManager.SignalProtocol == etSignalProtocol.H323); }
        }

        #region Key Down for Dialpad

        /// <summary>
        /// Keep track of the "SHIFT" key value. This will be used by the softphone Dialpad to know the value of "SHIFT" key without using Keyboard.IsKeyDown (which caused a crash with false failure of Log-In).
        /// </summary>
        public static bool ShiftKeyIsDown
        {
            get { return shiftKeyIsDown; }
            set { shiftKeyIsDown = value; }
        }

        #endregion

        #region Ringer data

        /// <summary>
        /// Ringer On/Off data.
        /// </summary>
        private static RingerOnOffData[] ringerOnOffList;
        public static RingerOnOffData[] RingerOnOffList
        {
            get { return ringerOnOffList; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Publishes this object as the singleton before InitializeComponent, so anything touched
        /// during XAML loading that calls GetInstance already sees this window.
        /// </summary>
        public WindowLaunchPad()
        {
            instance = this;

            // Makes this window the default owner for dialogs created through the interaction
            // service.
            ServiceLocator.Current.GetInstance<IInteractionService>().DefaultOwner = instance;

            IUnityContainer unity = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // ContainerControlledLifetimeManager makes every later resolve of Configuration from
            // this container return this same instance.
            unity.RegisterInstance<Configuration>(Configuration.Instance, new ContainerControlledLifetimeManager());

            // Must come before the DataContext read below, because the XAML sets the DataContext;
            // a DataContext of another type makes the cast throw, and a missing one leaves
            // viewModel null.
            InitializeComponent();

            // set up window DataContexts
            viewModel = (dorlanix.ViewModel.WindowLaunchPadViewModel) this.DataContext;
        }
        #endregion

        /// <summary>
        /// Hook added in Window_Loaded for the window's native messages; it always returns
        /// IntPtr.Zero and marks a message handled only in the first branch.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
          // On the message id held in Utility.AppInstanceMessage, the pad is shown with
          // Open(false) and brought to the foreground; setting handled stops default processing of
          // this message.
          if (msg == Utility.AppInstanceMessage)
          {
              Open(false);
              Activate();
              handled = true;
          }
          else if (msg == 0x8001)
          {
              // Message 0x8001 is passed to AudioPlayer.HandleEvent but left unhandled, so default
              // processing still runs afterwards.
              AudioPlayer.HandleEvent();
          }
          return IntPtr.Zero;
        }

        #region Start up and Shut down

        /// <summary>
        /// Initilize the UI/Loader.xaml page.
        /// </summary>
        /// <param name="sender">Object that sends this event</param>
        /// <param name="e">Event parameter</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            /* for Citrix Operator, always check Proc version*/
            OneXCSystemLogger.LogProductData();
            // A nullable flag: true or unset both take the first branch, so system data is logged
            // only when the flag is explicitly false.
            bool? isCitrixMode = AdminConfig.InstallConfig.CitrixMode;
            if ( isCitrixMode.GetValueOrDefault() || !isCitrixMode.HasValue )
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Citrix Mode");
            }
            else
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Not Citrix Mode");

                OneXCSystemLogger.LogSystemData();
            }
            
            // Restores the saved main window position, with centre screen as the fallback
            // location.
            Utility.GetStartupPosition(this, dorlanix.Config.UserConfigManager.Display.MainWindowPosition, WindowStartupLocation.CenterScreen);

            // The WindowLaunchPad window needs to be visible in order to capture the 
            // mouse under certain situations (i.e., GaldeviaOneXportal in Internet Explorer).
            Visibility = Visibility.Hidden;

            // The rest of the UI can be visible, however.
            GridMain.Visibility = Visibility.Visible;

            // The splash screen is shown before the engine starts so the user sees progress during
            // the steps below.
            WindowSplash window = WindowSplash.Create(this);
            window.Show();
            NotifyIcon();
            
            // The window handle exists by the Loaded event, so the hook can be attached here;
            // attaching it earlier would have no handle to use.
            HwndSource src = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            src.AddHook(new HwndSourceHook(WndProc));

            // Restores the saved size of the resizable area from the display settings.
            Resizer.Height = UserConfigManager.Display.InboxHeight;
            Resizer.Width = UserConfigManager.Display.InboxWidth;

            // Only configured here, not started; whatever starts the shutdown sequence must start
            // it for the 30-second limit to apply.
            shutdownTimer.Interval = 30000;
            shutdownTimer.Elapsed += new ElapsedEventHandler(shutdownTimer_Elapsed);

            m_sparkAppReadyRetryTimer.Interval = 1000;
            m_sparkAppReadyRetryTimer.Elapsed += new ElapsedEventHandler(m_sparkAppReadyRetryTimer_Elapsed);

            // Subscribed before InitializeSparkManager so an engine stop during startup is still
            // seen.
            SparkDll.Instance.EngineStopped += new EventHandler(sparkDll_EngineStopped);

            // The path is built by plain concatenation, so GetDataPath must return a path ending
            // in a separator; a missing file marks this run as the first one.
            if (!File.Exists(Utility.GetDataPath() + @"config.xml"))
            {
                DorlaNixLogger.LoggerInstance.LogNotice("FIRST RUN: Spark config file was not found at startup.");
                firstRun = true;
            }

            // Called last, after every hook, timer and handler above is in place.
            InitializeSparkManager();
        }

        /// <summary>
        /// Terminate the app if the EndpointManager is not shut down gracefully
        /// </summary>
        private void shutdownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DorlaNixLogger.LoggerInstance.LogError("EndpointManager 1XC stuck on shutdown process. Make kill process");
            // Kills the current process outright, so no further cleanup or finally blocks run; it
            // executes on a thread-pool thread.
            System.Diagnostics.Process.GetCurrentProcess().Kill();

        }
        private void SubscribeToMonitorRegistry()
        {
            // Removing a freshly constructed EventHandler in Unsubscribe works because delegate
            // equality compares target and method; calling this method twice would register the
            // handler twice.
            registryMonitor.RegChanged += new EventHandler(OnRegistryChanged);
            registryMonitor.Start();
        }

        private void UnsubscribeToMonitorRegistry()
        {
            // The monitor is created with the window, so this check matters only if the field was
            // cleared elsewhere.
            if (registryMonitor != null)
            {
                registryMonitor.RegChanged -= new EventHandler(OnRegistryChanged);
                registryMonitor.Stop();
            }
        }

        /// <summary>
        /// Copies the sound set in the registry for each named alert into the configuration.
        /// </summary>
        private void SaveRegistryKeysOfRingtonesToConfig()
        {
            Utility.SaveSoundForRegistryKeyToConfig("OneXC_IMAlert");
            Utility.SaveSoundForRegistryKeyToConfig("OneXC_InternalCallAlert");
            Utility.SaveSoundForRegistryKeyToConfig("OneXC_ExternalCallAlert");
            // The last three alerts are saved only when the signaling protocol is SIP; under H.323
            // only the first three are written.
            if (UsingSIP)
            {
                Utility.SaveSoundForRegistryKeyToConfig("OneXC_BridgedAlert");
                Utility.SaveSoundForRegistryKeyToConfig("OneXC_TeamAlert");
                Utility.SaveSoundForRegistryKeyToConfig("OneXC_CallPickupAlert");
            }
        }

        /// <summary>
        /// Reset the conferenceCallOtherNumber to an empty string.
        /// </summary>
        private static void ClearConferenceNumber()
        {
            conferenceCallOtherNumber = string.Empty;
        }

        private static void LogInstalledFeatures()
        {
            // Builds each block as one string so it goes to the debug log as a single entry.
            string s = "";

            s += string.Format("Feature Control...{0}{1}", Environment.NewLine, Environment.NewLine);
            s += string.Format("\t EnableVideo\t\t[{0}]{1}", SparkConfig.EnableVideo, Environment.NewLine);
            s += string.Format("\t EnableOneXPortal\t[{0}]{1}", SparkConfig.EnableOneXPortal, Environment.NewLine);

            DorlaNixLogger.LoggerInstance.LogDebug(s);

            s = "";
            s += string.Format("Installed Features...{0}{1}", Environment.NewLine, Environment.NewLine);
            DorlaNixLogger.LoggerInstance.LogDebug(s);
        }

        /// <summary>
        /// Initialize the EndpointManager's Configuration
        /// </summary>
        private void InitializeConfig()
        {
            // Handlers are attached before Initialize so the SettingsInitialized event raised by
            // initialization reaches this window.
            SparkConfig.SettingsInitialized += new Configuration.SettingsInitializedEvent(SparkConfig_SettingsInitialized);
            SparkConfig.SettingsUpdated += new Configuration.SettingsUpdatedEvent(SparkConfig_SettingsUpdated);
            SparkConfig.SettingsCommitted += new Configuration.SettingsCommittedEvent(SparkConfig_SettingsCommitted);
            SparkConfig.Initialize();
        }

        /// <summary>
        /// Initialize the OneXC clients Configuration for IM
        /// </summary>
        private void InitializeAdminConfig()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Initializing admin configuration.");
            #region EngineConfig

            // Each setting is read from the stored configuration, replaced by the administrator's
            // value where that differs, and written back only when at least one value changed.
            bool needCommit = false;

            int enableDialingRules = SparkConfig.EnableDialingRules;
            bool enablePrivateCalls = SparkConfig.EnablePrivateCalls;
            string customFieldForLdap = SparkConfig.CustomFieldForLdap;
            int videoPhb = SparkConfig.DscpForVideo;

            bool dndsacLink = SparkConfig.DNDSACLink;
            bool allowDNDSACLinkChange = SparkConfig.AllowDNDSACLinkChange;
            bool enableOutlookNameLookup = SparkConfig.EnableOutlookNameLookup;
            int outlookMinDigitMatch = SparkConfig.OutlookMinDigitMatch;
            // Revocation checking
            CheckingType revocationCheckingEnabled = (CheckingType)SparkConfig.RevocationCheckingEnabled;
            int maxTrustCerts = SparkConfig.MaxTrustCerts;
            int adHocPollingTimeOut = SparkConfig.AdhocPollingTimeout;

            //+1 IP Office 9.1 Feature
            bool IsHostNameValidationEnabled = SparkConfig.IsHostNameValidationEnabled;
            #endregion


            // For nullable admin settings, null means the administrator left it unset and the
            // stored value is kept; for example, an admin EnableDialingRules of 1 against a stored
            // 0 sets enableDialingRules to 1 and needCommit to true.
            if (AdminConfig.Dialing.EnableDialingRules != null && AdminConfig.Dialing.EnableDialingRules != enableDialingRules)
            {
                enableDialingRules = (int)AdminConfig.Dialing.EnableDialingRules;
                needCommit = true;
            }

            // Always read custom field for ldap for it could finish its intialization after our init, which
            // would cause our init value empty
            if ((!string.IsNullOrEmpty(AdminConfig.ADirectory.CustomField)) && (string.Compare(AdminConfig.ADirectory.CustomField, customFieldForLdap) != 0))
            {
                customFieldForLdap = AdminConfig.ADirectory.CustomField;
                needCommit = true;
            }
            if ((AdminConfig.InstallConfig.EnablePrivateCall != null) && (AdminConfig.InstallConfig.EnablePrivateCall != enablePrivateCalls))
            {
                enablePrivateCalls = (bool)AdminConfig.InstallConfig.EnablePrivateCall;
                needCommit = true;
            }
            if ((AdminConfig.InstallConfig.DscpForVideo != null) && (AdminConfig.InstallConfig.DscpForVideo != videoPhb))
            {
                videoPhb = (int)AdminConfig.InstallConfig.DscpForVideo;
                needCommit = true;
            }

            if ((AdminConfig.IMPresence.DNDSACLink != null) && (AdminConfig.IMPresence.DNDSACLink != dndsacLink))
            {
                dndsacLink = (bool)AdminConfig.IMPresence.DNDSACLink;
                needCommit = true;
            }

            if ((AdminConfig.IMPresence.AllowDNDSACLinkChange != null) && (AdminConfig.IMPresence.AllowDNDSACLinkChange != allowDNDSACLinkChange))
            {
                allowDNDSACLinkChange = (bool)AdminConfig.IMPresence.AllowDNDSACLinkChange;
                needCommit = true;
            }


            if ((AdminConfig.InstallConfig.EnableOutlookNameLookup != null) && (AdminConfig.InstallConfig.EnableOutlookNameLookup != enableOutlookNameLookup))
            {
                enableOutlookNameLookup = (bool)AdminConfig.InstallConfig.EnableOutlookNameLookup;
                needCommit = true;
            }

            if ((AdminConfig.InstallConfig.OutlookMinDigitMatch != null) && (AdminConfig.InstallConfig.OutlookMinDigitMatch != outlookMinDigitMatch))
            {
                outlookMinDigitMatch = (int)AdminConfig.InstallConfig.OutlookMinDigitMatch;
                needCommit = true;
            }

            //Revocation checking
            if ((AdminConfig.InstallConfig.EnableRevocationChecking != null) && (AdminConfig.InstallConfig.EnableRevocationChecking != revocationCheckingEnabled))
            {
                revocationCheckingEnabled = (CheckingType)AdminConfig.InstallConfig.EnableRevocationChecking;
                needCommit = true;
            }
            // Compared without a null check, so whenever it differs the admin value replaces the
            // stored one; AdhocPollingTimeout below works the same way.
            if (AdminConfig.InstallConfig.MaxTrustCerts != maxTrustCerts)
            {
                maxTrustCerts = AdminConfig.InstallConfig.MaxTrustCerts;
                needCommit = true;
            }

            if (AdminConfig.IMPresence.AdhocPollingTimeout != adHocPollingTimeOut)
            {
                adHocPollingTimeOut = AdminConfig.IMPresence.AdhocPollingTimeout;
                needCommit = true;
            }
            //+1 IP Office 9.1 Feature
            if ((AdminConfig.InstallConfig.EnableHostnameValidation != null) && (AdminConfig.InstallConfig.EnableHostnameValidation != IsHostNameValidationEnabled))
            {
                IsHostNameValidationEnabled = (bool)AdminConfig.InstallConfig.EnableHostnameValidation;
                needCommit = true;
            }
            //AdminConfig End
            if (needCommit)
            {
                SparkConfig.BeginTransaction();

                SparkConfig.EnableDialingRules = enableDialingRules;
                SparkConfig.EnablePrivateCalls = enablePrivateCalls;
                SparkConfig.CustomFieldForLdap = customFieldForLdap;
                SparkConfig.VideoPhb = videoPhb;

                // @IM
                SparkConfig.DNDSACLink = dndsacLink;
                SparkConfig.AllowDNDSACLinkChange = allowDNDSACLinkChange;
                SparkConfig.EnableOutlookNameLookup = enableOutlookNameLookup;
                SparkConfig.OutlookMinDigitMatch = outlookMinDigitMatch;
                SparkConfig.RevocationCheckingEnabled = (int)revocationCheckingEnabled;
                SparkConfig.MaxTrustCerts = maxTrustCerts;
                SparkConfig.AdhocPollingTimeout = adHocPollingTimeOut;
                //AdminConfig End
               //+1 IP Office 9.1 Feature
                SparkConfig.IsHostNameValidationEnabled = IsHostNameValidationEnabled;
                // Blocks until the commit completes, so the directory request below runs against
                // the committed settings.
                SparkConfig.CommitTransactionAndWait();
            }
            // The directory search is requested whether or not anything was committed.
            engine.RequestSearchDirectory();
        }

        /// <summary>
        /// Initialize the OneXC user configuration
        /// </summary>
        private void InitializeDefaultConfigParameters()
        {
            
            // Unlike the admin settings, this transaction is always committed, even when only the
            // mute-detection flag is written.
            SparkConfig.BeginTransaction();

            SparkConfig.EnableAudioMuteDetection = true;

            // Obtain H323 DTMF start delay
            int startDelay = 0;
            // The delay is applied only when the engine configuration has an H323DTMFStartDelay
            // parameter; otherwise the stored value is left unchanged.
            if (EngineConfig.GetParameter<int>("H323DTMFStartDelay", ref startDelay))
            {
                SparkConfig.H323StartDtmfDelay = startDelay;
            }

            SparkConfig.CommitTransactionAndWait();
        }

        /// <summary>
        /// Initializes the EndpointManager and subscribes to its events.
        /// </summary>
        private void InitializeEndpointManager()
        {
            // Initialize the Spark Manager and subscribe to events that drive other code.
            endpointManager = EndpointManager.Create();


            endpointManager.EndpointInitialized += new EndpointManager.EndpointInitializedEventHandler(endpointManager_EndpointInitialized);

            endpointManager.LoginStatusUpdated += new EndpointManager.LoginStatusEventHandler(endpointManager_LoginStatusUpdated);

            endpointManager.LogoffStatusUpdated += new EndpointManager.LogoffStatusEventHandler(endpointManager_LogoffStatusUpdated);

            endpointManager.UnexpectedLogoffOccurred += new EndpointManager.UnexpectedLogoffEventHandler(endpointManager_UnexpectedLogoffOccurred);

            endpointManager.UserMoved += new EndpointManager.UserMovedEventHandler(endpointManager_UserMoved);

            endpointManager.MessageWaitingStateChanged += new EndpointManager.MessageWaitingEventHandler(endpointManager_MessageWaitingStateChanged);

            endpointManager.ASTConnectionStateChanged += new EndpointManager.ASTConnectionEventHandler(endpointManager_ASTConnectionStateChanged);

            endpointManager.SignalingServiceStatusUpdated += new EndpointManager.SignalingServiceStatusEventHandler(endpointManager_SignalingServiceStatusUpdated);

            endpointManager.RemoteClientTypeEventReceived += new EndpointManager.RemoteClientTypeEventHandler(endpointManager_RemoteClientTypeEventReceived);

            endpointManager.FailoverStarted += new EndpointManager.FailoverEventHandler(endpointManager_FailoverStarted);

            // Initialization starts only after all ten handlers are attached.
            endpointManager.Initialize();
        }

        /// <summary>
        /// Initializes the AudioManager class.
        /// </summary>
        private void InitializeAudioManager()
        {
            // Stored in the static field and handed to the view model before Initialize, so the
            // static AudioManager property and the bindings already see the object while it
            // initializes.
            audioManager = new AudioManager();
            viewModel.AudioManager = audioManager;
            audioManager.Initialize();
        }
        #endregion
    }
}
