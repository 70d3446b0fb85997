/*
 * Handles the launch pad window's UI events: main menu and button clicks, tray icon menu items,
 * keyboard input, drag feedback, and callbacks raised by the configuration and instant message
 * managers. Many handlers toggle a child view by passing the negation of its current shown state
 * to the matching Show method. The contact import progress window is shared state held in
 * windowMessageContactsImport: while it is set, the import menu items are disabled. Closing,
 * logging out, or the progress window's own Close event each clear it and re-enable only the
 * import items allowed by H.323 use and configuration. Handlers that can be raised off the UI
 * thread test CheckAccess and re-post themselves to the Dispatcher before touching controls, and
 * KeyDown and KeyUp keep shiftKeyIsDown and controlKeyIsDown in step so keyboard digits can drive
 * the dialpad.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using Unity;
using dorlanix.Config;
using dorlanix.Log;
using dorlanix.Session;
using dorlanix.ViewModel;
using Button = Galdevia.UCA.SparkManager.Button;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowLaunchPad.xaml
    /// </summary>
    public partial class WindowLaunchPad
    {
        /// <summary>
        /// Closing from the menu first asks whether to abort a running contact import; if the user
        /// declines the confirmation the handler returns and Shutdown is never reached, so the
        /// application stays open.
        /// </summary>
        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad MenuItemClose_Click");

            if (windowMessageContactsImport != null)
            {
                if (!WindowMessageBox.Show(this, "", Utility.GetResourceString("String_LabelAbortImportContacts"), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    return;
                }
                Log.DorlaNixLogger.LoggerInstance.LogDebug("Logoff.windowMessageContactsImport = null .");
                // The abort is requested from the engine before the progress window is closed and
                // the field cleared.
                engine.RequestAbortContactsImport(false, ImportExportType.TYPE.IET_VCARD_30);
                windowMessageContactsImport.Close();
                // A null field means no import is running. The import menu items are re-enabled
                // only for sources that are active: file import under H.323, and Outlook or Lotus
                // only when their configuration flags are set.
                windowMessageContactsImport = null;
                if (UsingH323)
                {
                    MenuItemImportContactList.IsEnabled = true;
                }

                if (SparkConfig.MicrosoftOutlookContacts)
                {
                    MenuItemImportContactListMSOutlook.IsEnabled = true;
                }
                if (SparkConfig.LotusNotesContacts)
                {
                    MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
                }
                isContactsStatisticShow = false;
            }

            // Reached either when no import was running or after the user agreed to abort it.
            Shutdown();
        }

        private void MenuItemBridgeConference_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the bridge conference window by requesting the opposite of its current shown
            // state.
            ShowBridgeConferenceWindow(!IsBridgeConferenceWindowShown());
        }

        private void MenuItemLogin_Click(object sender, RoutedEventArgs e)
        {
            ShowLoginWindow();
        }

        /// <summary>
        /// Logout runs the same import abort check through InitLogout; if the user keeps the import
        /// running, Logoff is not called.
        /// </summary>
        private void MenuItemLogout_Click(object sender, RoutedEventArgs e)
        {
            DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad MenuItemLogout_Click");
            if (!InitLogout())
            {
                return;
            }
            DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad MenuItemLogout_Click Make Logoff");
            endpointManager.Logoff();
        }

        /// <summary>
        /// Returns true when logout may go ahead, either because no import progress window exists
        /// or because the user confirmed aborting it, and false when the user declined. On
        /// confirmation it performs the same cleanup as the close handler, except that
        /// isContactsStatisticShow is left unchanged. It is public, so callers outside this class
        /// can run the check before logging off.
        /// </summary>
        public bool InitLogout()
        {
            if (windowMessageContactsImport != null)
            {
                if (!WindowMessageBox.Show(this, "", Utility.GetResourceString("String_LabelAbortImportContacts"), WindowMessageBox.MessageType.CONFIRMATION))
                {
                    return false;
                }

                engine.RequestAbortContactsImport(false, ImportExportType.TYPE.IET_VCARD_30);
                windowMessageContactsImport.Close();
                windowMessageContactsImport = null;
                if (UsingH323)
                {
                    MenuItemImportContactList.IsEnabled = true;
                }
                if (SparkConfig.MicrosoftOutlookContacts)
                {
                    MenuItemImportContactListMSOutlook.IsEnabled = true;
                }
                if (SparkConfig.LotusNotesContacts)
                {
                    MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
                }
            }
            return true;
        }

        private void MenuItemShowLineDisplay_Click(object sender, RoutedEventArgs e)
        {
            ShowLineDisplay(!IsLineDisplayShown());
        }

        private void MenuItemShowDialpad_Click(object sender, RoutedEventArgs e)
        {
            ShowDialpadWindow(!IsDialpadShown());
        }

        private void MenuItemSettingsGeneral_Click(object sender, RoutedEventArgs e)
        {
            ShowGeneralSettingsWindow();
        }

        private void MenuItemStatistics_Click(object sender, RoutedEventArgs e)
        {
            ShowVideoStatisticsWindow();
        }

        private void MenuItemExportContactList_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool, so the comparison with true treats both Cancel
            // (false) and null as no export. The dialog proposes "contacts" with the .vcf
            // extension.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.FileName = "contacts";
            saveFileDialog.DefaultExt = ".vcf";
            saveFileDialog.Filter = "vCard Files (*.vcf)|*.vcf";
            bool? result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // The export is written in vCard 2.1 format to the path the user chose.
                contactsManager.ExportContacts(ImportExportType.TYPE.IET_VCARD_21, saveFileDialog.FileName);
            }
        }

        private void MenuItemImportContactList_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "vCard Files (*.vcf)|*.vcf";
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // File import uses the same vCard 2.1 type as export and only runs when the user
                // confirmed a file.
                contactsManager.ImportContacts(ImportExportType.TYPE.IET_VCARD_21, openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Outlook import builds a progress view model whose button requests an abort, keeps the
        /// progress window in windowMessageContactsImport, shows it, disables the import items, and
        /// only then starts the import. The path is an empty string because the source is not a
        /// file.
        /// </summary>
        private void MenuItemImportContactListMSOutlook_Click(object sender, RoutedEventArgs e)
        {
            WindowMessageProgressViewModel vm = new WindowMessageProgressViewModel(Utility.GetResourceString("String_LabelImportContactList"), Utility.GetResourceString("String_LabelImportContactListProcess"), true);
            // The progress window's button is wired to the view model's own abort request.
            vm.ButtonClickHandler += vm.RequestAbortImportContacts;
            windowMessageContactsImport = new WindowMessageProgress(vm);
            // When the progress view model raises Close, this lambda restores the idle state: it
            // clears the field, re-enables the allowed import items and resets
            // isContactsStatisticShow. It is attached before ImportContacts is called, so a Close
            // raised during the import already finds it in place.
            vm.Close += (sr, eArg) =>
                {
                    windowMessageContactsImport = null;
                    if (UsingH323)
                    {
                        MenuItemImportContactList.IsEnabled = true;
                    }
                    if (SparkConfig.MicrosoftOutlookContacts)
                    {
                        MenuItemImportContactListMSOutlook.IsEnabled = true;
                    }
                    if (SparkConfig.LotusNotesContacts)
                    {
                        MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
                    }
                    isContactsStatisticShow = false;
                };
            windowMessageContactsImport.Show();
            // All active import items are disabled, so a second import cannot be started while
            // windowMessageContactsImport still holds the first one.
            if (UsingH323)
            {
                MenuItemImportContactList.IsEnabled = false;                
            }
            if (SparkConfig.MicrosoftOutlookContacts)
            {
                MenuItemImportContactListMSOutlook.IsEnabled = false;
            }
            if (SparkConfig.LotusNotesContacts)
            {
                MenuItemImportContactListIBMLotusNotes.IsEnabled = false;
            }
            contactsManager.ImportContacts(ImportExportType.TYPE.IET_EXCHANGE, "");
        }

        /// <summary>
        /// Same sequence as the Outlook import; only the import type passed to ImportContacts
        /// differs.
        /// </summary>
        private void MenuItemImportContactListIBMLotusNotes_Click(object sender, RoutedEventArgs e)
        {
            WindowMessageProgressViewModel vm = new WindowMessageProgressViewModel(Utility.GetResourceString("String_LabelImportContactList"), Utility.GetResourceString("String_LabelImportContactListProcess"), true);
            vm.ButtonClickHandler += vm.RequestAbortImportContacts;
            windowMessageContactsImport = new WindowMessageProgress(vm);
            vm.Close += (sr, eArg) =>
            {
                windowMessageContactsImport = null;
                if (UsingH323)
                {
                    MenuItemImportContactList.IsEnabled = true;
                }
                if (SparkConfig.MicrosoftOutlookContacts)
                {
                    MenuItemImportContactListMSOutlook.IsEnabled = true;
                }
                if (SparkConfig.LotusNotesContacts)
                {
                    MenuItemImportContactListIBMLotusNotes.IsEnabled = true;
                }
                isContactsStatisticShow = false;
            };
            windowMessageContactsImport.Show();
            if (UsingH323)
            {
                MenuItemImportContactList.IsEnabled = false;
            }
            if (SparkConfig.MicrosoftOutlookContacts)
            {
                MenuItemImportContactListMSOutlook.IsEnabled = false;
            }
            if (SparkConfig.LotusNotesContacts)
            {
                MenuItemImportContactListIBMLotusNotes.IsEnabled = false;
            }
            contactsManager.ImportContacts(ImportExportType.TYPE.IET_LOTUS, "");
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            ShowAboutWindow(this);
        }

        private void MenuItemContactAdd_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the existing contact details window when GetInstance returns one, otherwise
            // creates it with this window as owner; on both paths LoadInfo is called with null
            // before the window is shown.
            WindowContactDetails window = WindowContactDetails.GetInstance();
            if (window == null)
            {
                window = WindowContactDetails.Create(null, this);
            }
            window.LoadInfo(null);
            window.Show();
        }

        private void MenuItemContactDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItemCallLogDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            CallLog.DeleteSelected();
        }

        private void MenuItemCallLogDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            CallLog.DeleteAll();
        }

        private void MenuItemCallLogShowNameAndNumber_Click(object sender, RoutedEventArgs e)
        {
            // Stores the negation of the menu item's current checked state and sets the matching
            // Specified flag, then saves the user configuration.
            UserConfigManager.Display.ShowCallLogEntryNameAndNumber = !MenuItemCallLogShowNameAndNumber.IsChecked;
            UserConfigManager.Display.ShowCallLogEntryNameAndNumberSpecified = true;
            UserConfigManager.Save();

            // The checked mark is set from the stored setting, so the menu always shows what was
            // saved; the call log is then refreshed to use the new display mode.
            MenuItemCallLogShowNameAndNumber.IsChecked = UserConfigManager.Display.ShowCallLogEntryNameAndNumber;

            CallLog.RefreshItems();
        }

        private void MenuItemMessagesDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            Messages.DeleteSelected();
        }

        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            // Opens the button's context menu on a normal click, anchored below the button.
            // Placement is set both on the menu and through ContextMenuService.
            ButtonMenu.ContextMenu.PlacementTarget = ButtonMenu;
            ButtonMenu.ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(ButtonMenu, PlacementMode.Bottom);
            ButtonMenu.ContextMenu.IsOpen = true;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // The close button only minimizes the window. When MinimizeToTaskTray is set the
            // window is also hidden, leaving the tray icon. The balloon tip timeout is 500
            // milliseconds.
            WindowState = WindowState.Minimized;
            if (UserConfigManager.Display.MinimizeToTaskTray)
            {
                Hide();
                if (UserConfigManager.Display.ShowBalloonTip)
                {
                    m_notifyIcon.ShowBalloonTip(500);
                }
            }
        }

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ButtonMessages_Click(object sender, RoutedEventArgs e)
        {
            ShowMessagesInbox(!IsMessagesInboxShown());
            // Opening the messages inbox also hides the clear search results button.
            WindowLaunchPadViewModel.GetInstance().IsClearSearchResultsButtonVisible = false; 
        }

        private void ButtonAdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            WindowAdvancedSearch wn = WindowAdvancedSearch.Create(this);
            wn.Show();
        }

        private void ButtonClearSearchResults_Click(object sender, RoutedEventArgs e)
        {
            // Clears contactsManager with the given three flags and empties the search text box,
            // so the search field and the results are reset together.
            contactsManager.ClearAll(false, true, false);
            SearchControl.TextBoxSearch.Clear();
        }

        private void ButtonCallLog_Click(object sender, RoutedEventArgs e)
        {
            ShowCallLogInbox(!IsCallLogInboxShown());
            WindowLaunchPadViewModel.GetInstance().IsClearSearchResultsButtonVisible = false; 
        }

        private void ButtonEmail_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ButtonChat_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ButtonContacts_Click(object sender, RoutedEventArgs e)
        {
            // Besides toggling the contacts inbox, this shows the advanced search panel and
            // recomputes the contacts list size for the new layout.
            ShowContactsInbox(!IsContactsInboxShown());
            PanelAdvancedSearch.Visibility = Visibility.Visible;
            Contacts.UpdateContactsListSize();
        }

        private void ButtonMessageWaitingIndicator_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when message access is disabled. Otherwise the configured mode decides
            // whether to dial the messaging number or open the configured application or web page
            // with the "open" verb; any other mode value takes no action.
            if (UserConfigManager.Messaging.EnableMessageAccess == false)
            {
                return;
            }

            switch (UserConfigManager.Messaging.MessageAccessMode)
            {
                case MessageAccessMode.DialNumber:
                    CallMessagingSystem();
                    break;
                case MessageAccessMode.Application:
                    Utility.Execute(UserConfigManager.Messaging.MessageAccessApplication, "open");
                    break;
                case MessageAccessMode.Webpage:
                    Utility.Execute(UserConfigManager.Messaging.MessageAccessWebPage, "open");
                    break;
            }
        }

        /// <summary>
        /// Dials the configured messaging number unless it is null or empty, or a call to it is
        /// already up. The button is disabled before the duplicate check, and the number is trimmed
        /// and normalized with Format164Number so it can be compared with existing call addresses.
        /// </summary>
        private void CallMessagingSystem()
        { 
            if(String.IsNullOrEmpty(SparkConfig.MessagingAppPhoneNumber))
            {
                return;
            }
            ButtonMessageWaitingIndicator.IsEnabled = false;
            string newMxAddress = Utility.Format164Number((SparkConfig.MessagingAppPhoneNumber).Trim());

            if (GetActiveCallsCount() > 0)
            {
                foreach (UserControlCallAppearance uc in instance.StackPanelCallAppearances.Children)
                {
                    CallSessionData mxCallData = uc.GetCallData();
                    string existingAddress = Utility.Format164Number(mxCallData.address);
                    // Each call appearance's address is normalized the same way and compared with
                    // both the new number and the last dialed one in m_sMxAddress; any match
                    // returns without placing a second call.
                    if (existingAddress.Equals(newMxAddress) || existingAddress.Equals(m_sMxAddress))
                    {
                        return;
                    }
                }
            }

            // Remembers the dialed address so later clicks also match a call placed to a
            // previously configured number.
            m_sMxAddress = newMxAddress;
            MakeCall(newMxAddress, false, "");
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            Contacts.UpdateContactsListSize();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes resize the contacts list; width-only changes are ignored.
            if (e.HeightChanged)
            {
                Contacts.UpdateContactsListSize();
            }            
        }

        private void menuItemSettings_Click(object sender, EventArgs e)
        {
            // Tray menu handlers take plain EventArgs and may run on a thread other than the
            // window's. When CheckAccess fails, the same handler is queued asynchronously on the
            // Dispatcher with the same arguments and this call returns.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler(menuItemSettings_Click), sender, e);
                return;
            }
            ShowGeneralSettingsWindow();
        }

        private void menuItemResetSettings_Click(object sender, EventArgs e)
        {
            // Resets the launch pad and video window positions when those windows exist, then
            // saves a Position whose Height, Width, Left and Top are all -1, set by the chained
            // assignment, for both windows.
            if (WindowLaunchPad.GetInstance() != null)
            {
                WindowLaunchPad.GetInstance().ResetWindowPosition();
            }

            if (WindowVideo.GetInstance() != null)
            {
                WindowVideo.GetInstance().ResetWindowPosition();
            }
            var pos = new Position();
            pos.Height = pos.Width = pos.Left = pos.Top = -1;
            UserConfigManager.Display.MainWindowPosition = pos;
            UserConfigManager.Video.WindowPosition = pos;
            UserConfigManager.Save();
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler(menuItemAbout_Click), sender, e);
                return;
            }

            // If no About window exists yet, it is created owned by the login window when that
            // exists, otherwise by the launch pad. If neither exists, none is created here;
            // ShowAboutWindow is still called afterwards.
            WindowAbout window = WindowAbout.GetInstance();
            if (window == null)
            {
                Window owner = WindowLogin.GetInstance();

                if (owner == null)
                {
                    owner = WindowLaunchPad.GetInstance();
                }

                if (owner != null)
                {
                    WindowAbout.Create(owner, endpointManager);
                }
            }

            ShowAboutWindow(this);
        }

        private void menuItemOpen_Click(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler(menuItemOpen_Click), sender, e);
                return;
            }

            Open(true);
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler(menuItemExit_Click), sender, e);
                return;
            }

            DorlaNixLogger.LoggerInstance.LogError("WindowLaunchPad menuItemExit_Click");
            Shutdown();
        }

        private void m_notifyIcon_DoubleClick(Object sender, EventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EventHandler(m_notifyIcon_DoubleClick), sender, e);
                return;
            }
            
            // Double-clicking the tray icon reopens the window through the same Open(true) call
            // used by the tray Open item.
            Open(true);
        }

        private void Window_Closed(Object sender, EventArgs e)
        {
            // The tray icon is disposed and the field set to null, so a repeated Closed call skips
            // disposal; hot key listening is then stopped.
            if (m_notifyIcon != null)
            {
                m_notifyIcon.Dispose();
                m_notifyIcon = null;
            }
            HotKeys.HotKeysManager.GetInstance().DisableListening();
        }


        private void ButtonConference_Click(object sender, RoutedEventArgs e)
        {
            QuickConference();
        }

        private void ButtonDrop_Click(object sender, RoutedEventArgs e)
        {
            // Drops a participant from the active conference, passing an empty string as the
            // second argument; nothing happens when GetActiveConference returns null.
            CallSessionData callData = GetActiveConference();
            if (callData != null)
            {
                engine.RequestDropParticipant(callData.conferenceId, "");
            }
        }

        /// <summary>
        /// The audio player is closed and the window position and inbox size are saved on every
        /// close attempt, including ones that are then cancelled. Only when m_bShuttingDown is set
        /// is the close allowed to finish; otherwise the window stays open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Media.AudioPlayer.Close();
            UserConfigManager.Display.MainWindowPosition = Utility.CreateStartupPosition(this);
            UserConfigManager.Display.InboxHeight = Resizer.Height;
            UserConfigManager.Display.InboxWidth = Resizer.Width;
            UserConfigManager.Save();

            if (!m_bShuttingDown)
            {
                e.Cancel = true;
            }
            Utility.ActivateOwner(this);

        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens help for this window. Alt combinations arrive with the real key in
            // SystemKey, so Alt+F4 is caught there, marked handled and turned into a full
            // Shutdown.
            if (e.Key == Key.F1)
            {
                Help.Content.Open(Help.ID.Window_LaunchPad);
            }
            // shutdown the application
            else if (e.SystemKey == Key.F4 && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
                Shutdown();
            }
            else if ((e.Key == Key.LeftShift) || (e.Key == Key.RightShift))
            {
                // Shift and Ctrl state is kept in fields because later keys test it, and KeyUp
                // clears it again.
                shiftKeyIsDown = e.IsDown;
                e.Handled = true;
            }
            else if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                controlKeyIsDown = e.IsDown;
                e.Handled = true;
            }
            else if (e.Key == Key.D && controlKeyIsDown)
            {
                ShowDialpadWindow(!IsDialpadShown());
            }
            else if (!SearchControl.TextBoxSearch.IsKeyboardFocused &&
                !TextBoxNote.IsKeyboardFocused &&
                bridgeConference != null &&
                !bridgeConference.IsKeyboardFocusWithin)
            {
                switch (e.Key)
                {
                    case Key.D0: case Key.NumPad0:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_0);
                        e.Handled = true;
                        break;

                    case Key.D1: case Key.NumPad1:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_1);
                        e.Handled = true;
                        break;

                    case Key.D2: case Key.NumPad2:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_2);
                        e.Handled = true;
                        break;

                    case Key.D3: case Key.NumPad3:
                        // Shift+3 sends pound and Shift+8 sends asterisk, matching where those
                        // symbols sit on a US keyboard; without Shift the plain digit is sent.
                        if (shiftKeyIsDown)
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_POUND);
                        }
                        else
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_3);
                        }
                        e.Handled = true;
                        break;

                    case Key.D4: case Key.NumPad4:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_4);
                        e.Handled = true;
                        break;

                    case Key.D5: case Key.NumPad5:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_5);
                        e.Handled = true;
                        break;

                    case Key.D6: case Key.NumPad6:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_6);
                        e.Handled = true;
                        break;

                    case Key.D7: case Key.NumPad7:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_7);
                        e.Handled = true;
                        break;

                    case Key.D8: case Key.NumPad8:
                        if (shiftKeyIsDown)
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_ASTERISK);
                        }
                        else
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_8);
                        }
                        e.Handled = true;
                        break;

                    case Key.D9: case Key.NumPad9:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_9);
                        e.Handled = true;
                        break;

                    // The numeric keypad's multiply key sends asterisk directly.
                    case Key.Multiply:
                        dialpad.Numberpad.PressButton(Button.TYPE.NUM_ASTERISK);
                        e.Handled = true;
                        break;
                    default:
                        // Any other key is converted to its character and sends pound or asterisk
                        // when it is one of those. Every other key in this branch is still marked
                        // handled, so letters typed while it applies do not reach other handlers.
                        char digit = KeyConverter.GetCharacterFromKeyPressed(e.Key);
                        if (digit.ToString().Contains("#"))
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_POUND);
                        }
                        else if (digit.ToString().Contains("*"))
                        {
                            dialpad.Numberpad.PressButton(Button.TYPE.NUM_ASTERISK);
                        }
                        e.Handled = true;
                        break;
                }
            }
            
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // IsDown is false on key up, so releasing Shift or Ctrl clears the flag set in
            // Window_KeyDown.
            if ((e.Key == Key.LeftShift) || (e.Key == Key.RightShift))
            {
                shiftKeyIsDown = e.IsDown;
            }
            else if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                controlKeyIsDown = e.IsDown;
            }
        }

        private void ListViewCallLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCallLogMenu();
        }

        private void ListViewMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateMessagesMenu();
        }

        private void MenuItemHelpContents_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(Help.ID.Window_LaunchPad);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Once content is rendered, the window size is adjusted first and the position
            // validated after that.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Turns off the default drag cursors for drags from this window.
            e.UseDefaultCursors = false;
            e.Handled = true;
        }

        private void Window_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (dragAdorner != null)
            {
                // Keeps the drag adorner at the pointer position, measured relative to dragScope.
                dragAdorner.LeftOffset = e.GetPosition(dragScope).X;
                dragAdorner.TopOffset = e.GetPosition(dragScope).Y;
            }
        }

        private void Window_DragLeave(object sender, DragEventArgs e)
        {
            // Only a leave raised by dragScope itself, with the pointer outside its content
            // bounds, counts as leaving; leave events from child elements are ignored.
            if (e.OriginalSource == dragScope)
            {
                System.Windows.Point p = e.GetPosition(dragScope);
                Rect r = VisualTreeHelper.GetContentBounds(dragScope);
                if (!r.Contains(p))
                {
                    dragHasLeftScope = true;
                    e.Handled = true;
                }
            }
        }

        private void Window_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Once the pointer has left the scope, the drag is cancelled at the next query. The
            // flag is not reset in this handler.
            if (dragHasLeftScope)
            {
                e.Action = DragAction.Cancel;
                e.Handled = true;
            }
        }

        private void TextBoxNote_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return in the note box moves focus to the presence button.
            if (e.Key == Key.Return)
            {
                PresenceSettings.ButtonPresence.Focus();
            }
        }

        private void SparkConfig_SettingsInitialized(ConfigurationEventArgs e)
        {
	    // A null argument is ignored. Calls from other threads are marshaled with Invoke, which
	    // blocks the caller until the handler has run on the UI thread.
	    if (e != null)
            {
                DorlaNixLogger.LoggerInstance.LogError("NOT ERROR: Check that type of param is ConfigurationEventArgs: {0}.", e.GetType().ToString());
                if (!CheckAccess())
                {
                    Dispatcher.Invoke(new Galdevia.UCA.SparkManager.Configuration.SettingsInitializedEvent(SparkConfig_SettingsInitialized), new[] { e });
                    DorlaNixLogger.LoggerInstance.LogError("NOT ERROR: Check that exception was not happened.");
                    return;
                }

                // Acts only before initialization is complete. Success logs the installed features
                // and then starts the audio manager; any other return code goes to
                // InitializationFailure.
                if (!initialized)
                {
                    if (e.ReturnCode == ReturnCode.SUCCESS)
                    {
                        DorlaNixLogger.LoggerInstance.LogDebug("Spark configuration initialized.");
                        LogInstalledFeatures();

                        DorlaNixLogger.LoggerInstance.LogDebug("Initializing audio devices.");
                        InitializeAudioManager();
                    }
                    else
                    {
                        InitializationFailure("Failed to initialize Spark configuration.");
                    }
                }
            }
        }

        private void SparkConfig_SettingsUpdated()
        {
            DorlaNixLogger.LoggerInstance.LogError("NOT ERROR: Check that exception won't happened in Invoke.");
            // Unlike the initialized handler, this one re-posts asynchronously with BeginInvoke,
            // and it re-initializes video only after startup is complete.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Galdevia.UCA.SparkManager.Configuration.SettingsUpdatedEvent(SparkConfig_SettingsUpdated));
                DorlaNixLogger.LoggerInstance.LogError("NOT ERROR: Check that exception was not happened.");
                return;
            }

            if (initialized)
            {
                InitializeVideo();
            }
        }

        private void SparkConfig_SettingsCommitted(ConfigurationEventArgs e)
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Galdevia.UCA.SparkManager.Configuration.SettingsCommittedEvent(SparkConfig_SettingsCommitted), new[] { e });
                return;
            }

            if (initialized)
            {
                // Shows the Outlook and Lotus import items according to their configuration flags.
                // The separator is shown when at least one of the four contact import or export
                // items is visible; for example, with both flags off and both file items
                // collapsed, it is collapsed too.
                MenuItemImportContactListMSOutlook.Visibility = SparkConfig.MicrosoftOutlookContacts ? Visibility.Visible : Visibility.Collapsed;
                MenuItemImportContactListIBMLotusNotes.Visibility = SparkConfig.LotusNotesContacts ? Visibility.Visible : Visibility.Collapsed;
                if(MenuItemImportContactListMSOutlook.Visibility == Visibility.Visible ||
                    MenuItemImportContactListIBMLotusNotes.Visibility == Visibility.Visible ||
                    MenuItemExportContactList.Visibility == Visibility.Visible ||
                    MenuItemImportContactList.Visibility == Visibility.Visible)
                {
                    MenuItemContactSeparator.Visibility = Visibility.Visible;
                }
                else
                {
                    MenuItemContactSeparator.Visibility = Visibility.Collapsed;
                }

                // Advanced search is enabled when either the search directory or Lotus contacts is
                // configured.
                if (SparkConfig.GaldeviaSearchDirectory || SparkConfig.LotusNotesContacts)
                {
                    viewModel.IsAdvancedSearchEnabled = true;
                }
                else
                {
                    viewModel.IsAdvancedSearchEnabled = false;
                }
            }
        }

        private void InstantMessageManager_InstantMessageLogin(string userName)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Info.InstantMessageLoginEvent(InstantMessageManager_InstantMessageLogin), new object[] { userName });
                return;
            }

            //Remove by type prior selected type due to offline failover scenarios
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_RESTORED);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_DISCONNECTED);
            viewModel.RemoveNotificationsByType(UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_LOST);
            // A restored-connection notice is shown only if a failure was recorded earlier; the
            // flag is then cleared, so each failure produces at most one notice.
            if (imConnectionFailed)
            {
                string notificationText = Utility.GetResourceString("String_LabelIMRestored");
                string imServiceLabel = this.FindResource("String_LabelIMService").ToString();
                viewModel.AddSmallSizedNotification(imServiceLabel, notificationText, UserControlNotificationViewModel.NotificationTypes.IM_CONNECT_RESTORED);
                imConnectionFailed = false;
            }

            // Pending URI message requests are processed only after login, once the notifications
            // above have been updated.
            ProcessPendingURIMessageRequest();
        }

        private void instantMesssageManager_InstantMessageSessionCreated(Info.InstantMessageSession session)
        {
            if (!CheckAccess())
            {
                Dispatcher.Invoke(new Info.InstantMessageSessionCreatedEvent(instantMesssageManager_InstantMessageSessionCreated), new object[] { session });
                return;
            }

            // Each new session gets its own window, built with the presence manager from the
            // service locator, and is added to the shared list under instantMsgWindowsLock.
            WindowInstantMessage window = new WindowInstantMessage(session, ServiceLocator.Current.GetInstance<Info.Presence.IPresenceManager>());
            lock (instantMsgWindowsLock)
            {
                instantMessageWindows.Add(window);
            }
            // Incoming sessions open minimized and without activation, so they do not take focus
            // from the current window.
            if (session.Incoming)
            {
                window.ShowActivated = false;
                window.WindowState = WindowState.Minimized;
            }
            window.Show();
        }

		private void instantMesssageManager_InstantMessageSessionEnded(Info.InstantMessageSession session)
        {
            // Sessions ended by the remote side return here and leave their window in the list.
            if(session.IsEndedRemotely == true)
            {
                return;
            }

            WindowInstantMessage window;
            lock (instantMsgWindowsLock)
            {
                window = null;
                // Finds the window whose SessionId matches and removes it from the list while the
                // lock is held; the window itself is not closed here. When nothing matches, Remove
                // is called with null.
                foreach (WindowInstantMessage w in instantMessageWindows)
                {
                    if (w.SessionId.Equals(session.SessionId))
                    {
                        window = w;
                        break;
                    }
                }

                instantMessageWindows.Remove(window);
            }
        }
    }
}
