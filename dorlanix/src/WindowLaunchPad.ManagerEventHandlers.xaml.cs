/*
 * These handlers make up the launch pad window's reactions to events from the instant-message
 * manager, discovery, the endpoint manager, the onexps manager, the URI handler and the user
 * activity monitor, plus a few helpers for call appearances, the clipboard and logging prompts.
 * Most handlers first call CheckAccess and, when raised off the window's thread, re-post
 * themselves through the Dispatcher and return, so the real work runs on the UI thread. State is
 * shared across handlers through window fields such as m_bShuttingDown, the pending URI requests,
 * sendH323DiscoveryRequest and the notification list in viewModel. Application shutdown runs as a
 * chain: endpoint logoff completes, then any onexps logoff is requested, and Shutdown is called by
 * whichever handler sees the last logoff finish.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.SparkManager.Helpers;
using Galdevia.UCA.URIHandler;

using dorlanix.Info;
using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix
{
	/// <summary>
	/// The main UCA window
	/// </summary>
	public partial class WindowLaunchPad : Window
	{
        #region Event handlers for IM.

        /// <summary>
        /// Turns an IM error event into user feedback. In TCP transport mode it returns before
        /// anything else, so no dialog or notification appears. Only CreateSessionFailed and
        /// LoginFailed are acted on; any other InstantMessageError value matches no case and the
        /// method ends without effect.
        /// </summary>
        private void InstantMessageManager_InstantMessageError(InstantMessageErrorEventArgs args)
        {
            if (EndpointManager.UsingTCPTransport())
            {
                return;
            }
            
            // BeginInvoke queues the same handler with the same args and returns at once, so the
            // raising thread never waits; the queued call passes this check and runs the body
            // below.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new InstantMessageErrorEvent(InstantMessageManager_InstantMessageError), args);
                return;
            }

            // Get the error code from the event args
            InstantMessageError errorCode = args.Error;

            // Figure out the message to show to the user based on the error code received
            string dialogTitle = FindResource("String_LabelIMService").ToString();
            // Stays empty only on paths that never use it: the inner default case returns before
            // the notification is built.
            string dialogMessage = string.Empty;

            // Show an appropriate error message to the user 
            switch (errorCode)
            {
                // Create IM Session failed
                case InstantMessageError.CreateSessionFailed:
                    // A session-creation failure gets a modal stop dialog right away rather than a
                    // notification in the panel.
                    dialogMessage = FindResource("String_LabelCreateIMSessionError").ToString();
                    // Display a warning dialog
                    WindowMessageBox.Show(this, dialogTitle, dialogMessage, WindowMessageBox.MessageType.STOP);
                    break;

                // IM Login Failed
                case InstantMessageError.LoginFailed:
                    // Clear any old notifications.
                    viewModel.RemoveNotificationsByType(dorlanix.ViewModel.UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_RESTORED);
                    // The three IM connection notification types are cleared before a new one is
                    // added, so only one IM status banner is left; for example an earlier
                    // "connection lost" entry is removed before a "disconnected" entry appears.
                    viewModel.RemoveNotificationsByType(dorlanix.ViewModel.UserControlNotificationViewModel.NotificationTypes.IM_DISCONNECTED);
                    viewModel.RemoveNotificationsByType(dorlanix.ViewModel.UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_LOST);

                    // For LoginFailed the args must carry a boxed int in ErrorData; any other
                    // boxed type makes this unboxing throw InvalidCastException on the UI thread.
                    // The int is then reinterpreted as a ReturnCode.
                    int returnLoginCode = (int)args.ErrorData;
                    ReturnCode loginReturnCode = (ReturnCode)returnLoginCode;

                    // Each handled code only picks message text; the notification is added once
                    // after the switch. Codes without a case are logged and the method returns, so
                    // the notifications cleared above are not replaced by anything.
                    switch (loginReturnCode)
                    {
                        // System generated logoff
                        case ReturnCode.XMPP_SYSTEM_LOGOUT:
                            dialogMessage = FindResource("String_LabelIMLoginFailed").ToString();
                            break;

                        case ReturnCode.XMPP_NETWORK_DISCONNECT:
                            // This is the only branch in these handlers that sets
                            // imConnectionFailed.
                            imConnectionFailed = true;
                            dialogMessage = FindResource("String_LabelIMDisconnected").ToString();
                            break;

                        case ReturnCode.XMPP_CERT_UNTRUSTED:
                            // Certificate messages come through Utility.GetResourceString, while
                            // the other texts in this method use FindResource on the window.
                            dialogMessage = Utility.GetResourceString("String_MessageIMCertUntrusted");
                            break;

                        case ReturnCode.XMPP_CERT_EXPIRED:
                            dialogMessage = Utility.GetResourceString("String_MessageIMCertExpired");
                            break;

                        // These five certificate failures share one generic message.
                        case ReturnCode.XMPP_CERT_INVALID_AUTH_CN:
                        case ReturnCode.XMPP_CERT_SIGNER_NOT_FOUND:
                        case ReturnCode.XMPP_CERT_CHAIN_TOO_LONG:
                        case ReturnCode.XMPP_CERT_REVOKED:
                        case ReturnCode.XMPP_CERT_OTHER:
                            dialogMessage = Utility.GetResourceString("String_MessageIMCertProblem");
                            break;

                        default:
                            // Example: a code such as XMPP_SYSTEM_LOGOUT never gets here, but any
                            // code outside the listed cases is logged by name and ends the handler
                            // with no user-visible change.
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Unhandled IM error #" + loginReturnCode.ToString() + " has occurred.");
                            return;
                    }

                    // The type tag is chosen by a single test: XMPP_NETWORK_DISCONNECT is filed as
                    // IM_DISCONNECTED, and every other case reaching this call, including
                    // XMPP_SYSTEM_LOGOUT, is filed as IM_CERT_ERROR.
                    viewModel.AddSmallSizedNotification(
                        dialogTitle, dialogMessage, 
                        (loginReturnCode == ReturnCode.XMPP_NETWORK_DISCONNECT) ? ViewModel.UserControlNotificationViewModel.NotificationTypes.IM_DISCONNECTED :
                                                                                    ViewModel.UserControlNotificationViewModel.NotificationTypes.IM_CERT_ERROR);

                    break;
            }
        }

        /// <summary>
        /// Prompts for the IM password. Unlike the other handlers it re-posts with the synchronous
        /// Dispatcher.Invoke, so the raising thread blocks until the UI-thread call returns;
        /// because the window is shown modelessly, that is only until it has been created and
        /// shown.
        /// </summary>
        private void InstantMessageManager_InstantMessagePasswordRequired(string userName)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new InstantMessagePasswordRequiredEvent(InstantMessageManager_InstantMessagePasswordRequired), userName);
                return;
            }

            // The prompt is owned by the launch pad and centred over it; Show is modeless, so this
            // handler returns while the prompt stays open.
            WindowRequestIMPassword windowPassword = new WindowRequestIMPassword(userName);
            windowPassword.Owner = this;
            windowPassword.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            windowPassword.Show();
        }

        #endregion


        #region Member drag event handlers.

		// Event to move the window
        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			// DragMove throws InvalidOperationException when the left button is not actually down;
			// catching and logging keeps a failed drag from escaping the mouse handler. The two
			// handlers below repeat the same pattern for other elements.
			try
			{
				// Only drag with the left button
				if (e.ChangedButton == MouseButton.Left)
				{
					DragMove();
				}
			}
			catch (Exception ex)
			{
				dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
			}
        }
        
        private void TextBlockUserName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			try
			{
				// Only drag with the left button
				if (e.ChangedButton == MouseButton.Left)
				{
					DragMove();
				}
			}
			catch (Exception ex)
			{
				dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
			}
        }

        private void TextBlockSystemMessage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			try
			{
				// Only drag with the left button
				if (e.ChangedButton == MouseButton.Left)
				{
					DragMove();
				}
			}
			catch (Exception ex)
			{
				dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
			}
        }

		#endregion

	
        #region Discovery Event Handlers

        /// <summary>
        /// Discovery runs in two passes. The first successful stop switches the model type and
        /// starts discovery again; the second successful stop closes the progress window and may
        /// launch the setup wizard. A NODATA result closes the window and may launch the wizard
        /// after hiding the login window.
        /// </summary>
        private void discovery_DiscoverStopped(object source, DiscoverStoppedEventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Discovery.DiscoverStoppedEventHandler(discovery_DiscoverStopped), source, e);
                return;
            }

            // ENH 1122 - Automatic Discovery failover
            // Discovery success
            if (e.ReturnCode == ReturnCode.MCPTRUE || e.ReturnCode == ReturnCode.ALLSET)
            {
                // sendH323DiscoveryRequest is set before the restart and never reset here, so
                // every later successful stop takes the else branch.
                if (!sendH323DiscoveryRequest)
                {
                    sendH323DiscoveryRequest = true;

                    discovery.ModelType = "1XCH323";
                    discovery.Start();
                }
                else
                {
                    // Close the discover progress window
                    if (windowDiscover != null)
                    {
                        windowDiscover.Close();

                        // GetValueOrDefault treats an unset bypass flag as false, so the wizard
                        // check below runs unless bypass is explicitly true.
                        if (dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard.GetValueOrDefault())
                        {
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard is bypassed since BypassSetupWizard flag is set to true.");
                        }
                        else
                        {
                            // ENH 951 - 6.1 showing wizard when running via URL filename association mechanism
                            if (dorlanix.Config.UserConfigManager.AppData.RunWizard == true)
                            {
                                // ENH 905 - Setup Wizard
                                dorlanix.Config.UserConfigManager.AppData.RunWizard = false;
                                // RunWizard is cleared and saved before the wizard is created, so
                                // the wizard is offered once even if creating or showing it fails
                                // afterwards. On this success path the wizard is only reached when
                                // a progress window existed.
                                dorlanix.Config.UserConfigManager.Save();

                                // Launch wizard view model
                                viewModelWindowWizard = ViewModel.WindowWizardViewModel.Create();

                                // Show the wizard
                                WindowWizard wizardWindow = WindowWizard.Create(this);
                                wizardWindow.Show();
                            }
                        }
                    }
                }
            }
            
            // Discovery login failure
            if (e.ReturnCode == ReturnCode.NODATAMCPTRUE || e.ReturnCode == ReturnCode.NODATAALLSET)
            {
                // Close the discover progress window
                if (windowDiscover != null)
                {
                    // This is a separate test, not an else of the success branch; a return code
                    // matches at most one of the two, and here the progress window is closed
                    // whether or not one existed.
                    windowDiscover.Close();
                }
                
                if (dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard.GetValueOrDefault())
                {
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard is bypassed since BypassSetupWizard flag is set to true.");
                    // Unlike the success path, bypass here also clears RunWizard and saves it, so
                    // the wizard stays off for later runs even if bypass is turned off afterwards.
                    dorlanix.Config.UserConfigManager.AppData.RunWizard = false;
                    dorlanix.Config.UserConfigManager.Save();
                }
                else
                {
                    // ENH 951 - 6.1 showing wizard when running via URL filename association mechanism
                    if (dorlanix.Config.UserConfigManager.AppData.RunWizard == true)
                    {
                        // ENH 905 - Setup Wizard
                        dorlanix.Config.UserConfigManager.AppData.RunWizard = false;
                        dorlanix.Config.UserConfigManager.Save();

                        // Launch wizard view model
                        viewModelWindowWizard = ViewModel.WindowWizardViewModel.Create();

                        // Hide the login window
                        WindowLogin.GetInstance().Hide();

                        // Show the wizard
                        WindowWizard wizardWindow = WindowWizard.Create(this);
                        // The login window is hidden first so the wizard is the only window left
                        // in front when login data was missing.
                        wizardWindow.Show();
                    }
                }
            }
        }

        #endregion

		#region EndpointManager Event Handlers

		/// <summary>
		/// Reports the outcome of endpoint initialization: a failure ends startup through
		/// InitializationFailure, a success passes the login state on to CompleteInitialization.
		/// </summary>
		private void endpointManager_EndpointInitialized(object source, EndpointInitializedEventArgs e)
		{
			// Spool this thread if needed to the WPF application thread called Dispatcher
			if (!CheckAccess())
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.EndpointInitializedEventHandler(endpointManager_EndpointInitialized), source, e);
				return;
			}
		
			if (e.IsInitialized == false)
			{
				InitializationFailure("Failed to initialize endpoing info.");
				return;
			}
		
			// Else, continue to the next step
			dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Endpoint info initialized.");
			CompleteInitialization(e.IsLoggedIn);
		}
		
        // The callback for the endpoint manager login result
        private void endpointManager_LoginStatusUpdated(object source, LoginStatusEventArgs e)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.LoginStatusEventHandler(endpointManager_LoginStatusUpdated), source, e);
                return;
            }

            // Only LoginInProgress and LoginSuccessful do any work; the started, failed and
            // default states are ignored.
            switch (e.LoginState)
            {
				case LoginState.LoginStarted:
					break;
				case LoginState.LoginInProgress:
					// LoginInProgress is shown as lost service: a SERVICE_LOST notification is
					// added and the phone-settings button gets the impaired style. The success
					// case below removes that notification.
					viewModel.AddSmallSizedNotification(FindResource("String_MessageServerConnectionLost").ToString(), string.Empty,
                        ViewModel.UserControlNotificationViewModel.NotificationTypes.SERVICE_LOST);
                    this.ButtonPhoneSettingsPanel.SetResourceReference(Control.StyleProperty, "TopChannelTelephonyImpairedToggleButtonStyle");
					break;
                // Order on success: EndpointLoggedIn runs first, then the optional onexps wizard,
                // then the SERVICE_LOST notification is removed, a directory search is requested,
                // and finally any call request cached by uriHandler_CallRequestFromURI is
                // processed.
                case LoginState.LoginSuccessful:
                    EndpointLoggedIn();

                    // The onexps-specific wizard is offered only when onexps is in use and its
                    // manager already reports a login.
                    if (EndpointManager.IsOneXpsUsed && oneXpsManager.IsLoggedIn)
                    {
                        // Launch wizard view model for 1XCES
                        if (dorlanix.Config.AdminConfig.InstallConfig.BypassSetupWizard.GetValueOrDefault())
                        {
                            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("Launch the wizard is bypassed since BypassSetupWizard flag is set to true.");
                        }
                        else
                        {
                            if (dorlanix.Config.UserConfigManager.AppData.RunOneXCESWizard == true)
                            {
                                // Any exception while building or showing the wizard is logged.
                                // RunOneXCESWizard is cleared only after Show returns, so a
                                // failure leaves it true and the wizard is tried again on the next
                                // successful login.
                                try
                                {
                                    // ENH 905 - Setup Wizard
                                    viewModelWindowWizard = ViewModel.WindowWizardViewModel.Create();

                                    // Skip features selection when 1XCES-mode
                                    viewModelWindowWizard.ShowFeatureList = false;
                                    // The view model is preset to skip feature selection and open
                                    // straight on the telephony settings add-phones screen, with
                                    // skipping allowed and onexps configuration mode set.
                                    viewModelWindowWizard.CurrentFeature = Utility.GetResourceString("String_TelephonySetup");
                                    viewModelWindowWizard.ShowSettingControls = true;
                                    viewModelWindowWizard.ShowSettingsSelectionPanel = true;
                                    viewModelWindowWizard.ShowTelephonySettings = true;
                                    viewModelWindowWizard.ShowAddPhonesScreen();
                                    viewModelWindowWizard.ShowSkip = true;
                                    viewModelWindowWizard.oneXCESConfiguration = true;

                                    // Launch the wizard
                                    WindowWizard wizardWindow = WindowWizard.Create(this);
                                    wizardWindow.Show();

                                    dorlanix.Config.UserConfigManager.AppData.RunOneXCESWizard = false;
                                    dorlanix.Config.UserConfigManager.Save();
                                }
                                catch (Exception ex)
                                {
                                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
                                }
                            }
                        }
                    }

                    // Clear any old notifications.
                    viewModel.RemoveNotificationsByType(ViewModel.UserControlNotificationViewModel.NotificationTypes.SERVICE_LOST);
                    
                    // search directory request right after login UCA
                    engine.RequestSearchDirectory();

                    // Process any pending uri request
                    ProcessPendingURICallRequest();
                    break;
                case LoginState.LoginFailed:
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Reacts to endpoint logoff progress. In progress shows the login window unless the app is
		/// shutting down; success tears down calls and conferences and continues the shutdown
		/// chain; failure either confirms, asks the user, or reports an error.
		/// </summary>
		private void endpointManager_LogoffStatusUpdated(object source, LogoffStatusEventArgs e)
		{
			// Spool this thread if needed
            if (!CheckAccess())
            {
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.LogoffStatusEventHandler(endpointManager_LogoffStatusUpdated), source, e);
				return;
            }
		
			switch (e.LogoffState)
			{
				case LogoffState.LogoffStarted:
					break;
				case LogoffState.LogoffInProgress:
                    // During shutdown the login window is not shown, because the app is about to
                    // close.
                    if (!m_bShuttingDown) ShowLoginWindow();
                    break;
				case LogoffState.LogoffSuccessful:
                    // Teardown order on success: release the camera, end all bridge conferences
                    // and hide their window, then mark the endpoint logged off.
                    engine.RequestSetCameraAcquireMode(false);
                    
                    bridgeConference.EndAllConferences();
                    ShowBridgeConferenceWindow(false);

				    EndpointLoggedOff();

					// If onexps is still logged in, its logoff is requested and Shutdown is left
					// to oneXpsManager_LogoffStatusUpdated; only when onexps is not logged in does
					// this handler finish the shutdown itself.
					if (oneXpsManager.IsLoggedIn)
					{
						// Log off onexps if necessary
						oneXpsManager.Logoff();
					}
				    else if (m_bShuttingDown == true)
                    {
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad endpointManager_LogoffStatusUpdated m_bShuttingDown=true");
                        // Clearing the flag before calling Shutdown means a later logoff event
                        // reaching either handler does not call Shutdown a second time.
                        m_bShuttingDown = false;
                        Shutdown();
                    }
                    break;
				case LogoffState.LogoffFailed:
				{
                    // The braces give this case its own scope for the dialog strings.
                    string dialogTitle = string.Empty;
					string dialogMessage = string.Empty;

                    // Try to get the status code out of the event
                    switch (e.StatusCode)
                    {
                        // Handle the "User has an active session already" SSC
                        case ReturnCode.MCP_LOGOFF_CPNDING:
                            // If auto-relogin is set, then simply confirm the logoff again.
                            if (endpointManager.AutoRelogin)
                            {
                                // With auto-relogin the active-session conflict is resolved
                                // without asking the user.
                                endpointManager.LogoffConfirmed();
                            }
                            else
                            {
                                // Stop the shutdown timer while the user is deciding 
                                // how to respond to the active session message
                                if (m_bShuttingDown)
                                {
                                    // The shutdown timer is paused while the modal confirmation is
                                    // open, so it cannot run out while the user is deciding.
                                    shutdownTimer.Stop();
                                }

                                // Title: Active Session
                                dialogTitle = this.FindResource("String_TitleActiveSession").ToString();

                                // Body: User has an active session already logged in.
                                dialogMessage = this.FindResource("String_MessageLogoutActiveSession").ToString();

                                // Show a confirmation dialog to the user and ask them to confirm
                                // that they want to log out the active session before logging in to this one.
                                if (WindowMessageBox.Show(this, dialogTitle, dialogMessage, WindowMessageBox.MessageType.CONFIRMATION))
                                {
                                    // Restart the shutdown timer if applicable.
                                    if (m_bShuttingDown)
                                    {
                                        // On confirmation the timer is restarted before the logoff
                                        // is confirmed. If the user cancels during shutdown, the
                                        // flag is cleared and the timer stays stopped, so the app
                                        // keeps running; if not shutting down, cancel does
                                        // nothing.
                                        shutdownTimer.Start();
                                    }

                                    // If OK, reset the flag and confirm the logoff request 
                                    endpointManager.LogoffConfirmed();
                                }
                                else if (m_bShuttingDown)
                                {
                                    // If cancelled, cancel the application shutdown.
                                    m_bShuttingDown = false;
                                }
                            }
                            break;

                            // Handle any other logoff failure
                        default:
                            // Every other failure code gets a generic modal logout error.
                            dialogTitle = this.FindResource("String_TitleLogoutError").ToString();
                            dialogMessage = this.FindResource("String_MessageLogoutFailed").ToString();
                            WindowMessageBox.Show(this, dialogTitle, dialogMessage, WindowMessageBox.MessageType.STOP);
                            break;
                    }
					break;
				}
			}
		}
		
		/// <summary>
		/// Shows or clears lost signaling service. The two branches mirror each other: one adds
		/// SERVICE_LOST and sets the impaired button style, the other removes SERVICE_LOST and sets
		/// the no-presence button style.
		/// </summary>
		private void endpointManager_SignalingServiceStatusUpdated(object source, SignalingServiceStatusEventArgs e)
		{
			// Spool this thread if needed to the WPF application thread called Dispatcher
			if (!CheckAccess())
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.SignalingServiceStatusEventHandler(endpointManager_SignalingServiceStatusUpdated), source, e);
				return;
			}
			
			//Show system message (service down or connection restored)
			if (e.Status) //in case lost the service
			{
			    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("ShowNotificationConnectionLost TRUE");
			    viewModel.AddSmallSizedNotification(
			        FindResource("String_MessageServerConnectionLost").ToString(), string.Empty,
			        ViewModel.UserControlNotificationViewModel.NotificationTypes.SERVICE_LOST);
                this.ButtonPhoneSettingsPanel.SetResourceReference(Control.StyleProperty, "TopChannelTelephonyImpairedToggleButtonStyle");
			 }
			else
			{
			    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("ShowNotificationConnectionLost FALSE");
			    viewModel.RemoveNotificationsByType(
			        ViewModel.UserControlNotificationViewModel.NotificationTypes.SERVICE_LOST);
			    this.ButtonPhoneSettingsPanel.SetResourceReference(Control.StyleProperty, "TopChannelCallNoPresenceToggleButtonStyle");               
			}
		}

        /// <summary>
        /// Shows the video licensing warning when the remote side supports video, the warning flag
        /// is not set, the endpoint is logged in and video is configured. This method reads
        /// shownVideoLicensingWarning but does not set it.
        /// </summary>
        private void endpointManager_RemoteClientTypeEventReceived(bool isVideoSupported)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.RemoteClientTypeEventHandler(endpointManager_RemoteClientTypeEventReceived), isVideoSupported);
                return;
            }

            if (isVideoSupported && !shownVideoLicensingWarning &&
                endpointManager.IsLoggedIn && IsVideoConfigured())
            {
                // A null result is taken as unknown licensing and shows nothing; only a definite
                // false leads to the warning.
                bool? bLicensed = IsVideoLicensed();
                if (bLicensed != null)
                {
                    if (!IsVideoLicensed().Value)
                    {
                        dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("RemoteClientTypeEventReceived: Show video license warning...");
                        
                        // Display warning notification to user which notes that user does not have necessary licensing for video.
                        ShowVideoLicensingWarning();
                    }
                }
            }

        }
        
        /// <summary>
        /// Handles a logoff the user did not request. Whether a call was established while
        /// LoginMode is 1 is recorded on the login view model before the teardown steps below run.
        /// Unlike the normal logoff path, the login window is shown without checking
        /// m_bShuttingDown.
        /// </summary>
        private void endpointManager_UnexpectedLogoffOccurred(object source, EndpointStatusEventArgs e)
        {
            // Spool this thread if needed 
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.UnexpectedLogoffEventHandler(endpointManager_UnexpectedLogoffOccurred), source, e);
                return;
            }

            viewModelWindowLogin.UnexpectedLogoffDuringVoipCallOccurred = 
                (SparkConfig.LoginMode == 1) && DoesEstablishedCallExist();

            bridgeConference.EndAllConferences();
            ShowBridgeConferenceWindow(false);
            ShowLoginWindow();

            engine.RequestSetCameraAcquireMode(false);

            EndpointLoggedOff();
        }

        /// <summary>
        /// Tells the user they were logged out because their user moved; the alert is created and
        /// shown without waiting for an answer.
        /// </summary>
        private void endpointManager_UserMoved(object source)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.UserMovedEventHandler(endpointManager_UserMoved), source);
                return;
            }

            // Display a warning dialog if the user moved
            string dialogTitle = FindResource("String_TitleLoggedOut").ToString();
            string dialogMessage = FindResource("String_MessageUserMoved").ToString();
            WindowMessageBox box = WindowMessageBox.Create(this, dialogTitle, dialogMessage, WindowMessageBox.MessageType.ALERT);
            box.Show();
        }

        private void endpointManager_MessageWaitingStateChanged(object source, MessageWaitingEventArgs e)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.MessageWaitingEventHandler(endpointManager_MessageWaitingStateChanged), source, e);
                return;
            }

            // Passes the message-waiting state straight to the indicator.
            SetMessageWaitingIndicatorState(e.IsMessageWaiting);
        }
        
        private void endpointManager_ASTConnectionStateChanged(object source, ASTConnectionEventArgs e)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.ASTConnectionEventHandler(endpointManager_ASTConnectionStateChanged), source, e);
                return;
            }

            // Passes whether the connection was lost to NotifyASTConnectionTypeChanged.
            NotifyASTConnectionTypeChanged(e.IsASTConnectionLost);
        }

        private void endpointManager_FailoverStarted(object source)
        {
            // spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EndpointManager.FailoverEventHandler(endpointManager_FailoverStarted), source);
                return;
            }

            // When using SIP and LoginMode is not 2, failover ends every held call in the call
            // appearance panel, whatever signal manager it belongs to; active calls are left
            // alone.
            if (UsingSIP && (SparkConfig.LoginMode != 2))
            {
                // SIP CM fail over on held connection will be lost
                foreach (UserControlCallAppearance ucCallAppearance in this.StackPanelCallAppearances.Children)
                {
                    if (ucCallAppearance.IsCallHeld)
                    {
                        EndCall(ucCallAppearance);
                    }
                }
            }
        }

        #endregion

        #region OneXpsManager Event Handlers

        private void oneXpsManager_LoginStatusUpdated(object source, OneXpsLoginStatusEventArgs e)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OneXpsManager.LoginStatusEventHandler(oneXpsManager_LoginStatusUpdated), source, e);
            }
        }


        /// <summary>
        /// Second half of the shutdown chain started in endpointManager_LogoffStatusUpdated: onexps
        /// logoff success and failure both continue the shutdown when the flag is set, so a failed
        /// onexps logoff cannot stop the app from closing.
        /// </summary>
        private void oneXpsManager_LogoffStatusUpdated(object source, LogoffStatusEventArgs e)
        {
            // Spool this thread if needed
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OneXpsManager.LogoffStatusEventHandler(oneXpsManager_LogoffStatusUpdated), source, e);
                return;
            }
                        
            switch (e.LogoffState)
            {
                case LogoffState.LogoffSuccessful:
				case LogoffState.LogoffFailed:
					// OneX Client continue shutdown
					if (m_bShuttingDown == true)
					{
						dorlanix.Log.DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad oneXpsManager_LogoffStatusUpdated m_bShuttingDown=true");
						// Cleared before Shutdown, matching the endpoint handler, so a repeated
						// event does not shut down twice.
						m_bShuttingDown = false;
						Shutdown();
					}
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Warns that the onexps session ended, but only while the endpoint is logged in and not
        /// while an H.323 failover is running. Example: H.323 with failover in progress shows
        /// nothing; SIP during failover still shows the alert.
        /// </summary>
        private void oneXpsManager_UnexpectedLogoffOccurred(object source, EndpointStatusEventArgs e)
        {
            // Spool this thread if needed 
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OneXpsManager.UnexpectedLogoffEventHandler(oneXpsManager_UnexpectedLogoffOccurred), source, e);
                return;
            }

            // OneX client must be logged or UCA NOT in failvoer state
            if (endpointManager.IsLoggedIn)
            {
                if (!(UsingH323 && endpointManager.IsFailoverInProgress))
                {
                    // Display alert message
                    string dialogTitle = this.FindResource("String_TitleLoginError").ToString();
                    string dialogMessage = this.FindResource("String_Message1XSSessionLoggedOff").ToString();
                    WindowMessageBox windowMessageBox = WindowMessageBox.Create(this, dialogTitle, dialogMessage, WindowMessageBox.MessageType.STOP);
                    windowMessageBox.Show();
                }
            }
        }

        private void oneXpsManager_ApplicationDisplayNameChanged(string displayName)
        {
            // Spool this thread if needed 
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OneXpsManager.ApplicationDisplayNameChangedEventHandler(oneXpsManager_ApplicationDisplayNameChanged), displayName);
                return;
            }

            // The name reported by onexps replaces the window's display name.
            SetDisplayName(displayName);
        }

        /// <summary>
        /// Reports the result of an SMS send, but only when the general settings window is not
        /// open; when it is open, this handler shows nothing.
        /// </summary>
        private void onexpsManager_MobileTelephonySMSStatusEventReceived(MobileTelephonySMSStatusEvent e)
        {
            // Spool this thread if needed 
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new OneXpsManager.MobileTelephonySMSStatusEventHandler(onexpsManager_MobileTelephonySMSStatusEventReceived), e);
                return;
            }

            WindowSettingsGeneral settingsWindow = WindowSettingsGeneral.GetInstance();
            if (settingsWindow == null)
            {
                WindowMessageBox windowMessageBox = null;
                // Success uses a NOTIFY box; failure uses the static Show overload without an
                // explicit message type.
                if (e.statusCode == true)
                {
                    windowMessageBox =
                        WindowMessageBox.Create(this, "", Utility.GetResourceString("String_MessageSMSSuccessful"),
                                                WindowMessageBox.MessageType.NOTIFY);
                    windowMessageBox.Show();
                }
                else
                {
                    WindowMessageBox.Show(this, "", Utility.GetResourceString("String_MessageSMSFailed"));
                }
            }
        }

        #endregion

        #region URIHandler Event Handlers


        /// <summary>
        /// Handles a call request from a URI. The launch pad is opened first. If logged in, the
        /// call is placed at once when the prompt is suppressed, or after the user confirms. If not
        /// logged in, the request is cached and placed by the login-success handler.
        /// </summary>
        private void uriHandler_CallRequestFromURI(object sender, URIHandlerCallEventArgs e)
        {
            // Bring up the CUI
            Open(false);

            // Check to see if we're logged in or not
            if (endpointManager.IsLoggedIn)
            {
                // The user is logged in, ok to process the request

                // If prompt is suppressed, then process the request immediately.
                if (e.SuppressPrompt)
                {
                    // call MakeCall with useMediaLaunchMode = false since it is coming from UCA
                    MakeCall(e.Uri, false, "");
                    return;
                }

                // Else, confirm the request with the user before processing the call
                // Create the confirmation string
                string confirmationMessage = (string)this.FindResource("String_LabelMakeCall");
                // Try to get the contact information for the callId in the URI
                Contact contact = contactsManager.Contacts.GetByNumber(e.Uri);
                // The confirmation text is the "make call" label, then the contact's display name
                // on its own line when the number matches a contact with a non-empty name, then
                // the URI. Example: an unknown number yields two lines, the label and the URI.
                if (contact != null && String.IsNullOrEmpty(contact.DisplayName) == false)
                {
                    confirmationMessage += "\n" + contact.DisplayName;
                }
                // The raw URI always goes on the last line, even when a contact name was found.
                confirmationMessage += "\n" + e.Uri;

                // Get the confirmation from the user
                if (WindowMessageBox.Show(GetInstance(), string.Empty, confirmationMessage, WindowMessageBox.MessageType.CONFIRMATION))
                {
                    // call MakeCall with useMediaLaunchMode = false since it is coming from UCA
                    MakeCall(e.Uri, false, "");
                }
            }
            else
            {
                // Cache the pending call request
                pendingURICallRequest = e;

                // Flash the login window now
                // Once the user has logged in, the engine will invoke the pending request
                FlashLoginWindow();
            }
        }

        /// <summary>
        /// Handles a request to start an IM session from a URI. Not logged in: the request is
        /// cached, replacing any earlier one, and the login window flashes. IM unavailable: an
        /// alert is shown and the request is dropped. Otherwise the participants are normalized and
        /// a session is started.
        /// </summary>
        private void uriHandller_MessageRequestFromURI(object sender, URIHandlerMessageEventArgs e)
        {
            // Bring up the CUI
            Open(false);

            // Check to see if we're logged in or not
            if (!endpointManager.IsLoggedIn)
            {
                // Cache the pending message request
                pendingURIMessageRequest = e;
                // Flash the login window now
                // Once the user has logged in, the engine will invoke the pending request
                FlashLoginWindow();
            }
            else if (InstantMessageManager == null || !InstantMessageManager.InstantMessagingEnabled)
            {
                // A null manager and disabled instant messaging are treated the same way.
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogWarn("Instant Messaging is disabled.  Unable to process request from URI Handler.");
                WindowMessageBox.ShowMessage(
                    WindowLaunchPad.GetInstance(), string.Empty,
                    (string)FindResource("String_LabelInstantMessagingNotAvailable"),
                    WindowMessageBox.MessageType.ALERT);
            }
            else
            {
                // The user is logged in, ok to process the request.
                
                // Convert the participant list to the proper form
                List<string> participants = new List<string>();
                // Participants keep their order; duplicates are not removed here.
                foreach (string participant in e.Participants)
                {
                    string normalizedAddress = Utility.GetNormalizedIMAddress(participant);
                    if (presenceNotificationService != null)
                    {
                        // Domain substitution rewrites normalizedAddress in place through ref;
                        // without a presence service the normalized address is used as is.
                        presenceNotificationService.ApplyDomainSubstitutionRule(m_bImHandleDomainSubstitution, ref normalizedAddress);
                    }

                    participants.Add(normalizedAddress);
                }

                // Start the IM session
                IList<string> unknownAddresses = InstantMessageManager.StartInstantMessageSession(participants);

                // Admin setting (i.e. uri provisioning) disabled the ability to send IM messages to unknown addresses
                if (unknownAddresses.Count > 0)
                {
                    // StartInstantMessageSession returns the addresses it did not accept; they are
                    // joined one per line into the format string. Example: two unknown addresses
                    // give one alert with two lines; an empty list shows nothing.
                    WindowMessageBox.ShowMessage(
                        GetInstance(), string.Empty,
                        string.Format((string)FindResource("String_LabelUnrecognizedXMPPAddress"), string.Join("\n", unknownAddresses.ToArray())),
                        WindowMessageBox.MessageType.ALERT);
                }
            }
        }

        /// <summary>
        /// Passes URI handler messages to the app log: Warning maps to LogWarn, Error to LogError,
        /// and every other level to LogNotice.
        /// </summary>
        private void uriHandler_LogRequestFromURIHandler(object sender, URIHandlerLogEventArgs e)
        {
            switch (e.LogType)
            {
                case URIHandlerLogMessageType.Warning:
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogWarn(e.Message);
                    break;
                    
                case URIHandlerLogMessageType.Error:
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogError(e.Message);
                    break;

                default:
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogNotice(e.Message);
                    break;
            }
        }

        #endregion


        #region UserMonitor Event Handlers

        /// <summary>
        /// Forwards the user's idle or active state to the engine as the matching enum value.
        /// </summary>
        private void UserActivityMonitor_UserIdleStateChanged(object sender, UserIdleStateChangedEventArgs e)
        {
            // Spool this thread if needed 
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EventHandler<UserIdleStateChangedEventArgs>(UserActivityMonitor_UserIdleStateChanged), sender, e);
                return;
            }

            engine.RequestSetUserIdleState(e.UserIdle ? UserIdleState.TYPE.UserIdleTrue :
                                                        UserIdleState.TYPE.UserIdleFalse);
        }
        #endregion
        
        /// <summary>
        /// Re-evaluates call-dependent UI when any call appearance changes state: with an
        /// established call the dialpad button gets focus, and send-as-DTMF is enabled unless
        /// LoginMode is 3. The private menu is updated in every case, then SessionStateChanged is
        /// raised.
        /// </summary>
        private void ucCallAppearance_SessionStateChanged(object sender, EventArgs e)
        {
            bool bEnableSendAsDTMF = false;

            if (DoesEstablishedCallExist())
            {
                SearchControl.ButtonDialpad.Focus();

                if (SparkConfig.LoginMode != 3)
                {
                    bEnableSendAsDTMF = true;
                }
            }

            // Runs even with no established call, so the DTMF option is turned off once the last
            // established call ends.
            SearchControl.UpdatePrivateMenu(SparkConfig.EnablePrivateCalls, bEnableSendAsDTMF);

            // The null check skips raising the event when nothing is subscribed.
            if (SessionStateChanged != null)
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebug("SessionStateChanged event is sent from WindowLaunchPad");
                SessionStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses the same rule as ucCallAppearance_SessionStateChanged: an established call and
        /// LoginMode other than 3. Both places must change together to stay in agreement.
        /// </summary>
        public bool IsSendAsDTMFEnabled()
        {
            return (DoesEstablishedCallExist() && (SparkConfig.LoginMode != 3));
        }

        /// <summary>
        /// Closes the logging prompt and clears its field so it is not closed twice, then shows the
        /// diagnostic logging window, reusing an open one or creating a new one owned by the login
        /// window.
        /// </summary>
        internal void windowMessageBoxPromptLogging_ClickOkEvent()
        {
            if (windowMessageBoxPromptLogging != null)
            {
                windowMessageBoxPromptLogging.Close();
                windowMessageBoxPromptLogging = null;
            }

            WindowDiagnosticLogging windowDiagnosticLogging = WindowDiagnosticLogging.GetInstance();

            if (windowDiagnosticLogging == null)
            {
                windowDiagnosticLogging = WindowDiagnosticLogging.Create(WindowLogin.GetInstance());
            }

            windowDiagnosticLogging.Show();
        }

        /// <summary>
        /// Caches clipboard text for pasting. Text is trimmed first; empty or longer than
        /// MAX_COPY_TEXT_LENGTH clears m_clipText and returns false, otherwise it is stored and
        /// true is returned. Example: whitespace-only text trims to empty and gives false; text
        /// exactly MAX_COPY_TEXT_LENGTH long is accepted.
        /// </summary>
        internal bool UpdateTextFromClipboard()
        {
            string clipText = Clipboard.GetText().Trim();
            bool bResult = false;
            if (string.IsNullOrEmpty(clipText))
            {
                m_clipText = "";
            }
            else if (clipText.Length > MAX_COPY_TEXT_LENGTH)
            {
                m_clipText = "";
            }
            else
            {
                m_clipText = clipText;
                bResult = true;
            }
            return bResult;
        }

        private void ComboBoxBridgeIdentities_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected bridge identity is pushed to the numberpad only when both the dialpad
            // and its numberpad exist; otherwise the change is ignored here.
            if (dialpad != null && dialpad.Numberpad != null)
            {
                dialpad.Numberpad.BridgeAppData = GetSelectedBridgeIdentity();
            }
        }

        /// <summary>
        /// Applies limited service to calls on the active signal manager: held calls there are
        /// ended, and non-held calls that are not remote sessions are marked LimitedService. Calls
        /// on other signal managers are left untouched.
        /// </summary>
        public void SetLimitedStateForCallAppearences()
        {
            foreach (UserControlCallAppearance ucCallAppearance in this.StackPanelCallAppearances.Children)
            {
                if (ucCallAppearance.GetCallData().signalManagerId == this.ActiveSignalManagerId)
                {
                    if (ucCallAppearance.IsCallHeld)
                    {
                        EndCall(ucCallAppearance);
                    }
                    else if (!ucCallAppearance.IsRemoteSession())
                    {
                        ucCallAppearance.LimitedService = true;
                    }
                }
            }
        }

        /// <summary>
        /// Asks whether to go on with a call while service is limited. Only the first
        /// LimitedService appearance found triggers the prompt, so several limited calls still give
        /// one question; the return is the user's answer, or true when none are limited.
        /// </summary>
        public bool CheckLimitedStateForCallAppearences(bool incomingCall)
        {
            foreach (UserControlCallAppearance ucCallAppearance in this.StackPanelCallAppearances.Children)
            {
                if (ucCallAppearance.LimitedService)
                {
                    string strMsg = string.Empty;
                    // The wording depends on whether the user is answering an incoming call or
                    // placing a new one.
                    if (incomingCall)
                    {
                        strMsg = Utility.GetResourceString("String_MessageLimitedServiceAnswer");
                    }
                    else
                    {
                        strMsg = Utility.GetResourceString("String_MessageLimitedServiceMakeCall");
                    }
                    return (WindowMessageBox.Show(this, "", strMsg, WindowMessageBox.MessageType.ALERT_CONFIRMATION_CONTINUE_NO));
                }
            }

            // no need to showing warning when no call in LimitedService state 
            return (true);
        }

        /// <summary>
        /// End the call associated with a call appearance.
        /// </summary>
        /// <param name="ucCallAppearance">The call appearance whose call is ended.</param>
        private void EndCall(UserControlCallAppearance ucCallAppearance)
        {
            // Check if conference
            if (ucCallAppearance.IsConference())
            {
                // A conference is ended by its conference id and any other call by its connection
                // id; in both cases this only sends the request to the engine.
                engine.RequestEndSession(ucCallAppearance.GetConferenceId());
            }
            else
            {
                engine.RequestEndSession(ucCallAppearance.GetConnectionId());
            }
        }
    }
}
