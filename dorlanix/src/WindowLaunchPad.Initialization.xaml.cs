/*
 * Startup, shutdown and login-state handling for the launch-pad window. InitializeManagers builds
 * the server and instant-message managers and ends by setting up the URI handler. The view models,
 * inbox controls and presence service then depend on the fields it fills, such as oneXpsManager
 * and contactsManager, so it must run before them. InitializeSparkManager starts the native engine
 * and registers this application with it. Incoming engine events about audio devices, mute state
 * and CPU load become notifications on viewModel. EndpointLoggedIn and EndpointLoggedOff switch
 * the window's menus, docked panels and presence service between the two states.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Security.Permissions;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Windows.Shell;
using Galdevia.UCA.SparkManager;

using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Markup;
using dorlanix.HotKeys;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Info.Presence;
using dorlanix.ViewModel;
using Unity;
using CommonServiceLocator;

using Galdevia.UCA.Logger;
using System.Media;

using Galdevia.UCA.URIHandler;
using dorlanix.Log;
using System.Windows.Forms;

using System.Net;
using System.Net.Sockets;

using Microsoft.Win32;
using dorlanix.Info.Contacts;

namespace dorlanix
{
    public partial class WindowLaunchPad
    {
        /// <summary>
        /// The handler is started only when the integration flag is still on after the admin
        /// override below. It claims the URI registration for this install path if another path
        /// holds it, subscribes to the log, call and message requests, and then starts listening
        /// for the three verb types listed.
        /// </summary>
        void InitializeURIHandler()
        {
            // An admin install value that is explicitly false overrides the user's feature flag. A
            // null admin value means unset and leaves the user's choice as it is. The override is
            // written into user config, so later checks such as
            // InitializePresenceNotificationService also see false.
            if (dorlanix.Config.AdminConfig.InstallConfig.EnableCCEIntegration != null && !dorlanix.Config.AdminConfig.InstallConfig.EnableCCEIntegration.Value)
            {
                dorlanix.Config.UserConfigManager.Features.EnableCCEIntegration = false;
            }

            if (dorlanix.Config.UserConfigManager.Features.EnableCCEIntegration)
            {
                // A null path means the install location could not be read, as the log message
                // below says; no handler is created in that case.
                string szInstallationPath = Utility.GetInstallationPath();

                if (szInstallationPath != null)
                {
                    uriHandler = new URIHandler();

                    // Registration is rewritten only when this install path is not already the
                    // current handler, so an install that is already registered is left untouched.
                    if (!uriHandler.IsCurrentGaldeviaFlareURIHandler(szInstallationPath.ToString()))
                    {
                        uriHandler.SetCurrentGaldeviaFlareURIHandler(szInstallationPath.ToString(), Utility.dorlanixProcName);
                    }
                    // All three handlers are attached before Start, so requests that arrive as
                    // soon as the handler begins listening already have subscribers.
                    uriHandler.LogRequestFromURIHandler += new EventHandler<URIHandlerLogEventArgs>(uriHandler_LogRequestFromURIHandler);
                    uriHandler.CallRequestFromURI += new EventHandler<URIHandlerCallEventArgs>(uriHandler_CallRequestFromURI);
                    uriHandler.MessageRequestFromURI += new EventHandler<URIHandlerMessageEventArgs>(uriHandller_MessageRequestFromURI);
                    URIHandlerVerbType[] verbTypes = { URIHandlerVerbType.Unknown, URIHandlerVerbType.MakeCall, URIHandlerVerbType.Message };
                    // The second argument passes the user's setting for suppressing the prompt
                    // before a call is made from a URI.
                    uriHandler.Start(verbTypes, dorlanix.Config.UserConfigManager.Features.SuppressPromptingForURIMakeCall);
                }
                else
                {
                    DorlaNixLogger.LoggerInstance.LogError("The application install path could not be read from the registry key.");
                }
            }
        }

        /// <summary>
        /// The service is created at most once: the null check keeps an existing instance. Creation
        /// needs the integration flag to survive the same admin override as above and the endpoint
        /// to be using presence. The instance is started and stopped by EndpointLoggedIn and
        /// EndpointLoggedOff rather than here.
        /// </summary>
        private void InitializePresenceNotificationService(SearchDirectory directory)
        {
            if (dorlanix.Config.AdminConfig.InstallConfig.EnableCCEIntegration != null && !dorlanix.Config.AdminConfig.InstallConfig.EnableCCEIntegration.Value)
            {
                dorlanix.Config.UserConfigManager.Features.EnableCCEIntegration = false;
            }
                
            if (dorlanix.Config.UserConfigManager.Features.EnableCCEIntegration && endpointManager.UsingPresence && presenceNotificationService == null)
            {
                // The admin non-favourites flag is treated as false when unset. For example, null
                // gives false, and an explicit true gives true.
                presenceNotificationService = new PresenceNotificationService(directory, ServiceLocator.Current.GetInstance<IContactsManager>(), 
                    ServiceLocator.Current.GetInstance<IPresenceManager>(), 
                    dorlanix.Config.AdminConfig.InstallConfig.EnableOutlookPresenceForNonFav == null
                    ? false : dorlanix.Config.AdminConfig.InstallConfig.EnableOutlookPresenceForNonFav.Value
                    );
            }
        }

        /// <summary>
        /// The server manager is built from endpointManager, and its login, logoff, display-name
        /// and SMS events are hooked here. The contacts manager is resolved from the service
        /// locator before the instant-message manager, because that manager's Initialize takes it
        /// as an argument.
        /// </summary>
        private void InitializeManagers()
        {
            oneXpsManager = OneXpsManager.Create(endpointManager);
            oneXpsManager.LoginStatusUpdated += new OneXpsManager.LoginStatusEventHandler(oneXpsManager_LoginStatusUpdated);
            oneXpsManager.LogoffStatusUpdated += new OneXpsManager.LogoffStatusEventHandler(oneXpsManager_LogoffStatusUpdated);
            oneXpsManager.UnexpectedLogoffOccurred += new OneXpsManager.UnexpectedLogoffEventHandler(oneXpsManager_UnexpectedLogoffOccurred);
            oneXpsManager.ApplicationDisplayNameChangedEventReceived += new OneXpsManager.ApplicationDisplayNameChangedEventHandler(oneXpsManager_ApplicationDisplayNameChanged);

            oneXpsManager.MobileTelephonySMSStatusEventReceived += new OneXpsManager.MobileTelephonySMSStatusEventHandler(onexpsManager_MobileTelephonySMSStatusEventReceived);
            
            endpointManager.SignalingServiceStatusUpdated += new EndpointManager.SignalingServiceStatusEventHandler(endpointManager_SignalingServiceStatusUpdated);

            // InitializeInboxControls passes this field to the call log and message data, so it
            // must run after this method.
            contactsManager = ServiceLocator.Current.GetInstance<IContactsManager>();

            toastWindowsManager = new ToastWindowsManager(ServiceLocator.Current.GetInstance<IPresenceManager>());

            // The instant-message manager exists only when the endpoint uses presence; otherwise
            // instantMesssageManager is not assigned here.
            if (endpointManager.UsingPresence)
            {                
                instantMesssageManager = new InstantMessageManager();
                instantMesssageManager.Initialize(contactsManager, ServiceLocator.Current.GetInstance<IPresenceManager>());
                instantMesssageManager.InstantMessageSessionCreated += new InstantMessageSessionCreatedEvent(instantMesssageManager_InstantMessageSessionCreated);
                instantMesssageManager.InstantMessageSessionEnded += new InstantMessageSessionEndedEvent(instantMesssageManager_InstantMessageSessionEnded);
                // The login, error and password-required events are subscribed through the
                // InstantMessageManager type rather than through the instance created above.
                InstantMessageManager.InstantMessageLogin += new InstantMessageLoginEvent(InstantMessageManager_InstantMessageLogin);
                InstantMessageManager.InstantMessageError += new InstantMessageErrorEvent(InstantMessageManager_InstantMessageError);
                InstantMessageManager.InstantMessagePasswordRequired += new InstantMessagePasswordRequiredEvent(InstantMessageManager_InstantMessagePasswordRequired);
            }

            // The URI handler is set up last, after every manager event has been wired.
            InitializeURIHandler();            
        }

        /// <summary>
        /// The login view model receives oneXpsManager, which InitializeManagers assigns, so this
        /// method has to follow it.
        /// </summary>
        private void InitializeViewModels()
        {
            viewModelWindowLogin = new WindowLoginViewModel(endpointManager, oneXpsManager);
            UserControlSettingsAccountMessagingViewModel.Create();
            UserControlWizardMessagingViewModel.Create();
            UserControlSettingsAccountBridgeConferenceViewModel.Create();
            UserControlSettingsAccountMobileViewModel.Create();
            UserControlWizardMobileViewModel.Create();

            // The phone settings panel view model is initialized only if an instance already
            // exists; none is created here.
            if ( UserControlSettingsPanelPhoneViewModel.HasInstance() )
            {
                UserControlSettingsPanelPhoneViewModel.GetInstance().Initialize(endpointManager, oneXpsManager);
            }
        }

        /// <summary>
        /// Call log and message data are built over the shared contacts manager and handed to their
        /// controls. The selection-change handlers are attached only after Initialize has run on
        /// those controls.
        /// </summary>
        private void InitializeInboxControls()
        {
            Info.CallLog    callLogInfo = new Info.CallLog(contactsManager);
            Info.Messages   messagesInfo = new Info.Messages(contactsManager);

            Contacts.Initialize();
            CallLog.Initialize(callLogInfo);
            Messages.Initialize(messagesInfo);
            SearchControl.Initialize();

            CallLog.ListView.SelectionChanged += new SelectionChangedEventHandler(ListViewCallLog_SelectionChanged);
            Messages.ListView.SelectionChanged += new SelectionChangedEventHandler(ListViewMessages_SelectionChanged);

            // The Specified flag tells an explicit user choice apart from an unset one. A user who
            // never toggled the menu item gets the admin default; once toggled, the user's value
            // wins.
            if (UserConfigManager.Display.ShowCallLogEntryNameAndNumberSpecified)
            {
                MenuItemCallLogShowNameAndNumber.IsChecked = UserConfigManager.Display.ShowCallLogEntryNameAndNumber;
            }
            else
            {
                MenuItemCallLogShowNameAndNumber.IsChecked = AdminConfig.CallLog.ShowCallNameAndNumberDefault;
            }
        }

        private void InitializePresenceControl()
        {
            // The note and mode controls are only ever made visible here. When presence is off,
            // their visibility is left as it was.
            if (SparkConfig.EnablePresence)
            {
                TextBoxNote.Visibility = Visibility.Visible;
                ModeSettings.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The native engine is started first. If that fails, InitializationFailure is reported and
        /// nothing is subscribed or registered. Otherwise the engine's events are hooked, a
        /// registration request is built, API logging is configured from the diagnostics settings,
        /// and the engine is started. Any exception is logged and swallowed, so the caller carries
        /// on without a started engine.
        /// </summary>
        private void InitializeSparkManager()
        {
            try
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Starting Spark engine.");

                if (!StartSparkApp())
                {
                    InitializationFailure("Failed to start Spark engine.");
                    return;
                }

                DorlaNixLogger.LoggerInstance.LogDebug("Spark engine started.");
                OneXCSystemLogger.LoggerInstance.LogNotice("Spark engine started.");

                // Message and connection-closed handlers are attached before engine.Start, so the
                // first replies to registration reach OnMessageReceived.
                engine.MessageReceived += new EventHandler<ReceivedEventArgs>(OnMessageReceived);
                engine.ConnectionClosed += new EventHandler<ConnectionClosedEventArgs>(OnConnectionClosed);

                // Each boolean option below is set together with its matching Specified flag set
                // to true; a new option needs both.
                RegisterApplicationRequest regAppMsg = new RegisterApplicationRequest();

                regAppMsg.applicationName = "Galdevia one-X Communicator";
                // The user-agent prefix reuses the application name string.
                regAppMsg.applicationUserAgentPrefix = regAppMsg.applicationName;
                regAppMsg.applicationVersionString = Utility.GetExecutingAssemblyFileVersion();
                regAppMsg.isPrimaryApplicationSpecified = true;
                regAppMsg.isPrimaryApplication = true;
                regAppMsg.supportsRegistrationReflectionSpecified = true;
                regAppMsg.supportsRegistrationReflection = true;
                regAppMsg.supportsSessionReflection = true;
                regAppMsg.supportsSessionReflectionSpecified = true;
                regAppMsg.supportsFeatureReflection = true;
                regAppMsg.supportsFeatureReflectionSpecified = true;
                regAppMsg.supportsVoicemailReflection = true;
                regAppMsg.supportsVoicemailReflectionSpecified = true;
                regAppMsg.supportsConfigurationReflection = true;
                regAppMsg.supportsConfigurationReflectionSpecified = true;
                regAppMsg.supportsSessionHistoryReflection = true;
                regAppMsg.supportsSessionHistoryReflectionSpecified = true;
                regAppMsg.supportsContactsReflection = true;
                regAppMsg.supportsContactsReflectionSpecified = true;
                regAppMsg.supportsSearchResultsReflection = true;
                regAppMsg.supportsSearchResultsReflectionSpecified = true;
                regAppMsg.supportsApplicationReflection = true;
                regAppMsg.supportsApplicationReflectionSpecified = true;
                regAppMsg.supportsAudioReflection = true;
                regAppMsg.supportsAudioReflectionSpecified = true;
                regAppMsg.supportsNetworkReflection = true;
                regAppMsg.supportsNetworkReflectionSpecified = true;
                regAppMsg.supportsMediaReflectionSpecified = true;
                regAppMsg.supportsMediaReflection = true;
                regAppMsg.supportsPresenceReflectionSpecified = true;
                regAppMsg.supportsPresenceReflection = true;
                regAppMsg.supportsLoggingReflectionSpecified = true;
                regAppMsg.supportsLoggingReflection = true;
                regAppMsg.supportsInstantMessageReflectionSpecified = true;
                regAppMsg.supportsInstantMessageReflection = true;
                regAppMsg.supportsVideoDisplayReflectionSpecified = true;
                regAppMsg.supportsVideoDisplayReflection = true;
                regAppMsg.isCitrixModeSpecified = true;
                // GetValueOrDefault turns an unset install value into false.
                regAppMsg.isCitrixMode = AdminConfig.InstallConfig.CitrixMode.GetValueOrDefault();

                // Enum.Parse throws when the configured level name matches no LEVEL member. The
                // outer catch then logs it, and engine.Start is never reached.
                Galdevia.UCA.Logger.LEVEL apiLogLevel = (Galdevia.UCA.Logger.LEVEL) Enum.Parse(typeof(Galdevia.UCA.Logger.LEVEL), UserConfigManager.Diagnostics.APILogLevel);
                // Split on commas: "A,B" yields two categories. An empty setting yields a single
                // empty entry rather than none.
                string[] apiLogCategories = UserConfigManager.Diagnostics.APISelectedCategories.Split(',');
                engine.InitializeLogging("Galdevia.UCA.SparkManager", "onexcapi", Utility.GetLogPath(), Utility.GetLogBackupPath(), apiLogLevel, apiLogCategories);

                DorlaNixLogger.LoggerInstance.LogDebug("Initializing Spark API.");

                // The port comes from the IEngine instance registered with the service locator.
                engine.Start(new SparkConfigurationArgs(ServiceLocator.Current.GetInstance<IEngine>().Port,
                    2000, 150,
                    false, true), regAppMsg);
            }
            catch (Exception exception)
            {                
                DorlaNixLogger.LoggerInstance.LogException(exception);
            }
        }

        /// <summary>
        /// The manager must be initialized from the saved list before GetHotKeys can return its key
        /// set. That set is written back into config and saved, and only then are the
        /// clipboard-dial and show/hide actions bound.
        /// </summary>
        private void InitializeHotKeys()
        {
            HotKeysManager.GetInstance().Initialize(dorlanix.Config.UserConfigManager.HotKeysList);
            dorlanix.Config.UserConfigManager.HotKeysList.KeySet = HotKeysManager.GetInstance().GetHotKeys(true);
            dorlanix.Config.UserConfigManager.Save();

            HotKeysManager.GetInstance().AddHotKey(HotKeysEnum.CallFromClipboard, DialFromClipboardHotKeyPressed);
            HotKeysManager.GetInstance().AddHotKey(HotKeysEnum.ApplicationShowHide, ShowHideApplicationHotKeyPressed);
        }

        private void NotifyIcon()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Creating notify icon on system tray");
            // The path is built by plain concatenation, so the install path must end with a
            // directory separator. A null install path yields just the bare file name, resolved
            // against the current directory.
            string iconFilePath = Utility.GetInstallationPath() + "systemtray.ico";
            if (System.IO.File.Exists(iconFilePath) == false)
            {
                // When the icon file is missing, the method returns early, so neither cnMenu nor
                // m_notifyIcon is created.
                DorlaNixLogger.LoggerInstance.LogDebug("Aborting notify icon creation, icon file does not exist: file[{0}]", iconFilePath);
                return;
            }

            cnMenu = new System.Windows.Forms.ContextMenu();
            cnMenu.Popup += new EventHandler(cnMenu_Popup);

            menuItemSettings = new System.Windows.Forms.MenuItem(this.FindResource("String_LabelSettings").ToString());
            menuItemSettings.Click += new EventHandler(menuItemSettings_Click);
            // Settings, Reset Position and Open start disabled; Exit is left enabled, so the
            // application can always be quit from the tray.
            menuItemSettings.Enabled = false;
            cnMenu.MenuItems.Add(menuItemSettings);

            menuItemResetPosition = new System.Windows.Forms.MenuItem(this.FindResource("String_LabelResetPosition").ToString());
            menuItemResetPosition.Click += new EventHandler(menuItemResetSettings_Click);
            menuItemResetPosition.Enabled = false;
            cnMenu.MenuItems.Add(menuItemResetPosition);

            menuItemOpen = new System.Windows.Forms.MenuItem(this.FindResource("String_LabelOpen").ToString());
            menuItemOpen.Click += new EventHandler(menuItemOpen_Click);
            menuItemOpen.Enabled = false;
            menuItemOpen.DefaultItem = true;
            cnMenu.MenuItems.Add(menuItemOpen);

            System.Windows.Forms.MenuItem menuItemExit = new System.Windows.Forms.MenuItem(this.FindResource("String_LabelExit").ToString());
            menuItemExit.Click += new EventHandler(menuItemExit_Click);
            cnMenu.MenuItems.Add(menuItemExit);

            System.Windows.Forms.MenuItem menuItemDial = new System.Windows.Forms.MenuItem(this.FindResource("String_LabelCall").ToString());
            menuItemDial.Click += new EventHandler(menuItemClipboardDial_Click);
            menuItemDial.Visible = false;
            // The hidden dial item is inserted at CLIPB_DIAL_ITEM_INDEX after the other four items
            // are added, so that index counts positions among those items.
            cnMenu.MenuItems.Add(CLIPB_DIAL_ITEM_INDEX, menuItemDial);

            m_notifyIcon = new System.Windows.Forms.NotifyIcon();
            // FindResource throws if a string key is missing, which aborts icon creation part way
            // through.
            m_notifyIcon.BalloonTipText = this.FindResource("String_LabelOneXCStillRunning").ToString();
            m_notifyIcon.BalloonTipTitle = this.FindResource("String_ProgramName").ToString();
            m_notifyIcon.BalloonTipClicked += new EventHandler(m_notifyIcon_BalloonTipClicked);
            m_notifyIcon.Text = this.FindResource("String_ProgramName").ToString();
            m_notifyIcon.Icon = new System.Drawing.Icon(iconFilePath);
            m_notifyIcon.DoubleClick += new EventHandler(m_notifyIcon_DoubleClick);
            m_notifyIcon.ContextMenu = cnMenu;
            m_notifyIcon.Visible = true;
        }

        /// <summary>
        /// Clicking the balloon turns balloon tips off in the user's display settings.
        /// </summary>
        private void m_notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            dorlanix.Config.UserConfigManager.Display.ShowBalloonTip = false;
        }

        /// <summary>
        /// Video is torn down first, and the engine is stopped only if it is still connected. The
        /// shutdown message box is closed before the main window, and the application shutdown is
        /// called last.
        /// </summary>
        private void ExitApplication()
        {
            OneXCSystemLogger.LoggerInstance.LogNotice("*** Exiting application ***");
            DorlaNixLogger.LoggerInstance.LogDebug("*** Exiting application ***");

            TerminateVideo();

            if(engine.Connected == true)
            {
                engine.Stop();
            }

            if(windowMessageBoxShutdown != null)
            {
                windowMessageBoxShutdown.Close();
            }

            this.Close();
            
            System.Windows.Application.Current.Shutdown();
        }

        private bool IsVideoConfigured()
        {
            // Video counts as configured only when it is enabled both in the Spark config and by
            // the user.
            return SparkConfig.EnableVideo && SparkConfig.UserEnableVideo ? true : false;
        }

        /// <summary>
        /// The method probes by connecting to engine.Address. A successful connection means
        /// something is listening, so the port is taken and the next one is tried. A refused
        /// connection means nothing is listening, so that port is returned. Any other socket error
        /// is also treated as in use. For example, if 5000 accepts and 5001 refuses, the result is
        /// 5001. A malformed Address makes IPAddress.Parse throw before the loop starts.
        /// </summary>
        private int GetAvailableSparkPort(int port)
        {
            IPAddress ipAddress = IPAddress.Parse(engine.Address);
            bool availablePort = false;

            while(availablePort == false)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("testing availability of port {0}", port);

                try
                {
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.Connect(ipAddress, port);

                    if (socket.Connected == true)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("port {0} is in use", port);
                        ++port;
                    }
                    else
                    {
                        availablePort = true;
                    }

                    socket.Close();
                }
                catch (SocketException socketException)
                {
                    if (availablePort == false)
                    {
                        // Only ConnectionRefused marks a port as free; errors such as timeouts
                        // advance to the next port instead.
                        if (socketException.ErrorCode == (int)SocketError.ConnectionRefused)
                        {
                            availablePort = true;
                        }
                        else
                        {
                            DorlaNixLogger.LoggerInstance.LogWarn("port {0} is in use", port);
                            ++port;
                        }
                    }
                }
            }

            DorlaNixLogger.LoggerInstance.LogDebug("port {0} is available", port);

            return port;
        }

        /// <summary>
        /// Exceptions from the native start are turned into a false result, so
        /// InitializeSparkManager can report the failure through InitializationFailure instead of
        /// its generic catch.
        /// </summary>
        private bool StartSparkApp()
        {
            try
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Starting SparkApp");
                SparkDll.Instance.Start();
                DorlaNixLogger.LoggerInstance.LogDebugH("SparkApp started");
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogError("Failed to start Spark application");
                DorlaNixLogger.LoggerInstance.LogException(e);
                return false;
            }

            return true;
        }

        private void ShutdownSparkApp()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Requesting Spark application shutdown");
            // A backup is written before saving and removed only after Save returns, so a failing
            // Save leaves the backup in place. The engine is stopped before the native
            // application.
            dorlanix.Config.UserConfigManager.SaveBackup();
            dorlanix.Config.UserConfigManager.Save();
            dorlanix.Config.UserConfigManager.RemoveBackup();
            engine.Stop();
            SparkDll.Instance.Stop();
        }

        /// <summary>
        /// Each changed role adds its own notification, so one event can produce up to three. The
        /// device GUID is passed empty because this event carries only the device name.
        /// </summary>
        private void ProcessAudioDeviceNotificationEvent(AudioDeviceSelectionEvent evt)
        {
            if (evt.activeMicrophoneChanged)
            {
                MediaDevice notificationObject = new MediaDevice(MediaDeviceType.Audio, evt.selectedMicrophoneDevice, string.Empty, AudioDeviceType.TYPE.AUDIO_MICROPHONE);
                viewModel.AddMediaDeviceNotification(notificationObject, this.FindResource("String_MessageMicrophoneChanged").ToString(), UserControlNotificationViewModel.NotificationTypes.CHANGED_MICROPHONE);
            }

            if (evt.activePlaybackChanged)
            {
                MediaDevice notificationObject = new MediaDevice(MediaDeviceType.Audio, evt.selectedPlaybackDevice, string.Empty, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK);
                viewModel.AddMediaDeviceNotification(notificationObject, this.FindResource("String_MessagePlaybackChanged").ToString(), UserControlNotificationViewModel.NotificationTypes.CHANGED_PLAYBACK);
            }

            if (evt.activeRingerChanged)
            {
                MediaDevice notificationObject = new MediaDevice(MediaDeviceType.Audio, evt.selectedRingerDevice, string.Empty, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING);
                viewModel.AddMediaDeviceNotification(notificationObject, this.FindResource("String_MessageRingerChanged").ToString(), UserControlNotificationViewModel.NotificationTypes.CHANGED_RINGER);
            }
        }

        /// <summary>
        /// A device flagged as both microphone and playback produces two notifications with the
        /// same name and GUID. Ringer devices have no case here.
        /// </summary>
        private void ProcessNewAudioDeviceEvent(NewAudioDeviceDetectedEvent evt)
        {
            if (evt.microphoneDevice)
            {
                MediaDevice notificationObject = new MediaDevice(MediaDeviceType.Audio, evt.deviceName, evt.deviceGUID, AudioDeviceType.TYPE.AUDIO_MICROPHONE);
                viewModel.AddMediaDeviceNotification(notificationObject, this.FindResource("String_NewMicrophoneDevice").ToString(), UserControlNotificationViewModel.NotificationTypes.NEW_MICROPHONE);
            }

            if (evt.playbackDevice)
            {
                MediaDevice notificationObject = new MediaDevice(MediaDeviceType.Audio, evt.deviceName, evt.deviceGUID, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK);
                viewModel.AddMediaDeviceNotification(notificationObject, this.FindResource("String_NewPlaybackDevice").ToString(), UserControlNotificationViewModel.NotificationTypes.NEW_PLAYBACK);
            }
        }

        private void ProcessDeviceMuteStatusEvent(DeviceMuteStatusEvent evt)
        {
            // The same event both raises and clears the warning. If any of the three outputs is
            // muted, a notification is added; if none is, every existing MUTE_DETECTED
            // notification is removed.
            if (evt.isPlaybackMuted || evt.isMicrophoneMuted || evt.isRingerMuted)
            {
                viewModel.AddSmallSizedNotification(this.FindResource("String_MuteDetected").ToString(), this.FindResource("String_MuteDetectedDetails").ToString(), UserControlNotificationViewModel.NotificationTypes.MUTE_DETECTED);
            }
            else
            {
                viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.MUTE_DETECTED);
            }
        }

        private void ProcessCPULimitExceededEvent(CPULimitExceededEvent evt)
        {
            // Only the detail text varies. A conference with exactly two participants gets the
            // create-local-conference text, any other conference gets the add-participant text,
            // and a non-conference call gets the basic-call text.
            if (evt.isConference == true)
            {
                if (evt.numOfParticipants == 2)
                {
                    viewModel.AddSmallSizedNotification(this.FindResource("String_MessageCPULimit").ToString(), this.FindResource("String_MessageCPULimitCreateLocalConfDetails").ToString(), UserControlNotificationViewModel.NotificationTypes.CPU_USAGE_LIMIT_REACHED);
                }
                else
                {
                    viewModel.AddSmallSizedNotification(this.FindResource("String_MessageCPULimit").ToString(), this.FindResource("String_MessageCPULimitAddParticipantDetails").ToString(), UserControlNotificationViewModel.NotificationTypes.CPU_USAGE_LIMIT_REACHED);
                }
            }
            else
            {
                viewModel.AddSmallSizedNotification(this.FindResource("String_MessageCPULimit").ToString(), this.FindResource("String_MessageCPULimitBasicCallDetails").ToString(), UserControlNotificationViewModel.NotificationTypes.CPU_USAGE_LIMIT_REACHED);
            }
        }

        private void ProcessAudioQualityEvent(MediaAudioQualityEvent evt)
        {
        }

        /// <summary>
        /// The login window is closed and the open settings window is told about the change. When
        /// the server manager is logged in, its display name is used and server lists are
        /// requested; otherwise the extension is shown. The audio-device and mute requests at the
        /// end make the engine report current state to the Process methods above. Stale connection
        /// notifications are cleared.
        /// </summary>
        private void EndpointLoggedIn()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Endpoint logged in.");

            viewModelWindowLogin.UnexpectedLogoffDuringVoipCallOccurred = false;

            WindowLogin winLogin = WindowLogin.GetInstance();
            if(winLogin != null)
                winLogin.Close();

            if (WindowSettingsGeneral.GetInstance() != null)
            {
                WindowSettingsGeneral.GetInstance().LoginStateChanged();
            }

            SetInboxMode();

            MenuItemLogin.Visibility = Visibility.Collapsed;
            MenuItemLogout.Visibility = Visibility.Visible;

            if(oneXpsManager.IsLoggedIn)
            {
                SetDisplayName(oneXpsManager.DisplayName);
                oneXpsManager.RequestServerLists();
            }
            else
            {
                SetDisplayName(endpointManager.Extension);
            }

            // These three controls are shown only when the server manager is in use.
            MenuItemBridgeConference.Visibility = EndpointManager.IsOneXpsUsed ? Visibility.Visible : Visibility.Collapsed;
            SearchControl.ButtonConference.Visibility = EndpointManager.IsOneXpsUsed ? Visibility.Visible : Visibility.Collapsed;
            ButtonMessages.Visibility = EndpointManager.IsOneXpsUsed ? Visibility.Visible : Visibility.Collapsed;
            
            Open(true);

            // A LoginMode of exactly 1 shows the statistics menu; any other value hides it.
            bool isModeAdvanced = SparkConfig.LoginMode == 1;

            ShowStatisticsMenu(isModeAdvanced);

            InitializeVideo();

            dockManager.ShowAll();

            engine.RequestNewAudioDevices();
            engine.RequestChangedAudioDevices();
            engine.RequestDeviceMuteStatus();

            imConnectionFailed = false;

            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_DISCONNECTED);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_LOST);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_RESTORED);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SC_CONNECTION_LOST);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SAC_ACTIVATED);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.LDAP_CONNECTION_FAILED);

            // The service exists only if InitializePresenceNotificationService created it; the
            // same instance is restarted on every login.
            if (presenceNotificationService != null)
            {
                presenceNotificationService.Start();
            }

            // Without the server manager, no call-block state is available, so the panel is styled
            // as CallBlock.TYPE.None.
            if (EndpointManager.IsOneXpsUsed)
            {
                SetPhonePanelStyleAndTooltip(oneXpsManager.CallBlockSetting);
            }
            else
            {
                SetPhonePanelStyleAndTooltip(CallBlock.TYPE.None);
            }

            if ( true == UserConfigManager.Display.PanelPhoneVisible )
            {
                ButtonPhoneSettingsPanel.IsChecked = true;
            }
            else
            {
                ButtonPhoneSettingsPanel.IsChecked = false;
            }
        }

        /// <summary>
        /// The inbox mode is saved and the docked panels are hidden before station data is reset.
        /// Statistics and call-log detail windows are closed, video is terminated and the call
        /// state is cleared. The presence service is stopped but kept, so the next EndpointLoggedIn
        /// can start it again.
        /// </summary>
        private void EndpointLoggedOff()
        {
            VerifyLoginCredentials();

            SaveInboxMode();

            dockManager.HideAll();

            ResetStationData();

            if (WindowStatistics.GetInstance() != null)
            {
                WindowStatistics.GetInstance().Close();
            }

            if (WindowCallLogDetails.GetInstance() != null)
            {
                WindowCallLogDetails.GetInstance().Close();
            }

            TerminateVideo();

            UserActivityMonitor.Instance.SetCallStateActive(false);

            MenuItemLogin.Visibility = Visibility.Visible;
            MenuItemLogout.Visibility = Visibility.Collapsed;

            CloseIMWindows();

            if (presenceNotificationService != null)
            {
                presenceNotificationService.Stop();
            }
        }
    }
}
