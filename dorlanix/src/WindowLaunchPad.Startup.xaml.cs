
/*
 * Runs the launch pad's startup sequence and keeps the window's call appearance controls and
 * bridge identity list in step with the call engine. InitialStartup moves itself onto the UI
 * thread and stops early if SparkConfig is not initialized. Otherwise it installs sound events,
 * validates and migrates configuration, and shows the login window. It then decides between
 * auto-discovery, the setup wizard or a settings prompt, and warns when diagnostic logging is on.
 * ProcessCallSessionInfoList reconciles StackPanelCallAppearances against server call and
 * conference lists through CreateCallAppearance and RemoveCallAppearance, which share the mute
 * flag and the audio/video settings-permission fields. The bridge methods keep m_bridgeLines and
 * ComboBoxBridgeIdentities matched, and Current_Exit can relaunch the process on exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Galdevia.UCA.SparkManager;
using dorlanix.Session;
using dorlanix.Log;
using dorlanix.Config;
using dorlanix.Controls;
using dorlanix.ViewModel;
using AdminConfigManager = dorlanix.Config.AdminConfig;

namespace dorlanix
{
	public partial class WindowLaunchPad : System.Windows.Window
	{
        #region Private Methods (Shutdown Related)

        /// <summary>
        /// Startup entry point; it may be called from any thread, and every step after the thread
        /// check runs on the window's dispatcher thread.
        /// </summary>
        private void InitialStartup()
        {
            // CheckAccess is false off the UI thread, so the method queues itself at Normal
            // priority and returns; the queued call passes this check and touches windows and tray
            // menu items where that is allowed.
            if (this.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                  new ThreadStart(InitialStartup));  // call myself but on the UI thread!
                return;
            }

            DorlaNixLogger.LoggerInstance.LogDebug("Initial startup logic.");

            bool oneXSoundEventsInstalled = Utility.IsRegistryPathExists("AppEvents\\Schemes\\Apps\\Galdevia one-X Communicator");

            // Terminate the application log gracefully when the application exits.
            System.Windows.Application.Current.Exit += new ExitEventHandler(Current_Exit);

            // The exit handler is already hooked, so the log is still terminated if startup stops
            // here; every later step reads or writes SparkConfig.
            if (!SparkConfig.IsInitialized)
            {
                DorlaNixLogger.LoggerInstance.LogCritical("Spark configuration is not initialized.");
                return;
            }

            SubscribeToMonitorRegistry ();

            // install our private sound events
            Utility.InstallSoundEvents("OneXC_IMAlert");
            Utility.InstallSoundEvents("OneXC_InternalCallAlert");
            Utility.InstallSoundEvents("OneXC_ExternalCallAlert");

            // This event is removed on every start, whichever signalling protocol is in use.
            Utility.RemoveSoundEvents("OneXC_IncomingCallAlert");

            // UsingH323 decides the fate of the three alert events below: removed for H323,
            // installed for any other protocol.
            if (UsingH323 == true)
            {
                // remove a few which are for SIP use only
                Utility.RemoveSoundEvents("OneXC_BridgedAlert");
                Utility.RemoveSoundEvents("OneXC_TeamAlert");
                Utility.RemoveSoundEvents("OneXC_CallPickupAlert");
            }
            else
            {
                Utility.InstallSoundEvents("OneXC_BridgedAlert");
                Utility.InstallSoundEvents("OneXC_TeamAlert");
                Utility.InstallSoundEvents("OneXC_CallPickupAlert");
            }

            if (oneXSoundEventsInstalled == false)
            {
                engine.RequestUpdateRingtones();
            }

            // Admin config is initialised before the checks that read AdminConfigManager;
            // integrity and compatibility checks each open and commit their own SparkConfig
            // transaction.
            InitializeAdminConfig();
            
            VerifyLoginCredentials();

            VerifyConfigIntegrity();
            VerifyConfigCompatibility();

            InitializeDefaultConfigParameters();
			
			// The splash is closed only after the config work is done; GetInstance returns null
			// when no splash window exists.
			if (WindowSplash.GetInstance() != null)
			{
				WindowSplash.GetInstance().Close();
			}

			// Settings access and the tray Open/Reset Position items are enabled only here, so
			// they stay disabled if startup returned early at the SparkConfig check.
			AllowSettingsAccess(true);

			// Allow regular user to open application from tray menu
            menuItemOpen.Enabled = true;
            menuItemResetPosition.Enabled = true;

            SearchControl.UpdatePrivateMenu(SparkConfig.EnablePrivateCalls, false);
			
			// The login window is shown before auto-discovery because RunAutoDiscovery makes it
			// the owner of the discovery dialog and hides it.
			ShowLoginWindow();

            if (IsAutoDiscoveryAllowed())
            {
                RunAutoDiscovery();
            }

            // IsUpgrade is nullable; null skips this step, while true clears both wizard flags and
            // saves, so the wizard branches below find RunWizard false.
            if (dorlanix.Config.AdminConfig.InstallConfig.IsUpgrade != null)
            {
                if (dorlanix.Config.AdminConfig.InstallConfig.IsUpgrade == true)
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("This is an upgrade. Do not run the Wizard. Setting the RunWizard and RunOneXCESWizard flag to false");
                    UserConfigManager.AppData.RunWizard = false;
                    UserConfigManager.AppData.RunOneXCESWizard = false;
                    UserConfigManager.Save();
                }
            }

            // Wizard decision: AutoRun null leaves the choice to BypassSetupWizard alone; AutoRun
            // false shows the wizard or settings only when required login settings are missing and
            // bypass is not set; AutoRun true just clears the flags. Example: AutoRun false,
            // settings missing, bypass null, RunWizard true opens the wizard once.
            try
            {
                if (AdminConfigManager.Discover.AutoRun != null)
                {
                    if (AdminConfigManager.Discover.AutoRun == false)
                    {
                        // The required-settings check depends on the current signal protocol; when
                        // the settings are complete, the else branch only clears the wizard flags.
                        if (Configuration.AreRequiredLoginSettingsConfigured(Configuration.Instance, Info.EndpointManager.SignalProtocol) == false)
                        {
                            if ((dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard == null) || (dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard == false))
                            {
                                // RunWizard true opens the wizard; otherwise the user is told
                                // settings are missing and the general settings dialog is opened.
                                if (UserConfigManager.AppData.RunWizard == true)
                                {
                                    DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard since RunWizard flag is set to true and it is a first run of fresh install.");
                                    // The view model field is assigned before the window is
                                    // created; the wizard is non-modal, and RunWizard is cleared
                                    // and saved right away so a later start does not show it
                                    // again, while RunOneXCESWizard is left as it is.
                                    viewModelWindowWizard = WindowWizardViewModel.Create();
                                    WindowWizard wizardWindow = WindowWizard.Create(this);
                                    wizardWindow.Show();
                                    UserConfigManager.AppData.RunWizard = false;
                                    UserConfigManager.Save();
                                }
                                else
                                {
                                    DorlaNixLogger.LoggerInstance.LogDebug("Warning user that required settings for login are missing.");
                                    string title = this.FindResource("String_TitleConfigRequired").ToString();
                                    string message = this.FindResource("String_MessageConfigRequired").ToString();
                                    // The alert is anchored to the login window, and the settings
                                    // dialog that follows is modal, so startup waits here until it
                                    // is closed.
                                    WindowMessageBox.Show(WindowLogin.GetInstance(), title, message, WindowMessageBox.MessageType.ALERT);

                                    WindowSettingsGeneral windowSettingsGeneral = WindowSettingsGeneral.Create(WindowLogin.GetInstance());
                                    windowSettingsGeneral.ShowDialog();
                                }
                            }
                            else
                            {
                                DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard is bypassed since BypassSetupWizard flag is set to true.");

                                // Bypass set: the wizard is skipped and both flags are cleared
                                // only if RunWizard was still true, so no save happens otherwise.
                                if (UserConfigManager.AppData.RunWizard == true)
                                {
                                    UserConfigManager.AppData.RunWizard = false;
                                    UserConfigManager.AppData.RunOneXCESWizard = false;
                                    UserConfigManager.Save();
                                }
                            }
                        }
                        else
                        {
                            if (UserConfigManager.AppData.RunWizard == true)
                            {
                                UserConfigManager.AppData.RunWizard = false;
                                UserConfigManager.AppData.RunOneXCESWizard = false;
                                UserConfigManager.Save();
                            }
                        }
                    }
                    else
                    {
                        if (UserConfigManager.AppData.RunWizard == true)
                        {
                            UserConfigManager.AppData.RunWizard = false;
                            UserConfigManager.AppData.RunOneXCESWizard = false;
                            UserConfigManager.Save();
                        }
                    }
                }
                else
                {
                    // No AutoRun value: only the bypass flag decides, and the required-settings
                    // check is not consulted.
                    if ((dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard == null) || (dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard == false))
                    {
                        if (UserConfigManager.AppData.RunWizard == true)
                        {
                            DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard since RunWizard flag is set to true and it is a first run of fresh install.");
                            viewModelWindowWizard = WindowWizardViewModel.Create();
                            WindowWizard wizardWindow = WindowWizard.Create(this);
                            wizardWindow.Show();
                            UserConfigManager.AppData.RunWizard = false;
                            UserConfigManager.Save();
                        }
                    }
                    else
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard is bypassed since BypassSetupWizard flag is set to true.");
                        // Unlike the AutoRun branches, this bypass path clears and saves the flags
                        // without first checking RunWizard.
                        UserConfigManager.AppData.RunWizard = false;
                        UserConfigManager.AppData.RunOneXCESWizard = false;
                        UserConfigManager.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the wizard decision is logged and startup continues to the
                // diagnostic logging prompt.
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            try
            {
                // Warns on each start while diagnostic logging stays enabled in user config.
                if (UserConfigManager.Diagnostics.EnableDiagnosticLogging == true)
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("Warning user that diagnostic logging is enabled.");

                    Window owner = WindowLogin.GetInstance();
                    WindowStartupLocation location = WindowStartupLocation.CenterOwner;

                    // Auto login needs both the admin allowance and the user's AutoLogin choice.
                    bool isAutoLogin = AdminConfigManager.Login.AllowAutoLogin && UserConfigManager.AppData.AutoLogin;
                    if (isAutoLogin)
                    {
                        // With auto login the prompt has no owner and is centred on screen, so it
                        // does not depend on the login window.
                        owner = (null);
                        location = WindowStartupLocation.CenterScreen;
                    }

                    // The resource string's {0} placeholder receives a line break.
                    string message = string.Format(FindResource("String_MessageDiagnosticLoggingEnabled").ToString(), Environment.NewLine);

                    windowMessageBoxPromptLogging = WindowMessageBox.Create(owner, FindResource("String_MessageDiagnosticLoggingEnabledTitle").ToString(),
                        message, WindowMessageBox.MessageType.ALERT);
                    windowMessageBoxPromptLogging.WindowStartupLocation = location;
                    // OK is relabelled to the logging action and routed to
                    // windowMessageBoxPromptLogging_ClickOkEvent; Cancel is relabelled to continue
                    // without it.
                    windowMessageBoxPromptLogging.ClickOkEvent += new WindowMessageBox.ClickedEventManager(windowMessageBoxPromptLogging_ClickOkEvent);
                    windowMessageBoxPromptLogging.ButtonOk.Content = FindResource("String_MessageDiagnosticLogging").ToString();
                    windowMessageBoxPromptLogging.ButtonOk.Visibility = Visibility.Visible;
                    windowMessageBoxPromptLogging.ButtonCancel.Content = FindResource("String_MessageDiagnosticLoggingContinue").ToString();
                    windowMessageBoxPromptLogging.ButtonCancel.Visibility = Visibility.Visible;

                    // avoid modal dialog which would leave the login window orphaned
                    if (isAutoLogin)
                    {
                        windowMessageBoxPromptLogging.Show();
                    }
                    else
                    {
                        windowMessageBoxPromptLogging.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on application exit; it may start a new process before the log is closed.
        /// </summary>
        void Current_Exit(object sender, ExitEventArgs e)
        {
            // The flag is cleared before the new process is launched, then the same assembly is
            // started with the current PID, for example PID 4120 gives the argument
            // "/restart:4120".
            if (restartFlag)
            {
                restartFlag = false;

                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string currentProcess = Process.GetCurrentProcess().Id.ToString();

                DorlaNixLogger.LoggerInstance.LogDebug("Restarting Application  (PID: " + currentProcess + ")");
                Process.Start(executingAssembly.Location, "/restart:" + currentProcess);
            }

            DorlaNixLogger.LoggerInstance.LogDebug("One-X Communicator will now close...Goodbye.{0}_____________________________________________________________________{0}", Environment.NewLine);

            // The logger is terminated last, after the final debug line, so nothing later in this
            // handler is logged.
            MelvaTo.Logger<etDorlaNixLogCat>.Terminate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clamps AGCComfortLevel into the user config's Min..Max range inside one transaction.
        /// Example: max 10 and stored 14 gives 10; the max test runs first, so a value above max
        /// gets max even if min is set higher.
        /// </summary>
        void VerifyConfigIntegrity()
        {
            if (!SparkConfig.IsInitialized)
            {
                return;
            }

            // The transaction is committed synchronously before returning, so later startup steps
            // read the clamped value.
            SparkConfig.BeginTransaction();

            if (SparkConfig.AGCComfortLevel > UserConfigManager.Audio.MaxAGCComfortLevel)
            {
                SparkConfig.AGCComfortLevel = UserConfigManager.Audio.MaxAGCComfortLevel;
            }
            else if (SparkConfig.AGCComfortLevel < UserConfigManager.Audio.MinAGCComfortLevel)
            {
                SparkConfig.AGCComfortLevel = UserConfigManager.Audio.MinAGCComfortLevel;
            }

            SparkConfig.CommitTransactionAndWait();
        }

        /// <summary>
        /// Moves settings from old locations to new ones, each only when the target is empty and
        /// the source is not, so a value is migrated at most once and its source is emptied.
        /// </summary>
        void VerifyConfigCompatibility()
        {
            if (!SparkConfig.IsInitialized)
            {
                return;
            }

            SparkConfig.BeginTransaction();

            //
            // Access Number migration
            //
            if ((string.IsNullOrEmpty(SparkConfig.MessagingAppPhoneNumber)) && (!string.IsNullOrEmpty(UserConfigManager.Messaging.MessageAccessNumber)))
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Moving message access number from user config to spark config.");

                // The user config change is persisted by the Save call after the SparkConfig
                // commit.
                SparkConfig.MessagingAppPhoneNumber = UserConfigManager.Messaging.MessageAccessNumber;
                UserConfigManager.Messaging.MessageAccessNumber = String.Empty;
            }

            //
            // Server migration
            //
            if (dorlanix.Info.EndpointManager.SignalProtocol == etSignalProtocol.SIP)
            {
                if ((string.IsNullOrEmpty(SparkConfig.SipControllerList)) && (!string.IsNullOrEmpty(SparkConfig.SipProxyServerList)))
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("Moving sip server data from SipProxyServerList to SipControllerList.");

                    // The controller list is generated before SipProxyServerList is emptied.
                    SparkConfig.SipControllerList = SparkConfig.GenerateSipControllerList();
                    SparkConfig.SipProxyServerList = String.Empty;
                }

                if ((string.IsNullOrEmpty(SparkConfig.SipUserAccount)) && (!string.IsNullOrEmpty(SparkConfig.SipUserId)))
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("Moving sip user data from SipUserId to SipUserAccount.");

                    // Surrounding spaces are dropped, so " 1234 " becomes "1234".
                    SparkConfig.SipUserAccount = SparkConfig.SipUserId.Trim();
                    SparkConfig.SipUserId = String.Empty;
                }
            }

            SparkConfig.CommitTransactionAndWait();

            UserConfigManager.Save ();
        }

        /// <summary>
        /// Picks the portal or SIP credential pair, lets
        /// AdminConfigManager.ValidateLoginCredentials check it, and writes the pair back only when
        /// the validation returns false.
        /// </summary>
        public void VerifyLoginCredentials()
        {
            if (!SparkConfig.IsInitialized)
            {
                return;
            }

            string username = string.Empty;
            string password = string.Empty;

            if (Info.EndpointManager.IsOneXpsUsed)
            {
                username = SparkConfig.OneXPortalUserName;
                password = SparkConfig.OneXPortalPassword;
            }
            else
            {
                username = SparkConfig.SipUserAccount.Trim();
                password = SparkConfig.SipUserPassword;
            }

            // Both values are passed by ref, so validation may change them; on false the possibly
            // changed pair is stored in one transaction, and on true SparkConfig is not touched.
            if (AdminConfigManager.ValidateLoginCredentials(ref username, ref password) == false)
            {
                SparkConfig.BeginTransaction();

                if (dorlanix.Info.EndpointManager.IsOneXpsUsed)
                {
                    SparkConfig.OneXPortalUserName = username;
                    SparkConfig.OneXPortalPassword = password;
                }
                else
                {
                    SparkConfig.SipUserAccount = username;
                    SparkConfig.SipUserPassword = password;
                }

                SparkConfig.CommitTransactionAndWait();
            }
        }

        /// <summary>
        /// With no AutoRun value, discovery runs only on first run. Otherwise it needs AutoRun true
        /// and an admin timestamp newer than the last recorded run; since RunAutoDiscovery stamps
        /// the current time, a given admin timestamp triggers once.
        /// </summary>
        bool IsAutoDiscoveryAllowed()
        {
            try
            {
                if (AdminConfigManager.Discover.AutoRun == null)
                {
                    if (firstRun == true)
                    {
                        DorlaNixLogger.LoggerInstance.LogNotice("Allowing auto discover at startup since this is first run and admin config is not present.");
                        return (true);
                    }
                }
                else
                {
                    // A fixed early default is passed by ref so ParseDateTime can replace it with
                    // the stored time of the last discovery.
                    DateTime appDataDateTime = new DateTime(1970, 12, 31, 23, 59, 59, 0);
                    AdminConfigManager.ParseDateTime(UserConfigManager.AppData.AutoDiscoverDateTime, ref appDataDateTime);

                    DorlaNixLogger.LoggerInstance.LogDebug("Auto discover: enabled[{0}], adminDateTime[{1}] lastDateTime[{2}]",
                        AdminConfigManager.Discover.AutoRun,
                        AdminConfigManager.Discover.AutoRunDateTime.ToString(),
                        appDataDateTime.ToString());

                    if ((AdminConfigManager.Discover.AutoRun == true) && (AdminConfigManager.Discover.AutoRunDateTime.Ticks > appDataDateTime.Ticks))
                    {
                        return (true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method falls through to false, so a parse
                // failure never starts discovery.
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            return (false);
        }

        /// <summary>
        /// Configures a Discovery helper from admin settings, shows it modally over the hidden
        /// login window, then enables message access if the access number changed.
        /// </summary>
        void RunAutoDiscovery()
        {
            try
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Attempting to automatically discover settings and apply them.");

                // The timestamp is recorded in invariant culture before discovery runs, so
                // IsAutoDiscoveryAllowed treats this run as done even if discovery fails.
                UserConfigManager.AppData.AutoDiscoverDateTime = System.DateTime.Now.ToString(CultureInfo.InvariantCulture);

                // Captured before discovery so a changed access number can be detected afterwards.
                string currentAccessNumber = SparkConfig.MessagingAppPhoneNumber;

                discovery = new Galdevia.UCA.SparkManager.Helpers.Discovery(Configuration.Instance);
                discovery.Server = AdminConfigManager.Discover.Server;
                discovery.ServerDirectory = AdminConfigManager.Discover.ServerDirectory;
                discovery.ServerFile = AdminConfigManager.Discover.ServerFile;
                discovery.Group = AdminConfigManager.Discover.Group;
                discovery.AllowUpdating = true;
                discovery.SignalProtocol = dorlanix.Info.EndpointManager.SignalProtocol;
                discovery.ModelType = "1XCSIP";
                // The flags are combined with bitwise OR, so discovery covers all four categories
                // at once.
                discovery.Category = Galdevia.UCA.SparkManager.Helpers.DiscoverCategory.Required | Galdevia.UCA.SparkManager.Helpers.DiscoverCategory.Media | Galdevia.UCA.SparkManager.Helpers.DiscoverCategory.Diagnostics | Galdevia.UCA.SparkManager.Helpers.DiscoverCategory.DefaultAdmin;

                discovery.DiscoverStopped += new Galdevia.UCA.SparkManager.Helpers.Discovery.DiscoverStoppedEventHandler(discovery_DiscoverStopped);
            
                WindowDiscoverViewModel viewModel = new WindowDiscoverViewModel(discovery);
                windowDiscover = new WindowDiscover(viewModel);
                windowDiscover.Owner = WindowLogin.GetInstance();

                // ShowDialog blocks until the discovery window closes; the login window stays
                // hidden here.
                WindowLogin.GetInstance().Hide();
                windowDiscover.ShowDialog();

                // Message access is switched on in dial-number mode only when discovery changed
                // the number and the feature was off; an existing setting is left alone.
                if ((!currentAccessNumber.Equals(SparkConfig.MessagingAppPhoneNumber)) && (UserConfigManager.Messaging.EnableMessageAccess == false))
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("Enabling message access feature with dial number mode.");

                    UserConfigManager.Messaging.EnableMessageAccess = true;
                    UserConfigManager.Messaging.MessageAccessMode = MessageAccessMode.DialNumber;
                    UserConfigManager.Save();
                }

                // The messaging view model is refreshed after discovery whether or not the number
                // changed.
                UserControlSettingsAccountMessagingViewModel settingsAccountMessagingViewModel = UserControlSettingsAccountMessagingViewModel.GetInstance();
                settingsAccountMessagingViewModel.UpdateMessageAccessSettings();
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Both lists null means a clean-up call: in LoginMode 2 it clears actions, appearances and
        /// the active call state; in other modes it does nothing. Otherwise stale appearances are
        /// removed and the rest created or updated.
        /// </summary>
        void ProcessCallSessionInfoList(CallSessionInformation[] callList, ConferenceListElement[] confList)
        {
            if ((callList == null) && (confList == null))
            {
                if (SparkConfig.LoginMode == 2)
                {
                    ClearCallActions();
                    ClearAllCallAppearances();
                    Info.UserActivityMonitor.Instance.SetCallStateActive(false);
                }

                return;
            }

            ClearCallActions();

            // remove call data if we don't have a current call
            List<UserControlCallAppearance> pendingRemoveFromDictionary = new List<UserControlCallAppearance>();
            foreach (UserControlCallAppearance ucCallAppearance in StackPanelCallAppearances.Children)
            {
                if (callList != null)
                {
                    if (callList.Any(c => c.connectionId == ucCallAppearance.GetConnectionId()))
                        continue;
                }

                if (confList != null)
                {
                    if (confList.Any(c => c.conferenceId == ucCallAppearance.GetConferenceId()))
                        continue;
                }

                pendingRemoveFromDictionary.Add(ucCallAppearance);
            }

            // list is never empty, except for calling earlier with an empty list for clean up reasons
            while (pendingRemoveFromDictionary.Count > 0)
            {
                RemoveCallAppearance(pendingRemoveFromDictionary[0]);
                pendingRemoveFromDictionary.RemoveAt(0);
            }

            if (callList != null)
            {
                // go through the list
                foreach (CallSessionInformation call in callList)
                {
                    // also serves as a filter for which calls to display: those of our current mode
                    if (SparkConfig.LoginMode == 2)
                    {
                        // this mode can not display a call that is neither audio nor video
                        if (call.mediaType != MediaType.TYPE.AUDIO &&
                            call.mediaType != MediaType.TYPE.VIDEO)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // other modes can not display a call that is not audio
                        if (call.mediaType != MediaType.TYPE.AUDIO)
                        {
                            continue;
                        }
                    }

                    // The session data is filled from the server entry; optional ids are copied
                    // only when their Specified flag is true, leaving the defaults otherwise.
                    CallSessionData data = new CallSessionData();
                    data.connectionId = call.connectionId;
                    data.name = call.remoteUserName;
                    data.address = call.remoteAddress;
                    data.direction = call.outgoing ? CallDirection.Outgoing : CallDirection.Incoming;
                    data.remoteSession = call.remoteSession;

                    if (call.conferenceIdSpecified == true)
                    {
                        data.conferenceId = call.conferenceId;
                    }

                    if (call.lineAppearanceIdSpecified == true)
                    {
                        data.lineAppearanceId = call.lineAppearanceId;
                    }

                    if (call.remoteUserContactIdSpecified == true)
                    {
                        data.contactId = call.remoteUserContactId;
                    }

                    // A non-empty owner marks a bridged line, whose identity is then shown as
                    // unavailable in the combo box.
                    if (call.lineAppearanceOwner != String.Empty)
                    {
                        data.lineAppearanceOwner = call.lineAppearanceOwner;
                        data.lineAppearanceOwnerLabel = call.lineAppearanceOwnerLabel;

                        // It seems that we receive bridge call sessions from the server even though the bridge appearance should be unavailable
                        SetBridgeIdentityAvailability(call.lineAppearanceId, call.lineAppearanceOwner, false);
                    }

                    // Controls are keyed by connection id: an existing one is updated, a missing
                    // one created.
                    UserControlCallAppearance ucCallAppearance = GetCallAppearance(call.connectionId);
                    if (ucCallAppearance == null)
                    {
                        ucCallAppearance = CreateCallAppearance(data);
                    }
                    else
                    {
                        ucCallAppearance.Update(data);
                    }

                    // DISCONNECTED and unlisted states leave the control as it is; held states
                    // first establish and then hold the call.
                    switch ((etSessionState)call.connectionState)
                    {
                        case etSessionState.DISCONNECTED:
                            break;
                        case etSessionState.CONNECTED:
                            ucCallAppearance.Establish();
                            break;
                        case etSessionState.LOCALHELD:
                        case etSessionState.REMOTEHELD:
                            ucCallAppearance.Establish();
                            ucCallAppearance.Hold();
                            break;
                    }
                }

                // Quick call features are refreshed only when a call list was given.
                UpdateQuickCallFeatures();
            }
        }

        /// <summary>
        /// The licensing warning flag is reset so the warning can appear again with the next video.
        /// </summary>
        void TerminateVideo()
        {
            shownVideoLicensingWarning = false;
            if (WindowVideo.GetInstance() != null)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Stopping video");
                WindowVideo.GetInstance().Close();
            }
        }

        /// <summary>
        /// The flag is stored so appearances created later start muted in CreateCallAppearance.
        /// </summary>
        void UpdateAudioMuteState(bool state)
        {
            m_bAudioMuted = state;

            if (state == true)
            {
                foreach (UserControlCallAppearance ucCallAppearance in StackPanelCallAppearances.Children)
                {
                    ucCallAppearance.Mute();
                }
            }
            else
            {
                foreach (UserControlCallAppearance ucCallAppearance in StackPanelCallAppearances.Children)
                {
                    ucCallAppearance.Unmute();
                }
            }
        }

        /// <summary>
        /// Adds a control for a new call, tagged with the active signal manager id and subscribed
        /// to state changes, then updates panel visibility, mute, settings permissions and
        /// listeners.
        /// </summary>
        UserControlCallAppearance CreateCallAppearance(CallSessionData data)
        {
            data.signalManagerId = ActiveSignalManagerId;

            UserControlCallAppearance ucCallAppearance = new UserControlCallAppearance(data);
            ucCallAppearance.SessionStateChanged += new EventHandler(ucCallAppearance_SessionStateChanged);
            StackPanelCallAppearances.Children.Add(ucCallAppearance);

            // The count is always above zero after the add, so the calls panel is shown for every
            // new call.
            if (StackPanelCallAppearances.Children.Count > 0)
            {
                StackPanelCalls.Visibility = Visibility.Visible;
            }

            if (m_bAudioMuted == true)
            {
                ucCallAppearance.Mute();
            }

            ValidateAudioSettingsWindow();

            // Video settings are locked while any call exists; the event fires only when video is
            // configured and has a subscriber, and an unknown licence state is passed as false.
            allowvideosettingchanges = false;

            if (IsVideoConfigured() && AllowVideoSettingChangesEvent != null)
            {
                AllowVideoSettingChangesEvent(allowvideosettingchanges, IsVideoLicensed().GetValueOrDefault());
            }

            if (IncomingOrOutgoingCallEvent != null)
            {
                IncomingOrOutgoingCallEvent();
            }
            
            return ucCallAppearance;
        }

        /// <summary>
        /// Ends and detaches one call control; when the last one goes it hides the panel, unmutes
        /// the engine if muted, releases video and unlocks settings.
        /// </summary>
        void RemoveCallAppearance(UserControlCallAppearance ucCallAppearance)
        {
            if (ucCallAppearance != null)
            {
                ucCallAppearance.End();
                // A new delegate for the same target and method compares equal, so this removes
                // the subscription added in CreateCallAppearance.
                ucCallAppearance.SessionStateChanged -= new EventHandler(ucCallAppearance_SessionStateChanged);
                StackPanelCallAppearances.Children.Remove(ucCallAppearance);

                if (StackPanelCallAppearances.Children.Count == 0)
                {
                    StackPanelCalls.Visibility = Visibility.Collapsed;

                    if (m_bAudioMuted == true)
                    {
                        engine.RequestAudioUnmute();
                    }

                    WindowVideo windowVideo = WindowVideo.GetInstance();
                    if (windowVideo != null)
                    {
                        windowVideo.StopReleaseHideVideoWindow();
                    }

                    ValidateAudioSettingsWindow();

                    allowvideosettingchanges = true;

                    if (IsVideoConfigured() && AllowVideoSettingChangesEvent != null)
                    {
                        AllowVideoSettingChangesEvent(allowvideosettingchanges, IsVideoLicensed().GetValueOrDefault());
                    }
                }

                // Start our UI Active/Inactive timer.
                ucCallAppearance_SessionStateChanged(this, null);
                ButtonMessageWaitingIndicator.IsEnabled = true;
            }
        }

        /// <summary>
        /// Picks the first non-held appearance in panel order as the video window's active
        /// appearance; nothing changes when all are held or no video window exists.
        /// </summary>
        void ActivateLastCallAppearance()
        {
            foreach (UserControlCallAppearance ucCallAppearance in StackPanelCallAppearances.Children)
            {
                if ((ucCallAppearance != null) && (!ucCallAppearance.IsCallHeld))
                {
                    WindowVideo windowVideo = WindowVideo.GetInstance();
                    if (windowVideo != null)
                    {
                        windowVideo.ActiveVideoCallAppearance = ucCallAppearance;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Always removes index 0, because RemoveCallAppearance takes the control out of Children
        /// each time; the loop ends when the panel is empty.
        /// </summary>
        void ClearAllCallAppearances()
        {
            while (StackPanelCallAppearances.Children.Count > 0)
            {
                UserControlCallAppearance ucCallAppearance = (UserControlCallAppearance) StackPanelCallAppearances.Children[0];
                RemoveCallAppearance(ucCallAppearance);
            }
        }

        /// <summary>
        /// Stops everything tied to ringing calls: toasts, the call action window, engine playback
        /// and taskbar flashing.
        /// </summary>
        void ClearCallActions()
        {
            // Remove call-only notifications that might be waiting around, and Close the window if it's open.
            ToastWindowsManager.ClearCallNotifications();

            if (WindowCallAction.GetInstance() != null)
            {
                WindowCallAction.GetInstance().Close();
            }

            engine.StopPlayAll();
            Utility.StopFlashing(this);
        }

        /// <summary>
        /// Audio settings are locked only in LoginMode 1 while calls exist, and the event fires
        /// only on a change. Example: the first call gives one false event, the second raises none.
        /// </summary>
        void ValidateAudioSettingsWindow()
        {
            bool allowed = true;

            if ((SparkConfig.LoginMode == 1) && (GetCallsCount() > 0))
            {
                allowed = false;
            }

            if (allowed != allowaudiosettingchanges)
            {
                allowaudiosettingchanges = allowed;

                if (AllowAudioSettingChangesEvent != null)
                {
                    AllowAudioSettingChangesEvent(allowaudiosettingchanges);
                }
            }
        }

        /// <summary>
        /// Works on the singleton launch pad instance and does nothing when none exists.
        /// </summary>
        void ShowStatisticsMenu(bool show)
        {
            if (WindowLaunchPad.GetInstance() != null)
            {
                if (show == true)
                {
                    WindowLaunchPad.GetInstance().MenuItemStatistics.Visibility = Visibility.Visible;
                }
                else
                {
                    WindowLaunchPad.GetInstance().MenuItemStatistics.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Clears all per-station state: playback, missed-call indicator, bridge identities, calls,
        /// lists, notifications, video registration, search text and dial pad features.
        /// </summary>
        void ResetStationData()
        {
            engine.StopPlayAll();
            allowMissedCallIndicator = false;
            IndicatorMissedCall.Clear();
            UpdateCallLogTooltip();
            ClearBridgeIdentities();
            ClearAllCallAppearances();
            ClearDataLists();

            ToastWindowsManager.ClearCallNotifications();
            viewModel.IsVideoRegistered = false;

            SearchControl.TextBoxSearch.Clear();
            dialpad.ClearFeatureButtons();
        }

        void ClearDataLists()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Clearing data lists");
            CallLog.ClearData();
            Messages.ClearData();
        }

        /// <summary>
        /// Empties the bridge list and combo box and hides the bridge panel.
        /// </summary>
        void ClearBridgeIdentities()
        {
            m_bridgeLines.Clear();
            ComboBoxBridgeIdentities.Items.Clear();
            StackPanelBridgeIdentities.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Null entries and duplicates with the same id and owner are ignored; a new entry is added
        /// to the list and to the combo box before ResetBridgeIdentities runs.
        /// </summary>
        void AddBridgeIdentity(BridgeData bridgeData)
        {
            if (bridgeData == null)
                return;

            if (GetBridgeIdentity(bridgeData.id, bridgeData.owner) != null)
                return;

            m_bridgeLines.Add(bridgeData);
            AddBridgeIdentityComboBoxItem(bridgeData);         
            ResetBridgeIdentities();
        }

        /// <summary>
        /// Entries with an empty label are skipped. Before the first real entry the user's own
        /// account is inserted, so one bridge gives two items and the panel becomes visible.
        /// </summary>
        void AddBridgeIdentityComboBoxItem(BridgeData bridgeData)
        {
            if (bridgeData == null)
                return;

            string label = GetBridgeIdentityLabel(bridgeData);
            if (label == "")
                return;

            // if this was the first item, before adding the second, add the default station extension
            if (ComboBoxBridgeIdentities.Items.Count < 1)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = SparkConfig.UserAccount;
                ComboBoxBridgeIdentities.Items.Add(item);
            }

            ComboBoxItem identityItem = new ComboBoxItem();
            identityItem.Content = label;
            identityItem.IsEnabled = bridgeData.available;
            ComboBoxBridgeIdentities.Items.Add(identityItem);

            // if there is more than one item, show ourselves
            StackPanelBridgeIdentities.Visibility = (ComboBoxBridgeIdentities.Items.Count > 1) ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Rebuilds the combo box from m_bridgeLines so availability changes show; with an empty
        /// list it returns and leaves the combo box untouched.
        /// </summary>
        void UpdateBridgeIdentities()
        {
            if (m_bridgeLines.Count == 0)
                return;

            ComboBoxBridgeIdentities.Items.Clear();

            foreach (BridgeData bridgeData in m_bridgeLines)
            {
                AddBridgeIdentityComboBoxItem(bridgeData);
            }

            ResetBridgeIdentities();
        }

        /// <summary>
        /// Linear search matching both the line appearance id and the owner string.
        /// </summary>
        BridgeData GetBridgeIdentity(Int32 lineAppearanceId, string owner)
        {
            foreach (BridgeData bridgeData in m_bridgeLines)
            {
                if ((bridgeData != null) && (bridgeData.id == lineAppearanceId) && (bridgeData.owner == owner))
                    return (bridgeData);
            }

            return (null);          // return null when not found
        }

        /// <summary>
        /// Ids below 1 and an empty owner are ignored; a known identity gets the new availability
        /// and the combo box is rebuilt.
        /// </summary>
        void SetBridgeIdentityAvailability(Int32 lineAppearanceId, string owner, bool available)
        {
            if (lineAppearanceId < 1)
                return;

            if (owner == "")
                return;

            BridgeData bridgeData = GetBridgeIdentity(lineAppearanceId, owner);
            if (bridgeData != null)
            {
                bridgeData.available = available;

                UpdateBridgeIdentities();
            }
        }

        /// <summary>
        /// Shows a modal confirm window for a dial string unless one is already open; on OK it
        /// either conferences the pending H323 call or places the call with the confirmed values.
        /// </summary>
        void ShowConfirmDialStringWindow(string targetFormatted, string targetOriginal, bool privateCall, string displayName)
        {
            ConfirmDialString confirmDialString = new ConfirmDialString(targetFormatted, targetOriginal);

            WindowConfirmDialString window = WindowConfirmDialString.GetInstance();
            // Only one confirm window may exist; a second request returns without dialling.
            if (window != null)
                return;

            window = WindowConfirmDialString.Create();

            // Setting owner so modal dialog window opens at the right location
            WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
            window.Owner = windowLaunchPad;

            // The data object is passed by ref, so after the dialog the call uses whatever target
            // values it holds.
            window.Initialize(ref confirmDialString);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The launch pad is activated first so the modal window opens over it.
            GetInstance().Activate();

            // For some reason confirm dialog window does not activate?!?
            Thread.Sleep(250);

            Nullable<bool> result = window.ShowDialog();
            if (result == true)
            {
                if (UsingH323 == true && callSessionDataPendingConference != null)
                {
                    ConferenceCallForH323();
                }
                else
                {
                    Call(confirmDialString.TargetFormatted, false, confirmDialString.TargetOriginal, privateCall, displayName);
                }
            }
            else
            {
                // On cancel or close the message waiting button is enabled again.
                ButtonMessageWaitingIndicator.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true as soon as any call appearance reports itself as a conference.
        /// </summary>
        bool ConferenceExists()
        {
            foreach (UserControlCallAppearance ucCallAppearance in StackPanelCallAppearances.Children)
            {
                if (ucCallAppearance.IsConference())
                    return true;
            }

            return false;
        }

        #endregion
    }
}
