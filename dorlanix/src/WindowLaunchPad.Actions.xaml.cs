/*
 * Holds the launch pad window's action helpers: placing calls, starting transfers and conferences,
 * switching the inbox panels, refreshing tooltips and indicators, restoring or hiding the app's
 * windows, and finishing start-up after login. Most call-related helpers read the call appearance
 * controls in StackPanelCallAppearances in panel order to pick an established, active or unheld
 * conference call. The three inbox panels share GridInbox and Separator, so each Show...Inbox
 * method hides the other two before setting the shared elements for itself. The static members
 * work through the static instance and through static pending-conference fields that the
 * conference methods fill and reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Collections;
using System.Security.Principal;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Xml.XPath;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.URIHandler;
using dorlanix.Config;
using dorlanix.Info;

using dorlanix.Docking;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    public partial class WindowLaunchPad
    {
        #region Quick Call Features
        /// <summary>
        /// Walks the call appearances in panel order and returns true at the first conference that
        /// is not held. An empty panel, or one where every conference is held, gives false. It uses
        /// the same test as GetActiveConference, so the two always agree.
        /// </summary>
        private bool ActiveConferenceExists()
        {
            Session.CallSessionData conferenceCallData;
            // The foreach casts every child to UserControlCallAppearance, so a child of any other
            // type in this panel would throw InvalidCastException.
            foreach (UserControlCallAppearance callButton in StackPanelCallAppearances.Children)
            {
                if (callButton.IsConference())
                {
                    conferenceCallData = callButton.GetCallData();
                    if (!conferenceCallData.held)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the data of the first unheld conference in panel order, or null when none
        /// exists. A held conference is skipped even if it comes first in the panel.
        /// </summary>
        private Session.CallSessionData GetActiveConference()
        {
            Session.CallSessionData conferenceCallData;
            foreach (UserControlCallAppearance callButton in StackPanelCallAppearances.Children)
            {
                if (callButton.IsConference())
                {
                    conferenceCallData = callButton.GetCallData();
                    if (!conferenceCallData.held)
                        return conferenceCallData;
                }
            }
            return null;
        }

        /// <summary>
        /// The quick feature panel depends on any established call. The Drop button needs an unheld
        /// conference. With one established two-party call, the panel shows but Drop stays
        /// collapsed.
        /// </summary>
        private void UpdateQuickCallFeatures()
        {
            StackPanelQuickClallFeatures.Visibility = DoesEstablishedCallExist() ? Visibility.Visible : Visibility.Collapsed;
            ButtonDrop.Visibility = ActiveConferenceExists() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Passing null data makes ShowCallActionWindow choose the source call itself through
        /// GetActionSourceCall. If no suitable call exists, no window opens.
        /// </summary>
        private void QuickConference()
        {
            ShowCallActionWindow(null, WindowCallAction.CallAction.CONFERENCE);
        }
        #endregion

        #region Call Log, Messages, Contacts Commands
        /// <summary>
        /// Both delete items are enabled only when their count is above zero, so an empty log
        /// disables Delete All and an empty selection disables Delete Selected.
        /// </summary>
        private void UpdateCallLogMenu()
        {
            MenuItemCallLogDeleteAll.IsEnabled = CallLog.GetEntriesCount() > 0;
            MenuItemCallLogDeleteSelected.IsEnabled = CallLog.GetSelectedEntriesCount() > 0;
        }

        private void UpdateMessagesMenu()
        {
            MenuItemMessagesDeleteSelected.IsEnabled = Messages.GetSelectedEntriesCount() > 0;
        }

        private bool IsMessagesInboxShown()
        {
            return GridInbox.Visibility == Visibility.Visible && Messages.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Showing first calls the other two Show methods with false, and those collapse the shared
        /// GridInbox and Separator. The shared elements are set only after that, which leaves them
        /// visible for this panel. The recursion stops after one level, because a call with false
        /// never calls the other methods.
        /// </summary>
        private void ShowMessagesInbox(bool show)
        {
            if (show)
            {
                ShowContactsInbox(false);
                ShowCallLogInbox(false);
            }

            GridInbox.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            Messages.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            MenuItemMessages.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            Separator.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            // The button style flips between its hide and show looks, so the button works as a
            // toggle that shows the current state.
            if (show)
                ButtonMessages.SetResourceReference(FrameworkElement.StyleProperty, "ButtonHideInboxMessagesStyle");
            else
                ButtonMessages.SetResourceReference(FrameworkElement.StyleProperty, "ButtonShowInboxMessagesStyle");

            // This must run after the visibility changes, because the tooltip text is chosen from
            // IsMessagesInboxShown.
            UpdateUnreadMessageIndicator();
            // Resetting SizeToContent lets the window grow or shrink to the new panel layout,
            // after which the bottom spacer is recalculated.
            SizeToContent = SizeToContent.WidthAndHeight;
            UpdateBottomSpacer();
        }

        private bool IsCallLogInboxShown()
        {
            return GridInbox.Visibility == Visibility.Visible && CallLog.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Works like ShowMessagesInbox, and also clears the missed-call indicator when the call
        /// log opens.
        /// </summary>
        private void ShowCallLogInbox(bool show)
        {
            if (show)
            {
                ShowContactsInbox(false);
                ShowMessagesInbox(false);
                // The indicator is cleared before UpdateCallLogTooltip runs, so the count it reads
                // is zero when the log opens and no missed-call line is added.
                IndicatorMissedCall.Clear();
            }

            GridInbox.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            CallLog.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            MenuItemCallLog.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            Separator.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            if (show)
                ButtonCallLog.SetResourceReference(FrameworkElement.StyleProperty, "ButtonHideInboxCallLogStyle");
            else
                ButtonCallLog.SetResourceReference(FrameworkElement.StyleProperty, "ButtonShowInboxCallLogStyle");

            UpdateCallLogTooltip();
            SizeToContent = SizeToContent.WidthAndHeight;
            UpdateBottomSpacer();
        }

        public bool IsContactsInboxShown()
        {
            return GridInbox.Visibility == Visibility.Visible && Contacts.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Public, unlike the other two inbox toggles. Alongside the panel, it also switches the
        /// advanced search panel and refreshes no tooltip.
        /// </summary>
        public void ShowContactsInbox(bool show)
        {
            if (show)
            {
                ShowCallLogInbox(false);
                ShowMessagesInbox(false);
            }

            GridInbox.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            // Hidden rather than Collapsed keeps the advanced search panel's layout space reserved
            // while contacts are closed.
            PanelAdvancedSearch.Visibility = (show) ? Visibility.Visible : Visibility.Hidden;
            Contacts.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            MenuItemContacts.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            Separator.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;

            if (show)
                ButtonContacts.SetResourceReference(FrameworkElement.StyleProperty, "ButtonHideInboxContactsStyle");
            else
                ButtonContacts.SetResourceReference(FrameworkElement.StyleProperty, "ButtonShowInboxContactsStyle");

            SizeToContent = SizeToContent.WidthAndHeight;
            UpdateBottomSpacer();
        }
        #endregion

        #region Dialpad
        /// <summary>
        /// Delegates to the dialpad control, which CompleteInitialization creates together with the
        /// dock manager.
        /// </summary>
        public UserControlFeatureButton GetTeamButtonByCallId(string callId)
        {
            return dialpad.GetTeamButtonByCallId(callId);
        }
        #endregion

        #region LDAP Connect Error
        /// <summary>
        /// Turns an LDAP return code into a localized title and detail. Several certificate codes
        /// share one message, and server-down and connect errors share another. Any code not listed
        /// gets the generic connection message and is written to the debug log.
        /// </summary>
        public void ShowLDAPConnectError(ReturnCode rc)
        {
            string title = Utility.GetResourceString("String_TitleLDAP_UnableToConnect");
            string detail = string.Empty;

            switch (rc)
            {
                case ReturnCode.LDAP_INVALID_CREDENTIALS:
                    detail = Utility.GetResourceString("String_MessageLDAP_InvalidCredentials");
                    break;
                case ReturnCode.LDAP_SERVER_DOWN:
                case ReturnCode.LDAP_CONNECT_ERROR:
                    detail = Utility.GetResourceString("String_MessageLDAP_ServerUnreachable");
                    break;
                case ReturnCode.LDAP_CERTIFICATE_UNTRUSTED:
                    detail = Utility.GetResourceString("String_MessageLDAPCertUntrusted");
                    break;
                case ReturnCode.LDAP_CERTIFICATE_EXPIRED:
                    detail = Utility.GetResourceString("String_MessageLDAPCertExpired");
                    break;
                case ReturnCode.LDAP_CERTIFICATE_SUBJECT_ERROR:
                case ReturnCode.LDAP_CERTIFICATE_ERROR:
                case ReturnCode.LDAP_BAD_CERTIFICATE:
                case ReturnCode.LDAP_OLD_CERTIFICATE:
                case ReturnCode.LDAP_CERTIFICATE_REQUIRED:
                    detail = Utility.GetResourceString("String_MessageLDAPCertProblem");
                    break;
                default:
                    detail = Utility.GetResourceString("String_MessageLDAP_ConnectionError");
                    DorlaNixLogger.LoggerInstance.LogDebug("WindowLaunchPad: ShowLDAPConnectError: Unknown error. ErrorCode: {0}.\n", rc);
                    break;
            }

            // Dispatcher.Invoke runs the message box on this window's UI thread and blocks the
            // caller until ShowMessage returns, so a worker thread can report the error.
            Dispatcher.Invoke(new WindowMessageBox.MessageShow(WindowMessageBox.ShowMessage), GetInstance(), title, detail, WindowMessageBox.MessageType.STOP);
        }
        #endregion

        #region Tool Tips
        /// <summary>
        /// The base text depends on whether the call log is shown. With the log hidden and 3 missed
        /// calls, the tooltip is the String_ButtonShowCallLog text, a blank line, then the
        /// String_LabelNewMissed text followed by " 3".
        /// </summary>
        private void UpdateCallLogTooltip()
        {
            int missedCount = IndicatorMissedCall.GetCount();
            string tooltip = (IsCallLogInboxShown()) ? FindResource("String_ButtonHideCallLog").ToString() : FindResource("String_ButtonShowCallLog").ToString();
            if (missedCount > 0)
                tooltip += String.Format("{0}{1}{2} {3}", Environment.NewLine, Environment.NewLine, FindResource("String_LabelNewMissed").ToString(), missedCount);
            ButtonCallLog.ToolTip = tooltip;
        }

        /// <summary>
        /// Pushes the unread count to the badge and builds the Messages button tooltip. It uses the
        /// same layout as the call log tooltip, adding the unread line only when the count is above
        /// zero.
        /// </summary>
        private void UpdateUnreadMessageIndicator()
        {
            int unreadCount = Messages.GetUnreadEntriesCount();
            IndicatorUnreadMessages.SetCount(unreadCount);
            string tooltip = (IsMessagesInboxShown()) ? FindResource("String_ButtonHideMessages").ToString() : FindResource("String_ButtonShowMessages").ToString();
            if (unreadCount > 0)
                tooltip += String.Format("{0}{1}{2} {3}", Environment.NewLine, Environment.NewLine, FindResource("String_LabelUnreadMessages").ToString(), unreadCount);
            ButtonMessages.ToolTip = tooltip;
        }
        #endregion

        #region Indicators
        /// <summary>
        /// Only swaps the button style between the on and off resources, and logs each change at
        /// debug level.
        /// </summary>
        private void SetMessageWaitingIndicatorState(bool on)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Updating message waiting indicator: state[{0}]", on ? "on" : "off");
            if (on)
                ButtonMessageWaitingIndicator.SetResourceReference(FrameworkElement.StyleProperty, "ButtonMessageIndicatorOnStyle");
            else
                ButtonMessageWaitingIndicator.SetResourceReference(FrameworkElement.StyleProperty, "ButtonMessageIndicatorOffStyle");
        }
        #endregion

        /// <summary>
        /// A false argument adds a lost notification and true adds a restored one. Each branch
        /// first removes notifications of the opposite type, so the two kinds never stay side by
        /// side.
        /// </summary>
        private void NotifyASTConnectionTypeChanged(bool isASTConnection)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Notify a user of AST Connection state changed: isASTConnectionLost[{0}]", isASTConnection);

            // notification
            if (isASTConnection == false)
            {
                // remove AST CONNECTION RESTORED
                viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.AST_CONNECTION_RESTORED);
                // The second argument is passed as an empty string for this small notification.
                viewModel.AddSmallSizedNotification(
                    FindResource("String_MessageASTConnectionLostDetails").ToString(), 
                    "",
                    UserControlNotificationViewModel.NotificationTypes.AST_CONNECTION_LOST);
            }
            else
            {
                // remove AST CONNECTION LOST
                viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.AST_CONNECTION_LOST);
                viewModel.AddSmallSizedNotification(
                    FindResource("String_MessageASTConnectionRestoredDetails").ToString(),
                    "",
                    UserControlNotificationViewModel.NotificationTypes.AST_CONNECTION_RESTORED);
            }
        }

        #region Common Actions
        /// <summary>
        /// When the login window exists, it is brought forward instead of the launch pad, and no
        /// secondary window is restored. Setting Topmost to true and then back to false raises the
        /// window above others without pinning it there.
        /// </summary>
        private void Open(bool RestoreFromTray = false)
        {
            if (WindowLogin.GetInstance() != null)
            {
                WindowLogin.GetInstance().WindowState = WindowState.Normal;
                WindowLogin.GetInstance().Visibility = Visibility.Visible;
                WindowLogin.GetInstance().Topmost = true;
                WindowLogin.GetInstance().Activate();
                WindowLogin.GetInstance().Show();
                WindowLogin.GetInstance().Focus();
                WindowLogin.GetInstance().Topmost = false;

                // When restoring from the tray, the window position is reset if the native
                // visibility check reports the handle as not visible.
                if (RestoreFromTray)
                {
                    IntPtr hWnd = new WindowInteropHelper(WindowLogin.GetInstance()).Handle;
                    if (SafeNativeMethods.IsWindowVisible(hWnd) == false)
                        ResetWindowPosition();
                }
            }
            else
            {
                // The launch pad path also brings back the windows that HideAllWindows only hid:
                // video, call log details, contact details, docked content and IM windows.
                Show();

                WindowState = WindowState.Normal;
                WindowState = WindowState.Normal;   //hack around the problem where the window will restore to normal full screen window size; do it twice to bypass?
                Visibility = Visibility.Visible;
                Topmost = true;
                Activate();
                Focus();
                Topmost = false;

                if (RestoreFromTray)
                {
                    IntPtr hWnd = new WindowInteropHelper(this).Handle;
                    if (SafeNativeMethods.IsWindowVisible(hWnd) == false)
                        ResetWindowPosition();
                }

                // The video window is shown again only when the user did not hide it on purpose.
                if (WindowVideo.GetInstance() != null)
                {
                    if (WindowVideo.GetInstance().UserHiddenWindow == false)
                        WindowVideo.GetInstance().ShowVideoWindow(true);
                }

                if (WindowCallLogDetails.GetInstance() != null)
                    WindowCallLogDetails.GetInstance().Show();

                if (WindowContactDetails.GetInstance() != null)
                {
                    WindowContactDetails.GetInstance().Show();
                }

                if (dockManager != null)
                    dockManager.ShowAll();

                if (instantMessageWindows.Count > 0)
                {
                    foreach (WindowInstantMessage inw in instantMessageWindows)
                    {
                        inw.Show();
                        inw.WindowState = WindowState.Normal;
                        inw.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Places a call unless CheckLimitedStateForCallAppearences(false) refuses it. It builds
        /// one set of session parameters and sends them either as a video session, when video is
        /// available, or as an audio session.
        /// </summary>
        private void Call(String target, bool applyDialingRules, String redialTarget, Boolean isPrivateCall = false, String contactName = "")
        {
            if (CheckLimitedStateForCallAppearences(false) == false)
                return;

            DorlaNixLogger.LoggerInstance.LogDebug("Requesting to create a new call session: target[{0}], applyDialingRules[{1}], redialTarget[{2}], isPrivateCall[{3}], contactName[{4}]",
                target, applyDialingRules, redialTarget, isPrivateCall, contactName);

            // Each optional value is paired with its ...Specified flag. Here
            // applyDialingRulesSpecified is always true, so the applyDialingRules value is sent
            // even when it is false.
            CreateSessionParameters param = new CreateSessionParameters
            {
                remoteAddress = target,
                targetId = MsgId.Auto,
                privateCall = isPrivateCall,
                applyDialingRulesSpecified = true,
                applyDialingRules = applyDialingRules,
                remoteUserDisplayName = contactName
            };

            // Private calls neither update the redial target nor use or reset the selected bridge
            // line.
            if (!isPrivateCall)
            {
                m_sPreviousCallTarget = redialTarget;

                // A bridge line the user selected becomes the line appearance for this call.
                Session.BridgeData selectedBridge = GetSelectedBridgeIdentity();
                if (selectedBridge != null)
                {
                    param.lineAppearanceIdSpecified = true;
                    param.lineAppearanceId = selectedBridge.id;
                    param.lineAppearanceOwner = selectedBridge.owner;
                }

                // The selection is cleared after it has been read, so the next call starts without
                // a bridge line unless one is chosen again.
                ResetBridgeIdentities();
            }

            if (IsVideoAvailable())
            {
                VideoInformation video = null;
                // Without VDIC video support, the client passes its own video description. It uses
                // window 1, session id -1 for a session that does not exist yet, send-and-receive,
                // and a 1280x720 default size.
                if (Info.EndpointManager.IsVDICVideoSupported == false)
                {
                    video = new VideoInformation
					{
						windowId = 1,
						sessionId = -1, // It's new sessioin so we should not give session id.
						direction = MediaDirection.TYPE.SENDRECV,
						size = new VideoSize
						{
							width = 1280,//VideoSize default value if it is not reset by user reset video size.
							height = 720
						},
						groupId = 0,
						vasRank = 0
					};
                }
                else
                {
                    // With VDIC video, no VideoInformation is sent, and privacy is the opposite of
                    // auto-start. With VideoAutoStart true, videoPrivacy is false and video starts
                    // at once.
                    param.videoPrivacy = !Galdevia.UCA.SparkManager.Configuration.Instance.VideoAutoStart;
                    param.videoPrivacySpecified = true;
                }
                
                engine.CreateVideoSession(target, video, param);
                // The return keeps a video call from also creating an audio session below.
                return;
            }

            engine.CreateAudioSession(target, param);
        }

        /// <summary>
        /// Restores the saved inbox. The Messages inbox is restored only when IsOneXpsUsed is true,
        /// and None or any other value leaves every inbox closed.
        /// </summary>
        private void SetInboxMode()
        {
            switch (UserConfigManager.Display.InboxDisplayMode)
            {
                case InboxDisplayMode.CallLog:
                    ShowCallLogInbox(true);
                    break;

                case InboxDisplayMode.Contacts:
                    ShowContactsInbox(true);
                    break;

                case InboxDisplayMode.Messages:
                    if (Info.EndpointManager.IsOneXpsUsed)
                        ShowMessagesInbox(true);
                    break;
            }
        }

        /// <summary>
        /// The checks follow a fixed order: call log, then contacts, then messages. Because the
        /// Show methods keep at most one inbox open, only one of them can match, and None is saved
        /// when none is open.
        /// </summary>
        private void SaveInboxMode()
        {
            InboxDisplayMode mode = InboxDisplayMode.None;

            if (IsCallLogInboxShown())
                mode = InboxDisplayMode.CallLog;
            else if (IsContactsInboxShown())
                mode = InboxDisplayMode.Contacts;
            else if (IsMessagesInboxShown())
                mode = InboxDisplayMode.Messages;

            // The configuration is assigned only when the mode really changed.
            if (UserConfigManager.Display.InboxDisplayMode != mode)
                UserConfigManager.Display.InboxDisplayMode = mode;
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Builds a drag adorner over dragScope and adds it to that element's adorner layer. It
        /// returns null when dragScope is unset or no adorner layer exists, so callers must handle
        /// a null result.
        /// </summary>
        private DragAdorner AddDragAdorner(UIElement source)
        {
            if (dragScope != null)
            {
                DragAdorner adorner = new DragAdorner(dragScope, source, adornerOpacity, true);
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(dragScope);
                if (layer != null)
                {
                    layer.Add(adorner);
                    return adorner;
                }
            }
            return null;
        }

        /// <summary>
        /// Closes every live IM window under instantMsgWindowsLock, skipping null or already closed
        /// entries, and then empties the list.
        /// </summary>
        private void CloseIMWindows()
        {
            lock (instantMsgWindowsLock)
            {
                // An exception in the loop jumps to the catch block and is logged. The Clear call
                // is then skipped, and the windows after the failing one stay open and listed.
                try
                {
                    foreach (WindowInstantMessage imw in instantMessageWindows)
                    {
                        if (imw != null && !imw.IsClosed)
                        {
                            imw.ForceClose = true;
                            imw.Close();
                        }
                    }
                    instantMessageWindows.Clear();
                }
                catch (Exception ex)
                {
                    DorlaNixLogger.LoggerInstance.LogException(ex);
                }
            }
        }
        #endregion

        #region Login
        /// <summary>
        /// Runs once startup has got far enough to build the UI. It initializes managers, view
        /// models, inbox and presence controls, sets up the protocol-dependent menus, and creates
        /// the dock manager. It then either starts the initial startup thread or completes a login
        /// that is already done, and last configures hot keys and the idle monitor.
        /// </summary>
        private void CompleteInitialization(bool isLoggedIn)
        {
            initialized = true;

            InitializeManagers();
            InitializeViewModels();
            
            InitializeInboxControls();
            InitializePresenceControl();

            // Under H.323, the line display menu item appears and the line display is restored
            // from the user's saved setting.
            if (UsingH323)
            {
                MenuItemShowLineDisplay.Visibility = Visibility.Visible;
                ShowLineDisplay(UserConfigManager.Display.LineDisplayVisible);
            }

            if (UsingH323)
            {
                // Under H.323, the separator and the export and import entries always appear, and
                // the Outlook and Lotus Notes imports depend on their config flags. Other
                // protocols show the separator only when at least one of those two imports is
                // enabled.
                MenuItemContactSeparator.Visibility = Visibility.Visible;
                MenuItemExportContactList.Visibility = Visibility.Visible;
                MenuItemImportContactList.Visibility = Visibility.Visible;

                if (SparkConfig.MicrosoftOutlookContacts)
                    MenuItemImportContactListMSOutlook.Visibility = Visibility.Visible;

                if (SparkConfig.LotusNotesContacts)
                    MenuItemImportContactListIBMLotusNotes.Visibility = Visibility.Visible;
            }
            else
            {
                if (SparkConfig.MicrosoftOutlookContacts || SparkConfig.LotusNotesContacts)
                {
                    MenuItemContactSeparator.Visibility = Visibility.Visible;

                    if (SparkConfig.MicrosoftOutlookContacts)
                        MenuItemImportContactListMSOutlook.Visibility = Visibility.Visible;

                    if (SparkConfig.LotusNotesContacts)
                        MenuItemImportContactListIBMLotusNotes.Visibility = Visibility.Visible;
                }
            }

            // The dock manager, dialpad and bridge conference control are created only while
            // dockManager is null, so repeated calls do not add the dock contents twice.
            if (dockManager == null)
            {
                DockAreas docks = new DockAreas(GridLeft, GridRight, GridBottom);
                dockManager = new DockManager(this, docks, GridMain);

                dialpad = new UserControlDialpad(dockManager);
                bridgeConference = new UserControlBridgeConference(dockManager);

                // The dialpad's saved float location is also passed to the bridge conference form.
                Point savedFloatLocation = new Point(UserConfigManager.Dialpad.FloatLocation_x, UserConfigManager.Dialpad.FloatLocation_y);
                DockContent dialPad = new DockContent(dialpad, DockPosition.BOTTOM, UserConfigManager.Dialpad.Visible, savedFloatLocation);
                dockManager.Add(dialPad);
                // The search control buttons and menu checks are set from IsShown, so they match
                // what the dock actually shows.
                SearchControl.UpdateDialpadButton(dialPad.IsShown);
                MenuItemShowDialpad.IsChecked = dialPad.IsShown;

                if (Info.EndpointManager.IsOneXpsUsed)
                {
                    // The bridge conference form is added only when IsOneXpsUsed is true, and it
                    // starts floating.
                    DockContent bridgeForm = new DockContent(bridgeConference, DockPosition.FLOAT, UserConfigManager.Conferencing.Visible, savedFloatLocation);
                    dockManager.Add(bridgeForm);
                    SearchControl.UpdateConferenceButton(bridgeForm.IsShown);
                    MenuItemBridgeConference.IsChecked = bridgeForm.IsShown;
                }

                UpdateBottomSpacer();
            }

            Utility.WriteWindowHandleToRegistry(WindowHandleTag, this);

            if (isLoggedIn == false)
            {
                // When no login has happened yet, InitialStartup runs on a new thread. Such a
                // thread is a foreground thread by default, and this method continues without
                // waiting for it.
                Thread thread = new Thread(InitialStartup);
                thread.Start();
            }
            else
            {
                //Close splash screen window.
                if (WindowSplash.GetInstance() != null)
                    WindowSplash.GetInstance().Close();

                // On an existing login, settings access and the tray menu's Open and Reset
                // Position items are enabled before EndpointLoggedIn runs.
                AllowSettingsAccess(true);

                menuItemOpen.Enabled = true;
                menuItemResetPosition.Enabled = true;
                DorlaNixLogger.LoggerInstance.LogCritical("Spark application is registered at startup.");
                EndpointLoggedIn();
            }
            
            InitializeHotKeys();

            UserActivityMonitor.Instance.UserIdleStateChanged += new EventHandler<UserIdleStateChangedEventArgs>(UserActivityMonitor_UserIdleStateChanged);
            // A non-null admin value decides both the idle timeout and enablement, whether it is
            // true or false. Only when the admin leaves EnableUserIdleTimer unset are the user's
            // own settings used. In both paths the timeout is set before the timer is enabled, and
            // a false value leaves the timer untouched.
            if (AdminConfig.IMPresence.EnableUserIdleTimer != null)
            {
                // read the configuration from the admin config
                UserActivityMonitor.Instance.UserIdleTimeout = AdminConfig.IMPresence.UserIdleTimeout;
                if (AdminConfig.IMPresence.EnableUserIdleTimer.Value == true)
                {
                    UserActivityMonitor.Instance.EnableUserIdleTimer();
                }
            }
            else
            {
                // read the configuration from the user config
                UserActivityMonitor.Instance.UserIdleTimeout = UserConfigManager.InstantMessaging.UserIdleTimeout;
                if (UserConfigManager.InstantMessaging.EnableUserIdleTimer)
                {
                    UserActivityMonitor.Instance.EnableUserIdleTimer();
                }
            }
        }

        /// <summary>
        /// Logs the message to the application log and the system log, and then shows a critical
        /// error box. The box is owned by the splash window when it exists, otherwise by this
        /// window. ExitApplication runs after WindowMessageBox.Show returns.
        /// </summary>
        private void InitializationFailure(string debugMessage)
        {
            DorlaNixLogger.LoggerInstance.LogCritical(debugMessage);
            //Write log to the system log.
            OneXCSystemLogger.LoggerInstance.LogNotice(debugMessage);
            Window mainForm = WindowSplash.GetInstance();
            if (mainForm == null)
                mainForm = this;

            WindowMessageBox.Show(mainForm, FindResource("String_TitleCriticalError").ToString(), FindResource("String_MessageGenericCriticalErrorWithShutdown").ToString(), WindowMessageBox.MessageType.STOP);
            ExitApplication();
        }
        #endregion

        /// <summary>
        /// Shows the conference join failure message owned by this window.
        /// </summary>
        private void ShowJoinError()
        {
            string header = this.FindResource("String_TitleConferenceError").ToString();
            string text = this.FindResource("String_MessageJoinFailed").ToString();
            WindowMessageBox.Show(this, header, text, WindowMessageBox.MessageType.STOP);
        }

        #region Clipboard Dial
        /// <summary>
        /// Dials the text copied to the clipboard only when wipe-to-dial is enabled, the endpoint
        /// is logged in and text is present. Otherwise nothing happens and the text is kept.
        /// </summary>
        private void ClipboardDial()
        {
            if (UserConfigManager.Features.EnableWipeToDial && endpointManager.IsLoggedIn && (String.IsNullOrEmpty(m_clipText) == false))
            {
                Open();
                Activate();
                MakeCall(m_clipText, false, "");
                // After dialing, the text is cleared and the tray menu's clipboard dial item is
                // hidden, so the same text cannot be dialed twice.
                m_clipText = "";
                cnMenu.MenuItems[CLIPB_DIAL_ITEM_INDEX].Visible = false;
            }
        }
        #endregion

        #region Process Pending Requests
        /// <summary>
        /// Replays a URI call request that was stored earlier. It goes through the same handler as
        /// live URI events, with a null sender and the last argument false, and is then cleared so
        /// it runs only once.
        /// </summary>
        private void ProcessPendingURICallRequest()
        {
            if (pendingURICallRequest != null)
            {
                uriHandler_CallRequestFromURI(null, new URIHandlerCallEventArgs(
                    pendingURICallRequest.Uri,
                    pendingURICallRequest.CallingMode,
                    pendingURICallRequest.Context,
                    false));

                pendingURICallRequest = null;
            }
        }

        /// <summary>
        /// Replays a stored URI message request through the live message handler, keeping its
        /// participants, context and prompt setting, and then clears it.
        /// </summary>
        private void ProcessPendingURIMessageRequest()
        {
            if (pendingURIMessageRequest != null)
            {
                uriHandller_MessageRequestFromURI(null, new URIHandlerMessageEventArgs(
                    pendingURIMessageRequest.Participants,
                    pendingURIMessageRequest.Context,
                    pendingURIMessageRequest.SuppressPrompt));

                pendingURIMessageRequest = null;
            }
        }
        #endregion

        /// <summary>
        /// Restores a window to the normal state, shows it and activates it. It returns false,
        /// doing nothing, only when the window is null.
        /// </summary>
        private bool ShowWindow(Window window)
        {
            if (window != null)
            {
                window.WindowState = WindowState.Normal;
                window.Show();
                window.Activate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing before the launch pad instance exists. The main window, video, call log
        /// details, contact details and IM windows are only hidden, so Open can bring them back.
        /// The dialog windows are closed.
        /// </summary>
        public static void HideAllWindows()
        {
            if (instance == null)
                return;

            instance.Visibility = Visibility.Hidden;
            if (WindowVideo.GetInstance() != null)
                WindowVideo.GetInstance().Hide();

            if (WindowAbout.GetInstance() != null)
                WindowAbout.GetInstance().Close();

            if (WindowCallLogDetails.GetInstance() != null)
                WindowCallLogDetails.GetInstance().Hide();

            if (WindowContactDetails.GetInstance() != null)
                WindowContactDetails.GetInstance().Hide();

            if (WindowStatistics.GetInstance() != null)
                WindowStatistics.GetInstance().Close();

            if (WindowDiagnosticLogging.GetInstance() != null)
                WindowDiagnosticLogging.GetInstance().Close();

            if (WindowDiagnosticLogging.GetInstance() != null)
                WindowDiagnosticLogging.GetInstance().Close();

            if (WindowFontChooser.GetInstance() != null)
                WindowFontChooser.GetInstance().Close();

            if (WindowSelectContacts.Instance != null)
                WindowSelectContacts.Instance.Close();

            if (WindowConfirmDialString.GetInstance() != null)
                WindowConfirmDialString.GetInstance().Close();

            if (WindowCallAction.GetInstance() != null)
                WindowCallAction.GetInstance().Close();

            if (WindowPhoneNumber.GetInstance() != null)
                WindowPhoneNumber.GetInstance().Close();

            if (WindowSettingsGeneral.GetInstance() != null)
                WindowSettingsGeneral.GetInstance().Close();

            if (WindowAdvancedSearch.GetInstance() != null)
                WindowAdvancedSearch.GetInstance().Close();

            if (WindowWizard.GetInstance() != null)
                WindowWizard.GetInstance().Close();

            if (instance.instantMessageWindows.Count > 0)
            {
                foreach (WindowInstantMessage inw in instance.instantMessageWindows)
                    inw.Hide();
            }
        }

        #region Call Transfer/Conference Actions
        /// <summary>
        /// Picks the call that a transfer or conference acts on. The first established call in
        /// panel order is preferred. Otherwise the first active call that is not a conference is
        /// used, and null is returned when neither exists. It reads through the static instance,
        /// which must already be set.
        /// </summary>
        public static Session.CallSessionData GetActionSourceCall()
        {
            Session.CallSessionData firstActiveCallData = null;
            Session.CallSessionData callData;

            foreach (UserControlCallAppearance callButton in instance.StackPanelCallAppearances.Children)
            {
                // The call data is read for each button but kept only for the button that matches.
                callData = callButton.GetCallData();
                if (callButton.IsEstablished())
                {
                    firstActiveCallData = callData;
                    break;
                }
            }

            if (firstActiveCallData == null)
            {
                foreach (UserControlCallAppearance callButton in instance.StackPanelCallAppearances.Children)
                {
                    callData = callButton.GetCallData();
                    if (callButton.IsActive() && (callButton.IsConference() == false))
                    {
                        firstActiveCallData = callData;
                        break;
                    }
                }
            }
            return firstActiveCallData;
        }

        /// <summary>
        /// Asks the engine, found through the service locator, to transfer using the two connection
        /// ids. Unlike Conference, it does not check for null, so both arguments must be non-null.
        /// </summary>
        public static void Transfer(Session.CallSessionData source, Session.CallSessionData target)
        {
            CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>().RequestSessionTransfer(source.connectionId, target.connectionId);
        }

        /// <summary>
        /// Joins two calls after clearing their pending dial digits, and returns early if either is
        /// null. If the target is already in a conference, the source moves into it. If only the
        /// source is, the target moves into that one. If target conferenceId is 4, source moves
        /// into 4 even when source has its own conference.
        /// </summary>
        public static void Conference(Session.CallSessionData source, Session.CallSessionData target)
        {
            if (source == null || target == null)
                return;

            target.dialDigits = "";
            source.dialDigits = "";

            if (target.conferenceId > -1)
            {
                CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>().RequestMovingSessionToConference(source.connectionId, target.conferenceId);
            }
            else if (source.conferenceId > -1)
            {
                CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>().RequestMovingSessionToConference(target.connectionId, source.conferenceId);
            }
            else
            {
                // When neither call is in a conference, both connection ids are recorded,
                // replacing any earlier pair. A new conference is then requested on the target's
                // line appearance.
                m_PendingConferenceConnectionIds.Clear();
                m_PendingConferenceConnectionIds.Add(source.connectionId);
                m_PendingConferenceConnectionIds.Add(target.connectionId);
                CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>().RequestCreateConference(target.lineAppearanceId);
            }
        }

        /// <summary>
        /// Adds a dialed number to the source call's conference. The source's dial digits are
        /// cleared even when the number turns out empty, and an empty number is only logged. The
        /// number is stored in conferenceCallOtherNumber before the protocol branch. Under neither
        /// H.323 nor SIP, nothing further happens.
        /// </summary>
        public static void Conference(Session.CallSessionData source, String otherNumber)
        {
            if (source == null)
                return;

            source.dialDigits = "";

            if (String.IsNullOrEmpty(otherNumber))
            {
                DorlaNixLogger.LoggerInstance.LogDebug("Conference number entered is empty");
                return;
            }
            
            conferenceCallOtherNumber = otherNumber;

            if (UsingH323)
            {
                // Under H.323, the source call is kept as pending. With dial string confirmation
                // enabled, the engine is asked to apply dialing rules to the number first.
                // Otherwise ConferenceCallForH323 runs at once, if the instance exists.
                callSessionDataPendingConference = source;
                if (SparkConfig.ConfirmDialStringEnabled && otherNumber != "")
                {    
                    CommonServiceLocator.ServiceLocator.Current.GetInstance<IEngine>().RequestApplyDialingRules(
                        otherNumber, false, "");                    
                } 
                else 
                {
                    if ( GetInstance() != null )
                            GetInstance().ConferenceCallForH323();
                }
            }
            else if (UsingSIP)
            {
                // Under SIP, the number is dialed as a new call, the source call's ids are
                // recorded as pending SIP conference parameters, and the conference number is then
                // cleared.
                MakeCall(conferenceCallOtherNumber, false, "");
                SetPendingSipConferenceParameters(source);
                ClearConferenceNumber();
            } 
        }

        /// <summary>
        /// Records the source call's connection, conference and line appearance ids and raises the
        /// pending flag.
        /// </summary>
        public static void SetPendingSipConferenceParameters(Session.CallSessionData source)
        {
			isPendingSipConferenceOtherNumber = true;
            previousPendingSipConnectionId = source.connectionId;
            previousPendingSipConferenceId = source.conferenceId;
            previousPendingSipLineAppearanceId = source.lineAppearanceId;
        }

        /// <summary>
        /// Resets the pending flag and uses -1 for each id to mean no value, the same sentinel
        /// Conference tests with conferenceId &gt; -1.
        /// </summary>
        public static void ResetPendingSipConferenceParameters()
        {
            isPendingSipConferenceOtherNumber = false;
            previousPendingSipConnectionId = -1;
            previousPendingSipConferenceId = -1;
            previousPendingSipLineAppearanceId = -1;
        }

        /// <summary>
        /// Without given data, the source call comes from GetActionSourceCall, and the method
        /// returns when none exists. Every other active call, told apart by connectionId, becomes a
        /// candidate for the action.
        /// </summary>
        public static void ShowCallActionWindow(Session.CallSessionData data, WindowCallAction.CallAction action)
        {
            if (data == null)
                data = GetActionSourceCall();

            if (data == null)
                return;

            ArrayList otherClientCalls = new ArrayList();
            Session.CallSessionData otherCallData;

            foreach (UserControlCallAppearance otherCallButton in instance.StackPanelCallAppearances.Children)
            {
                otherCallData = otherCallButton.GetCallData();
                if ((otherCallData.connectionId != data.connectionId) && (otherCallButton.IsActive()))
                    otherClientCalls.Add(otherCallData);
            }

            // Only one action window exists at a time. If it is already open, it is only activated
            // and keeps its earlier call data and action, and this request's data and action are
            // not applied.
            WindowCallAction window = WindowCallAction.GetInstance();
            if (window == null)
            {
                window = WindowCallAction.Create(instance);
                window.Initialize(data, otherClientCalls, action);
                window.Show();

                // After showing the new window, the video window and the new window's owner are
                // disabled, which keeps the user from acting on them from this point.
                Utility.EnableWindow(WindowVideo.GetInstance(), false);
                Utility.EnableWindow(window.Owner, false);
            }
            else
                window.Activate();
        }
        #endregion

        #region Login
        /// <summary>
        /// Flashes the login window to get attention when it exists, otherwise opens it through
        /// ShowLoginWindow.
        /// </summary>
        public void FlashLoginWindow()
        {
            if (WindowLogin.GetInstance() != null)
                Utility.StartFlashing(WindowLogin.GetInstance());
            else
                ShowLoginWindow();
        }
        #endregion
    }
}
