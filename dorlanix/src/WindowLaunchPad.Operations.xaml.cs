/*
 * Holds the main launch pad window's operations: opening secondary windows, placing calls,
 * shutting down, gating video on license and login mode, finding call appearances, toggling docked
 * panels, drag and drop, instant message windows, recentring, hot keys and DTMF sending. Most
 * secondary windows follow one pattern: look up the single existing instance, create it only when
 * none exists, then show it. The call lookups scan the children of StackPanelCallAppearances in
 * panel order and return the first match. Shared fields tie the steps together: m_bShuttingDown
 * guards Shutdown, shownVideoLicensingWarning limits the license warning to one showing,
 * dragAdorner and dragScope carry drag state, and instantMessageWindows is read and changed only
 * under instantMsgWindowsLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.IO;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Win32;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.Logger;
using ContactData = Galdevia.UCA.SparkManager.Contact;
using Galdevia.UCA.PresenceNotificationService.Contract;
using Galdevia.UCA.URIHandler;
using System.Windows.Threading;
using AVCPanel;
using Unity;
using System.ComponentModel;
using CommonServiceLocator;
using dorlanix.Info;
using dorlanix.Log;
using dorlanix.Config;
using dorlanix.Session;
using dorlanix.HotKeys;
using Ionic.Zip;
using Point = System.Drawing.Point;
using MessageBox = System.Windows.MessageBox;
using dorlanix.ViewModel;
using Application = System.Windows.Application;
using dorlanix.Docking;

namespace dorlanix
{
	using DockContent = Docking.DockContent;
    using UserControl = System.Windows.Controls.UserControl;
    using dorlanix.Config;

    public partial class WindowLaunchPad : Window
    {
        /// <summary>
        /// Acts only when no login window is open, so repeated calls do not stack login windows.
        /// Any exception is logged and not rethrown, so a failure leaves the user on whatever
        /// windows were already visible.
        /// </summary>
        public void ShowLoginWindow()
        {
            try
            {
                WindowLogin windowLogin = WindowLogin.GetInstance();

                if (windowLogin == null)
                {
                    // remember current position
                    UserConfigManager.Display.MainWindowPosition = Utility.CreateStartupPosition(this);
                    // The position is taken from this window before HideAllWindows runs, while the
                    // window is still where the user left it, and is written to disk at once.
                    UserConfigManager.Save();

                    HideAllWindows();

                    // Credentials are checked on the shared view model before the login window is
                    // built around that view model.
                    viewModelWindowLogin.ValidateLoginCredentials();
                    windowLogin = WindowLogin.Create(instance, viewModelWindowLogin);
                    windowLogin.Show();
                }
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }
        }

        /// <summary>
        /// If a settings window already exists, it is shown again. Otherwise it is tied to the
        /// login window when one is open, and to this window if not.
        /// </summary>
        public void ShowGeneralSettingsWindow()
        {
            try
            {
                WindowSettingsGeneral window = WindowSettingsGeneral.GetInstance();

                if (window == null)
                {
                    Window windowLogin = WindowLogin.GetInstance();
                    if (windowLogin != null)
                    {
                        window = WindowSettingsGeneral.Create(windowLogin);
                        // The settings window is modal over the login window. The return keeps it
                        // from reaching the modeless Show below, because in WPF calling Show on a
                        // window that has already closed throws.
                        window.ShowDialog();
                        return;
                    }
                    else
                    {                                                                       
                    window = WindowSettingsGeneral.Create(this);
                    }
                }
               
                window.Show();
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }
        }

        /// <summary>
        /// Centres the window only when it is first created, so a window that is shown again stays
        /// where the user moved it.
        /// </summary>
        public static void ShowVideoStatisticsWindow()
        {
            WindowStatistics window = WindowStatistics.GetInstance();

            if (window == null)
            {
                window = WindowStatistics.Create(instance);
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            window.Show();
        }

        /// <summary>
        /// The About window needs the launch pad's endpointManager. If no launch pad instance
        /// exists, window stays null and nothing is shown.
        /// </summary>
        public static void ShowAboutWindow(Window owner)
        {
            WindowAbout window = WindowAbout.GetInstance();

            if (window == null)
            {
                WindowLaunchPad windowLaunchPad = GetInstance();
                if (windowLaunchPad != null)
                {
                    window = WindowAbout.Create(owner, windowLaunchPad.endpointManager);
                }
            }

            if (window != null)
            {
                window.Show();
            }
        }

        public void SetDisplayName(string displayName)
        {
            // The text block can only be changed on its UI thread. Dispatcher.Invoke runs the call
            // there synchronously, so the text is set before this method returns on the calling
            // thread.
            if (!this.CheckAccess())
            {
                // The delegate targets the singleton from GetInstance, not necessarily this
                // object, and re-enters this method on the UI thread.
                this.Dispatcher.Invoke(new ChangeDisplayName(GetInstance().SetDisplayName), displayName);
            }
            else
            {
                TextBlockUserName.Text = displayName;
                TextBlockUserName.ToolTip = displayName;
            }
        }

        /// <summary>
        /// Builds the tooltip from the login mode first, then appends a call-block line and picks a
        /// button style. For example, MyComputer mode with BLOCK_ALL gives "&lt;Using&gt; &lt;My
        /// Computer&gt; : &lt;SIP account&gt;" followed by a new line and the block-calls text. In
        /// any other login mode the first part stays empty.
        /// </summary>
        public void SetPhonePanelStyleAndTooltip(CallBlock.TYPE BlockCallSettings)
        {
            // The tooltip is reset first because the block-setting lines below use +=. Without the
            // reset, repeated calls would pile up lines.
            viewModel.PhonePanelToolTip = "";
            if (SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer)
            {
                viewModel.PhonePanelToolTip = string.Format("{0} {1} : {2}",
        FindResource("String_LabelUsing").ToString(),
        FindResource("String_LabelMyComputer").ToString(),
        SparkConfig.SipUserAccount);
            }
            else if (SparkConfig.LoginMode == (int)Info.CallModeType.DeskPhone)
            {
                viewModel.PhonePanelToolTip = string.Format("{0} {1} : {2}",
                    FindResource("String_LabelUsing").ToString(),
                    FindResource("String_LabelDeskPhone").ToString(),
                    SparkConfig.SipUserAccount);
            }
            else if (SparkConfig.LoginMode == (int)Info.CallModeType.OtherPhone)
            {
                viewModel.PhonePanelToolTip = string.Format("{0} {1} : {2}",
                    FindResource("String_LabelUsing").ToString(),
                    FindResource("String_LabelOtherPhone").ToString(),
                    SparkConfig.TelecommuteNumber);
            }
            switch (BlockCallSettings)
            {
                case CallBlock.TYPE.BLOCK_ALL:
                    // string.Format has no arguments here, so the resource text is passed through
                    // as is.
                    viewModel.PhonePanelToolTip += string.Format("\n" + Utility.GetResourceString("String_LabelBlockCallsToolTip"));
                    ButtonPhoneSettingsPanel.SetResourceReference(StyleProperty, "TopChannelBlockAllCallsToggleButtonStyle");
                    break;

                case CallBlock.TYPE.ALLOW_VIP:
                    viewModel.PhonePanelToolTip += string.Format("\n" + Utility.GetResourceString("String_LabelAllowVIPToolTip"));
                    ButtonPhoneSettingsPanel.SetResourceReference(StyleProperty, "TopChannelAllowVIPCallsToggleButtonStyle");
                    break;

                // NO_BLOCK and any other value get the plain style and add no second tooltip line.
                default:
                    ButtonPhoneSettingsPanel.SetResourceReference(StyleProperty, "TopChannelCallNoPresenceToggleButtonStyle");
                    break;
            }

            // The settings panel view model is updated only when one already exists, so calling
            // this method never creates one.
            if (UserControlSettingsPanelPhoneViewModel.HasInstance())
            {
                UserControlSettingsPanelPhoneViewModel.GetInstance().SelectedCallBlockSetting = BlockCallSettings;
            }
        }

        public void Redial()
        {
            // Nothing is dialled when the call log has no last outgoing number.
            string dialString = CallLog.GetLastOutgoing();
            if (!string.IsNullOrEmpty(dialString))
            {
                MakeCall(dialString);
            }
        }
        /// <summary>
        /// If a dial-string confirmation window is already open, the launch pad is brought up and
        /// that window is focused, and no second call starts. Otherwise a non-empty target with
        /// confirmation turned on goes to the engine to have dialing rules applied. Anything else
        /// is dialled at once.
        /// </summary>
        public static void MakeCall(string target, bool isPrivateCall = false, string contactName = "")
        {
            WindowLaunchPad wl = WindowLaunchPad.GetInstance();
            if (WindowConfirmDialString.GetInstance() != null)
            {
                // If we are the owner
                if (wl != null)
                    wl.Open(false);
                WindowConfirmDialString.GetInstance().Focus();
            }
            else
            {
                if (SparkConfig.ConfirmDialStringEnabled && target != "")
                    ServiceLocator.Current.GetInstance<IEngine>().RequestApplyDialingRules(target, isPrivateCall, contactName);
                else if (wl != null)
                {
                    //check machine if user has admin preference 
                    bool enableDialingRules = true;
                    // The admin setting decides: 0 forces rules off, 1 forces them on, and any
                    // other value defers to the user's own setting. For example, a value of 2 with
                    // UserEnableDialingRules false dials without rules.
                    if (SparkConfig.EnableDialingRules == 0) //Off
                        enableDialingRules = false;
                    else if (SparkConfig.EnableDialingRules == 1) //On
                        enableDialingRules = true;
                    else // CfgGadgetEnableDialingRulesUserSetting 
                        enableDialingRules = SparkConfig.UserEnableDialingRules;

                    // The target is passed both as the number to dial and as the original string
                    // shown for it.
                    wl.Call(target, enableDialingRules, target, isPrivateCall, contactName);
                }
            }
        }

        /// <summary>
        /// A call can be dropped only if its data exists, it is not on hold, and, under H323, it
        /// has not joined a conference (conferenceId above -1).
        /// </summary>
        public static bool IsDropCallDataValid(CallSessionData callData)
        {
            if (callData == null)
                return false;

            if (callData.held == true)
            {
                return false;
            }

            // If its H323, we cannot drop established callData held or not once it is merged into conferencing                
            if (EndpointManager.SignalProtocol == etSignalProtocol.H323
                && callData.conferenceId > -1)
            {
                return false;
            }

            return true;
        }

         /// <summary>
         /// Shutdown is guarded by m_bShuttingDown, so it runs its steps once, but it can stop
         /// early in two places. If a diagnostic log email is still pending, it returns before
         /// setting the flag, so a later call tries again. If the endpoint is logged in, it sets
         /// the flag, asks for a logoff and returns, and any later call does nothing. Only when
         /// logged out does it tear down the UI and call ShutdownSparkApp.
         /// </summary>
         public void Shutdown()
        {
            DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad Shutdown is called");
            if (!m_bShuttingDown)
            {
                if (WindowDiagnosticLogging.GetInstance() != null && WindowDiagnosticLogging.GetInstance().IsWaitingOnLogEmailToSend)
                {
                    // If we are in the process of sending diagnostic logs via email, then delay closing the application
                    // because Microsoft Outlook will complete the email message processing before exiting.
                    WindowDiagnosticLogging.GetInstance().Activate();
                    return;
                }

                // start timer in case of unforeseen hanging before logout
                m_bShuttingDown = true;
                // The timer is started only if it is not already running, so restarting shutdown
                // does not restart the hang timeout.
                if (!shutdownTimer.Enabled)
                {
                    shutdownTimer.Start();
                }

                // The URI handler and the presence service are stopped before logoff, so no new
                // external requests or presence updates arrive while shutting down.
                if (uriHandler != null)
                {
                    uriHandler.ShutDown();
                }

                if (presenceNotificationService != null)
                {
                    presenceNotificationService.Stop();
                }

                // remove this client's name from registry
                Utility.RemoveWindowHandleFromRegistry(WindowHandleTag);

                // close splash window if any
                if (WindowSplash.GetInstance() != null)
                {
                    WindowSplash.GetInstance().Close();
                }

                // With no endpoint manager there is no logoff to wait for, so the process is
                // killed outright instead of going through the UI teardown.
                if (endpointManager == null)
                {
                    DorlaNixLogger.LoggerInstance.LogError("EndpointManager is null on shutdown process. Make kill process");
                    Process.GetCurrentProcess().Kill();
                }
                else
                {                    
                    // Logoff is asynchronous from this method's point of view. The return skips
                    // the teardown below, which therefore runs only when Shutdown is reached while
                    // already logged out.
                    if (endpointManager.IsLoggedIn)
                    {
                        DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad Endpoint is logged in. Make Logoff");
                        endpointManager.Logoff();
                        return;
                    }
                    else
                    {
                         if (WindowLogin.GetInstance() != null)
                            WindowLogin.GetInstance().Close();
                    }
                }

                // Teardown order: hide windows, release hot keys, save ringtone registry keys into
                // config, stop registry monitoring, show the shutting-down notice, then shut down
                // the engine application.
                HideAllWindows();

                HotKeysManager.GetInstance().Dispose();

                SaveRegistryKeysOfRingtonesToConfig();
                UnsubscribeToMonitorRegistry();

                // The null check keeps the shutting-down notice to a single window.
                if (windowMessageBoxShutdown == null)
                {
                    string caption = FindResource("String_TitleShuttingDown").ToString();
                    string msg = FindResource("String_MessageShuttingDown").ToString();
                    windowMessageBoxShutdown = WindowMessageBox.Create(this, caption, msg, WindowMessageBox.MessageType.NOTIFY_NO_INPUT);
                    windowMessageBoxShutdown.Show();
                }

                ShutdownSparkApp();
            }
        }

        public void ForceShutdown()
        {
            // Only the flag is set. Any later Shutdown call then does nothing, and none of the
            // teardown steps run from here.
            m_bShuttingDown = true;
        }

        // Request Logoff from the login window (the fnKey is Ctrl-L)
        // And Logoff the currently logged in user
        // If forced, that means user exited
        public void RequestLogoff(bool forced)
        {
            // The first argument is always true; only forced varies with the caller.
            engine.RequestLogoff(true, forced);
        }

        // True - User has license rights to Video
        // False - User does not have license rights to Video
        // Null - Endpoint has not registered an up to date GK license priveleges
        public bool? IsVideoLicensed()
        {
            // While logged in, an enabled override that has not expired reports true whatever the
            // real license says. Otherwise the stored VideoLicensed value is returned. When logged
            // out the answer is null.
            if (endpointManager.IsLoggedIn)
            {
                // check if video license override is enabled
                if (SparkConfig.EnableVideoLicenseOverride && !SparkConfig.IsVideoLicenseOverrideExpired)
                    return true;

                // use actual video license
                return SparkConfig.VideoLicensed;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The guards run in a set order: an existing video window, no login, and an unknown
        /// license state each stop setup and write a debug log. The one-time license warning check
        /// comes next, and the video window is created only at the end.
        /// </summary>
        public void InitializeVideo()
        {
            WindowVideo windowVideo = WindowVideo.GetInstance();

            if (windowVideo != null)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("InitializeVideoWindow: Video Not Initializing as Video Already Initialized");
                return;
            }

            if (!endpointManager.IsLoggedIn)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("InitializeVideoWindow: Video Not Initializing as Endpoint Unregistered");
                return;
            }

            if (IsVideoLicensed() == null)
            {
                DorlaNixLogger.LoggerInstance.LogDebug("InitializeVideoWindow: Video Not Initializing as Video Licensing Status Not Yet Available");
                return;
            }

            DorlaNixLogger.LoggerInstance.LogDebug("Attempting to Initialize Video...");

            // Check if User is licensed for Video
            if (!shownVideoLicensingWarning)
            {
                // IsVideoLicensed was non-null just above, so the cast to bool has a value here.
                if (IsVideoConfigured() && !(bool)IsVideoLicensed())
                {
                    // These early returns leave shownVideoLicensingWarning false, so the same
                    // check runs again on the next call.
                    if (SparkConfig.LoginMode == (int)Info.CallModeType.OtherPhone)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("InitializeVideo: Video Not Initializing as it's not supported for Other phone mode");
                        return;
                    }

                    if (SparkConfig.LoginMode == (int)Info.CallModeType.DeskPhone
                        && EndpointManager.SignalProtocol == etSignalProtocol.H323
                        && EndpointManager.IsVDICVideoSupported == false)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("InitializeVideo: Video Not Initializing as it's not supported for Desk Phone mode");
                        return;
                    }

                    // Make sure Video is hidden, otherwise we will not be able to show the warning window...
                    engine.RequestSetCameraAcquireMode(false);

                    // Show Warning
                    ShowVideoLicensingWarning();
                    // Once the warning has been shown, the flag is set and this block is skipped
                    // on later calls. This call still returns without creating a video window.
                    return;
                }                
            }

            // A video window is created only when video is available and the endpoint is not
            // handling video through VDIC. For example: licensed, configured, MyComputer mode, and
            // IsVDICVideoSupported false.
            if (IsVideoAvailable() && EndpointManager.IsVDICVideoSupported == false)
            {
                windowVideo = WindowVideo.Create(instance);

                DorlaNixLogger.LoggerInstance.LogDebug("*** Successfully registered with Video! ***");

                viewModel.IsVideoRegistered = true;
                // The statistics menu is enabled only after the video window exists.
                ShowStatisticsMenu(true);

                // When the user chose not to show video at login, the window is created but kept
                // hidden, and UserHiddenWindow below records the same choice.
                if (!UserConfigManager.Video.DisplayVideoOnLogin)
                {
                    windowVideo.ShowVideoWindow(false);
                    windowVideo.Visibility = Visibility.Hidden;
                }
                else
                {
                    windowVideo.ShowVideoWindow(true);
                }

                windowVideo.UserHiddenWindow = !UserConfigManager.Video.DisplayVideoOnLogin;
            }
        }

        /// <summary>
        /// The alert is shown only once. It is modal and centred on this window, with the confirm
        /// check box ticked by default. Unticking the box sets the user's video setting to false.
        /// </summary>
        public void ShowVideoLicensingWarning()
        {
            if (!shownVideoLicensingWarning)
            {
                shownVideoLicensingWarning = true;

                WindowMessageBox windowMessageBox = new WindowMessageBox(FindResource("String_TitleVideoCallingNotAvailable").ToString(),
                                                                         FindResource("String_MessageVideoNoLicenced").ToString(),
                                                                         FindResource("String_LabelAlertEnableVideoCalls").ToString(),
                                                                         WindowMessageBox.MessageType.ALERT);
                windowMessageBox.Owner = this;
                windowMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                windowMessageBox.ConfirmCheckBox.IsChecked = true;
                windowMessageBox.ShowDialog();

                // Reset User Config Value to False if Check Box Unticked
                if (windowMessageBox.ConfirmCheckBox.IsChecked.HasValue && 
                    (!(bool)windowMessageBox.ConfirmCheckBox.IsChecked && windowMessageBox.ConfirmCheckBox.IsChecked.HasValue))
                {
                    // The change is wrapped in a configuration transaction so UserEnableVideo is
                    // committed as one update.
                    Configuration.Instance.BeginTransaction();
                    Configuration.Instance.UserEnableVideo = false;
                    Configuration.Instance.CommitTransaction();
                }
            }
        }

        /// <summary>
        /// Expects callSessionDataPendingConference to be set. A conferenceId of -1 or below means
        /// no conference yet, so one is created on the call's line appearance and its connection is
        /// recorded as pending. Otherwise the session is moved into the existing conference
        /// together with conferenceCallOtherNumber. Both branches clear the pending call
        /// afterwards.
        /// </summary>
        public void ConferenceCallForH323()
        {
            if (callSessionDataPendingConference.conferenceId <= -1)
            {
                // Drop and Join
                // For H323, we need to perform joinConference duing drop            
                m_PendingConferenceConnectionIds.Clear();                
                // The list is cleared first, so this connection is the only pending one when the
                // conference is created.
                m_PendingConferenceConnectionIds.Add (callSessionDataPendingConference.connectionId);
            
                engine.RequestCreateConference(callSessionDataPendingConference.lineAppearanceId);

                callSessionDataPendingConference = null;
            }
            else if (callSessionDataPendingConference.conferenceId > -1)
            {
                // Drop and Join                    
                engine.RequestMovingSessionToConference(callSessionDataPendingConference.conferenceId, conferenceCallOtherNumber);
                ClearConferenceNumber();
                callSessionDataPendingConference = null;
            }
        }

        /// <summary>
        /// Only the first entry of callInfoList is used; an empty or null list does nothing. At
        /// most one pickup appearance is kept: if one exists it is updated in place instead of a
        /// second being added.
        /// </summary>
        public void CreateCallPickupAppearance(ASTFeature feature)
        {
            if (feature.callInfoList == null || feature.callInfoList.Length == 0)
            {
                return;
            }

            FeatureCallInfo callInfo = feature.callInfoList[0];
            CallSessionData callData = new CallSessionData();
            // The feature is kept on the call data so the pickup appearance stays linked to its
            // feature button.
            callData.featureData = feature; //for the disable that link to the real button
            callData.name = callInfo.calling_name;
            callData.address = callInfo.calling_num;
            callData.direction = CallDirection.INCOMING;
            // The called name and number are joined with a space, so when both are empty the owner
            // is a single space. The sanity check below tests for exactly that.
            callData.lineAppearanceOwner = callInfo.called_name + " " + callInfo.called_num;

            // some sanity checks
            // eg. if user has already picked up but then ask for the call appearance again
            if (callData.name == "" && callData.address == "" && callData.lineAppearanceOwner == " ")
                return;

            // check if there is an existing call pickup appearance
            UserControlCallAppearance appearance = GetCallPickupAppearance();
            if (appearance == null)
            {
                CreateCallAppearance(callData);
            }
            else
            {
                appearance.Update(callData);
            }
        }

        /// <summary>
        /// Scans the panel children in order and returns the first whose call data is a call
        /// pickup, or null if none is. The foreach cast expects every child to be a
        /// UserControlCallAppearance; any other child type throws InvalidCastException.
        /// </summary>
        public UserControlCallAppearance GetCallPickupAppearance()
        {
            foreach (UserControlCallAppearance eachAppearance in StackPanelCallAppearances.Children)
            {
                if (eachAppearance.GetCallData().IsCallPickup())
                {
                    return eachAppearance;
                }
            }

            return null;
        }

        public void RemoveCallPickupAppearance()
        {
            UserControlCallAppearance callPickupAppearance = GetCallPickupAppearance();
            if (callPickupAppearance != null)
            {
                RemoveCallAppearance(callPickupAppearance);
            }
        }

        /// <summary>
        /// Matches the property name "call-pickup" exactly, including case. A null property list
        /// returns false.
        /// </summary>
        public bool IsCreatedSessionCallPickup(SessionCreatedEvent evt)
        {
            if (evt.propertyList != null)
            {
                foreach (Galdevia.UCA.SparkManager.Property property in evt.propertyList)
                {
                    if (property.name == "call-pickup")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first appearance whose connection id equals Id, or null.
        /// </summary>
        public UserControlCallAppearance GetCallAppearance(int Id)
        {
            foreach (UserControlCallAppearance eachAppearance in StackPanelCallAppearances.Children)
            {
                if (eachAppearance.GetConnectionId() == Id)
                {
                    return eachAppearance;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first appearance in panel order whose conference id equals Id, or null.
        /// </summary>
        public UserControlCallAppearance GetCallAppearanceByConferenceId(int Id)
        {
            foreach (UserControlCallAppearance eachAppearance in StackPanelCallAppearances.Children)
            {
                if (eachAppearance.GetConferenceId() == Id)
                {
                    return eachAppearance;
                }
            }

            return null;
        }

        public void ResetBridgeIdentities()
        {
            // Index 0 is the entry that is not backed by m_bridgeLines, so this clears any bridge
            // identity selection.
            ComboBoxBridgeIdentities.SelectedIndex = 0;
        }

        public BridgeData GetSelectedBridgeIdentity()
        {
            // Combo box entries are offset by one from m_bridgeLines: index 2 maps to
            // m_bridgeLines[1]. Index 0, or -1 when nothing is selected, returns null.
            if (ComboBoxBridgeIdentities.SelectedIndex > 0)
            {
                return (BridgeData)m_bridgeLines[ComboBoxBridgeIdentities.SelectedIndex - 1];
            }
            return null;
        }

        /// <summary>
        /// Falls back to the owner when the label is an empty string, and returns "" when no bridge
        /// data matches. A null label is returned unchanged.
        /// </summary>
        public string GetBridgeIdentityLabel(int lineAppearanceId, string owner)
        {
            BridgeData bridgeData = GetBridgeIdentity(lineAppearanceId, owner);
            if (bridgeData == null)
            {
                return "";
            }
            string bridgeLabel = bridgeData.label;
            if (bridgeLabel == "")
            {
                bridgeLabel = bridgeData.owner;
            }
            return bridgeLabel;
        }

        /// <summary>
        /// Same label-or-owner rule as the overload above, applied to bridge data already in hand.
        /// </summary>
        public string GetBridgeIdentityLabel(BridgeData bridgeData)
        {
            if (bridgeData == null)
            {
                return "";
            }
            string bridgeLabel = bridgeData.label;
            if (bridgeLabel == "")
            {
                bridgeLabel = bridgeData.owner;
            }
            return bridgeLabel;
        }        

        /// <summary>
        /// Showing also resets floating window positions, so a floated bridge conference pane
        /// reappears on screen. In both cases the search bar button and the menu check are synced
        /// to show.
        /// </summary>
        public void ShowBridgeConferenceWindow(bool show)
        {
            if (show)
            {
                dockManager.Show(bridgeConference);
                dockManager.ResetFloatWindowsPosition();
            }
            else
            {
                dockManager.Hide(bridgeConference);
            }

            // Update search bar
            SearchControl.UpdateConferenceButton(show);

            // Update menu
            MenuItemBridgeConference.IsChecked = show;
        }

        public bool IsBridgeConferenceWindowShown()
        {
            var content = dockManager.GetContent(bridgeConference);
            return content.IsShown;
        }

        /// <summary>
        /// Besides docking or hiding the dialpad, the search bar, menu check and bottom spacer are
        /// updated so they match.
        /// </summary>
        public void ShowDialpadWindow(bool show)
        {
            if (show)
            {
                dockManager.Show(dialpad);
            }
            else
            {
                dockManager.Hide(dialpad);
            }

            // Update search bar
            SearchControl.UpdateDialpadButton(show);

            // Update menu
            MenuItemShowDialpad.IsChecked = show;

            // Update bottom spacing to fill gap below buttons
            UpdateBottomSpacer();
        }

        /// <summary>
        /// The 11-unit spacer fills the gap below the buttons only when nothing sits there: no
        /// shown docked dialpad, no visible line display and no visible inbox. With any of them
        /// present its height is 0. If dockManager or dialpad is null, the dialpad counts as
        /// hidden.
        /// </summary>
        private void UpdateBottomSpacer()
        {
            bool isDockedDialpadShown = false;

            if (dockManager != null && dialpad != null)
            {
                var content = dockManager.GetContent(dialpad);
                isDockedDialpadShown = content.IsShown;
            }

            if (isDockedDialpadShown || StackPanelLineDisplay.Visibility == Visibility.Visible || GridInbox.Visibility == Visibility.Visible)
            {
                RowSpacer.Height = new GridLength(0);
            }
            else
            {
                RowSpacer.Height = new GridLength(11);
            }
        }

        public bool IsDialpadShown()
        {
            var content = dockManager.GetContent(dialpad);
            return content.IsShown;
        }

        public void ShowLineDisplay(bool show)
        {
            MenuItemShowLineDisplay.IsChecked = show;

            if (show)
            {
                StackPanelLineDisplay.Visibility = Visibility.Visible;
            }
            else
            {
                // Collapsed, not Hidden, so the line display takes no layout space and the spacer
                // rule sees it as gone.
                StackPanelLineDisplay.Visibility = Visibility.Collapsed;
            }

            // Save it in user config file
            if (UserConfigManager.Display.LineDisplayVisible != show)
            {
                UserConfigManager.Display.LineDisplayVisible = show;
            }

            // Update bottom spacing to fill gap below buttons
            UpdateBottomSpacer();
        }

        public bool IsLineDisplayShown()
        {
            return (StackPanelLineDisplay.Visibility == Visibility.Visible);
        }

        public int GetCallsCount()
        {
            // Returns 0 if the panel does not exist yet.
            if (StackPanelCallAppearances != null)
                return StackPanelCallAppearances.Children.Count;

            return 0;
        }

        public bool DoesEstablishedCallExist()
        {
            return (GetEstablishedCall() != null);
        }

        /// <summary>
        /// Counts appearances whose IsActive is true, skipping null children.
        /// </summary>
        public int GetActiveCallsCount()
        {
            int count = 0;
            foreach (UserControlCallAppearance eachChild in StackPanelCallAppearances.Children)
            {
                if (eachChild != null && eachChild.IsActive())
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the call data of the first established appearance in panel order, or null.
        /// DoesEstablishedCallExist relies on that null.
        /// </summary>
        public CallSessionData GetEstablishedCall()
        {
            foreach (UserControlCallAppearance eachChild in StackPanelCallAppearances.Children)
            {
                if (eachChild != null && eachChild.IsEstablished())
                {
                    return eachChild.GetCallData();
                }
            }

            return null;
        }

        public void AllowSettingsAccess(bool allow)
        {
            menuItemSettings.Enabled = allow;
        }

        // For dragging and dropping
        public void StartDrag(MouseEventArgs e, UIElement source, string dataType, object data)
        {
            if (source == null || dataType == null || data == null || e == null)
            {
                return;
            }

            // dragScope is the element whose adorner layer RemoveDragAdorners uses later.
            dragScope = GridMain;
            dropHandled = false;
            source.GiveFeedback += new GiveFeedbackEventHandler(Window_GiveFeedback);
            // A leftover adorner from an earlier drag is removed before a new one is added.
            if (dragAdorner != null)
            {
                RemoveDragAdorners();
            }
            dragAdorner = AddDragAdorner(source);
            isDragging = true;
            dragHasLeftScope = false;
            DataObject dataObject = new DataObject(dataType, data);            
            DragDrop.DoDragDrop(source, dataObject, DragDropEffects.Move);

            isDragging = false;
            RemoveDragAdorners();
            // Unsubscribing with a new delegate works because delegates compare equal when their
            // target and method match.
            source.GiveFeedback -= new GiveFeedbackEventHandler(Window_GiveFeedback);
        }
        /// <summary>
        /// Does nothing unless both dragScope and dragAdorner are set. Clearing dragAdorner makes
        /// repeat calls harmless.
        /// </summary>
        public void RemoveDragAdorners()
        {
            if (dragScope != null && dragAdorner != null)
            {
                // remove dragging adorner
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(dragScope);

                layer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }

        /// <summary>
        /// Returns -1 unless the engine is asked to open a new session. That happens when presence
        /// is off (silently), when an existing window is shown instead, and when IM is not logged
        /// in (an error box is shown). Exceptions are logged and also return -1.
        /// </summary>
        public int StartInstantMessageSession(ContactNumber number)
        {
            int hResult = -1;

            try
            {                
                if (EndpointManager.GetInstance().UsingPresence)
                {
                    if (InstantMessageManager.IsLoggedIn == true)
                    {
                        bool isIMHandle = Info.Contacts.Contact.IsImHandle(number);
                        string userAddress = Utility.GetNormalizedIMAddress(number.data);
                        // The lookup result may be null. A false from ShowWindow means no existing
                        // one-to-one window was shown, so a new session is requested.
                        if (!ShowWindow(GetExistingIMWindow(userAddress, isIMHandle)))
                        {
                            hResult = engine.RequestCreateInstantMessageSession(userAddress, number.handleSubtype);
                        }
                    }
                    else
                    {
                        string botherName = Utility.GetResourceString("String_LabelCreateIMSessionError");
                        string botherReason = Utility.GetResourceString("String_LabelIMNotLoggedIn");
                        WindowMessageBox.Show(this, botherName, botherReason, WindowMessageBox.MessageType.STOP);
                    }
                }
            }
            catch (Exception e)
            {
                DorlaNixLogger.LoggerInstance.LogException(e);
            }

            return hResult;
        }

        /// <summary>
        /// Drops everything up to the first colon, so "sip:user@host" becomes "user@host". Only
        /// one-to-one windows with active sessions are matched, without regard to case: against
        /// RemoteAddress for IM handles and against the contact's handle otherwise. The first match
        /// wins.
        /// </summary>
        public WindowInstantMessage GetExistingIMWindow(string userAddress, bool isIMHandle)
        {
            lock (instantMsgWindowsLock)
            {
                if (userAddress.Contains(":"))
                    userAddress = userAddress.Substring(userAddress.IndexOf(":") + 1);

                foreach (WindowInstantMessage window in instantMessageWindows)
                {
                    if (window.IsMUC == false && window.IsSessionActive == true)
                    {
                        string addr = isIMHandle ? window.RemoteAddress : window.Contact.Handle;

                        if (addr.Equals(userAddress, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return window;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the window by exact session id and returns ShowWindow's result, or false if no
        /// window matches.
        /// </summary>
        public bool ShowIMWindow(string sessionId)
        {
            lock (instantMsgWindowsLock)
            {
                foreach (WindowInstantMessage window in instantMessageWindows)
                {
                    if (window.SessionId == sessionId)
                    {
                        return ShowWindow(window);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The list is changed only under instantMsgWindowsLock, the same lock the lookups hold
        /// while iterating, so removal cannot overlap a scan.
        /// </summary>
        public void RemoveIMWindow(WindowInstantMessage window)
        {
            if (window != null)
            {
                lock (instantMsgWindowsLock)
                {
                    try
                    {
                        instantMessageWindows.Remove(window);
                    }
                    catch (Exception e)
                    {
                        DorlaNixLogger.LoggerInstance.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Centres on the working area of the screen under the cursor. For example, a working area
        /// at Left 0 and Width 1920 with a 400-wide window gives Left 760. The login window is
        /// centred the same way, floating dock windows are reset, and the launch pad is then
        /// opened.
        /// </summary>
        public void ResetWindowPosition()
        {
            Point cursor = System.Windows.Forms.Cursor.Position;
            var screen = System.Windows.Forms.Screen.FromPoint(new Point(cursor.X, cursor.Y));
            System.Drawing.Rectangle workingArea = screen.WorkingArea;

            if (WindowLaunchPad.instance.WindowState == WindowState.Minimized)
            {
                // A minimized window is centred using its restore size, so it lands centred once
                // restored. This is skipped when the restore bounds are NaN.
                if (!Double.IsNaN(WindowLaunchPad.instance.RestoreBounds.Left) &&
                    !Double.IsNaN(WindowLaunchPad.instance.RestoreBounds.Top))
                {
                    WindowLaunchPad.instance.Top = workingArea.Top + workingArea.Height / 2 - WindowLaunchPad.instance.RestoreBounds.Height / 2;
                    WindowLaunchPad.instance.Left = workingArea.Left + workingArea.Width / 2 - WindowLaunchPad.instance.RestoreBounds.Width / 2;
                }
            }
            else
            {
                WindowLaunchPad.instance.Top = workingArea.Top + workingArea.Height / 2 - WindowLaunchPad.instance.Height / 2;
                WindowLaunchPad.instance.Left = workingArea.Left + workingArea.Width / 2 - WindowLaunchPad.instance.Width / 2;
            }

            // Reset login window position
            WindowLogin windowLogin = WindowLogin.GetInstance();
            if (windowLogin != null)
            {
                windowLogin.Top = workingArea.Top + workingArea.Height / 2 - windowLogin.Height / 2;
                windowLogin.Left = workingArea.Left + workingArea.Width / 2 - windowLogin.Width / 2;
            }

            dockManager.ResetFloatWindowsPosition();

            Open(false);
        }

        public void UpdateWindowPosition(Position position)
        {
            // Passes CenterScreen as the startup location along with the saved position.
            Utility.GetStartupPosition(this, position, System.Windows.WindowStartupLocation.CenterScreen);
        }

        public bool IsVideoAvailable()
        {
            // A null license state counts as not available. For example, licensed and configured
            // in DeskPhone mode over H323 without VDIC support gives false.
            return (IsVideoLicensed() == true && IsVideoConfigured() && (IsVideoSupported() || EndpointManager.IsVDICVideoSupported == true));
        }

        public bool IsVideoSupported()
        {
            // A missing Citrix setting counts as not Citrix. Video is supported in MyComputer
            // mode, or in DeskPhone mode over SIP outside Citrix.
            bool isCitrix = AdminConfig.InstallConfig.CitrixMode ?? false;
            return ( (SparkConfig.LoginMode == (int)Info.CallModeType.DeskPhone && EndpointManager.SignalProtocol == etSignalProtocol.SIP && !isCitrix )
                || (SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer ) );
        }

        public void ShowPhoneNumbersError(ReturnCode returnCode)
        {
            // Only the three phone-number error codes show a message, each through a synchronous
            // dispatcher call owned by the launch pad. Failure, invalid argument, success and any
            // other code show nothing.
            switch (returnCode)
            {
                case ReturnCode.EPC_E_FAIL:
                case ReturnCode.EPC_E_INVALIDARG:
                    {
                        break;
                    }
                case ReturnCode.EPC_E_UP_SUCCESSFUL:
                    {
                        break;
                    }
                case ReturnCode.EPC_E_GALDEVIA_PHONE_NUM_EXIST:
                    {
                        base.Dispatcher.Invoke(new WindowMessageBox.MessageShow(WindowMessageBox.ShowMessage), new object[] { GetInstance(), FindResource("String_TitlePhoneNumbersError").ToString(), FindResource("String_MessageNumberAlreadyExist").ToString(), WindowMessageBox.MessageType.STOP });
                        break;
                    }
                case ReturnCode.EPC_E_GALDEVIA_PHONE_NUM_ERASE:
                    {
                        base.Dispatcher.Invoke(new WindowMessageBox.MessageShow(WindowMessageBox.ShowMessage), new object[] { GetInstance(), FindResource("String_TitlePhoneNumbersError").ToString(), FindResource("String_MessageRemoveNumber").ToString(), WindowMessageBox.MessageType.STOP });
                        break;
                    }
                case ReturnCode.EPC_E_GALDEVIA_PHONE_NUM_UPDATE:
                    {
                        base.Dispatcher.Invoke(new WindowMessageBox.MessageShow(WindowMessageBox.ShowMessage), new object[] { GetInstance(), FindResource("String_TitlePhoneNumbersError").ToString(), FindResource("String_MessageUpdateNumber").ToString(), WindowMessageBox.MessageType.STOP });
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary> Handler for  Dial From Clipboard Hot Key event. </summary>
        public void DialFromClipboardHotKeyPressed()
        {
            DorlaNixLogger.LoggerInstance.LogDebugH("DialFromClipboardHotKeyPressed handler is called.");
            // update text box from clipboard
            if (UpdateTextFromClipboard())
            {
                DorlaNixLogger.LoggerInstance.LogDebugH("Text is fit. Try to dial it.");
                // Dial text from search box
                ClipboardDial();
            }
        }

        /// <summary> Handler for  Show/Hide hot key event. </summary>
        public void ShowHideApplicationHotKeyPressed()
        {
            // When the app is active, the main window, docked windows and an active login window
            // are hidden. Otherwise the launch pad is opened.
            if (HotKeysManager.IsApplicationActive())
            {
			// We should hide main window and all docking windows
                HideAllWindows();
                dockManager.HideAll();
                Window loginWindow = WindowLogin.GetInstance();
                if ((loginWindow != null) && (loginWindow.IsActive))
                {
                    WindowLogin.GetInstance().Hide();
                }
            }
            else
            {		
                Open(false);
            }
        }

        /// <summary>
        /// Returns null when the dialpad has not been created.
        /// </summary>
        public UserControlFeatureButton GetSACFeatureButton()
        {
            if (dialpad == null)
                return null;

            return dialpad.GetSACFeatureButton();
        }

        /// <summary>
        /// The activation notice is added only when the button reads "on" and activation was
        /// pending. Any other state removes it. The pending flag is cleared every time, so only the
        /// first update after a request can add the notice.
        /// </summary>
        public void ProcessSACFeatureButtonUpdate()
        {
            // Unlike GetSACFeatureButton, this expects dialpad to be set.
            UserControlFeatureButton sacButton = dialpad.GetSACFeatureButton();
            if (sacButton != null && sacButton.GetState() == "on")
            {
                if (viewModel.IsSACActivationPending)
                {
                    viewModel.AddSmallSizedNotification(Utility.GetResourceString("String_MessageSACActivated"),
                                                        "",
                                                        UserControlNotificationViewModel.NotificationTypes.SAC_ACTIVATED);
                }
            }
            else
            {
                viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.SAC_ACTIVATED);
            }
            viewModel.IsSACActivationPending = false;
        }

        public void SendDTMF(String data)
        {
            // Each call gets its own thread, so the two-second pauses in ParseAndSend do not block
            // the caller.
            Thread t = new Thread(new ParameterizedThreadStart(ParseAndSend)); // To avoid blocking the XAPI thread with Thread.Sleep()
            t.Start(data);
        }

        private void ParseAndSend(object data)
        {
            string str = (string)data;
            int tagIndex = str.IndexOf('@');
            if (tagIndex >= 0)
                str = str.Remove(tagIndex);  //remove the '@...' part of "DtmfstringToSend@webserviceref"
            foreach (char c in str)
            {
                // This default is replaced on every path that reaches the send below.
                Galdevia.UCA.SparkManager.Button.TYPE button = Galdevia.UCA.SparkManager.Button.TYPE.NUM_POUND;
                if (Char.IsDigit(c))
                    button = (Galdevia.UCA.SparkManager.Button.TYPE)Enum.Parse(typeof(Galdevia.UCA.SparkManager.Button.TYPE), "NUM_" + c);
                else if (c == '*')
                    button = Galdevia.UCA.SparkManager.Button.TYPE.NUM_ASTERISK;
                else if (c == '#')
                    button = Galdevia.UCA.SparkManager.Button.TYPE.NUM_POUND;
                else if (c == ',')
                {
                    System.Threading.Thread.Sleep(2000); // Command DTMF delay as 2 seconds.
                    continue;
                }
                else
                    continue;
                // Invoke waits for the UI thread, which keeps the key presses in order.
                // IsSendAsDTMFEnabled is checked per key, so if it turns off partway, the
                // remaining keys are dropped.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (IsSendAsDTMFEnabled())
                        dialpad.Numberpad.SendButtonRequest(button); //put it on UI thread
                }));
            }
        }

        private void OnRegistryChanged(Object sender, EventArgs e)
        {
            // Every registry change notification asks the engine to reload the ringtones.
            engine.RequestUpdateRingtones();
        }
    }
}
