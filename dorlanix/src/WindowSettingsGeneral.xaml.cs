/*
 * Runs a single-instance settings dialog that edits the launch pad's shared configuration object
 * inside a transaction. The transaction is begun in the constructor and either committed by OK or
 * rolled back by Close or Cancel. A list box picks which of many settings user controls is shown,
 * and that same visibility decides the help topic and the discovery category. On load, list items
 * are hidden or disabled from admin configuration, login state and the portal manager's feature
 * flags, and the manager's login and logoff events keep the enabled state current while the window
 * is open. OK validates, asks each panel to save, gathers whether a restart or logoff is needed,
 * commits, persists user configuration and may shut the launch pad down; closing clears the static
 * instance so Create builds a new window.
 */
using dorlanix.Config;
using dorlanix.Controls;
using dorlanix.Help;
using dorlanix.Info;
using Galdevia.UCA.SparkManager;
using Galdevia.UCA.SparkManager.Helpers;
using dorlanix.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace dorlanix
{
  public partial class WindowSettingsGeneral : System.Windows.Window
  {
    /// <summary>
    /// The one open window, set by Create and cleared in Window_Closed, so GetInstance returns null
    /// whenever no settings window is open.
    /// </summary>
    static WindowSettingsGeneral instance;

    /// <summary>
    /// Private, so windows come only through Create. InitializeComponent must run first because the
    /// following lines use named child controls. The BeginTransaction here is paired with exactly
    /// one CommitTransaction in ButtonOk_Click or one RollBackTransaction in ButtonClose_Click or
    /// ButtonCancel_Click.
    /// </summary>
    WindowSettingsGeneral()
    {
      InitializeComponent();

      SettingsPhone.ProtocolChangedEvent += ModeChangedEventHandler;
      SettingsPortal.OneXpsEnabledOrDisabledEvent += ModeChangedEventHandler;

      DataContext = WindowLaunchPad.SparkConfig;

      WindowLaunchPad.SparkConfig.BeginTransaction();

      OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

      // The manager may be absent, so events are hooked only when it exists; Window_Closing
      // removes them under the same check so the manager stops calling into this window once it
      // closes.
      if (oneXpsManager != null)
      {
        oneXpsManager.LoginStatusUpdated += new OneXpsManager.LoginStatusEventHandler(oneXpsManager_LoginStatusUpdated);
        oneXpsManager.LogoffStatusUpdated += new OneXpsManager.LogoffStatusEventHandler(oneXpsManager_LogoffStatusUpdated);
        oneXpsManager.UnexpectedLogoffOccurred += new OneXpsManager.UnexpectedLogoffEventHandler(oneXpsManager_UnexpectedLogoffOccurred);
      }
    }

    /// <summary>
    /// Treats a missing endpoint manager as logged out, so in that case VerifySettings leaves the
    /// phone and network pages editable.
    /// </summary>
    private bool IsLoggedIn
    {
      get
      {
        EndpointManager endpointManager = EndpointManager.GetInstance();
        return ((endpointManager != null) && (endpointManager.IsLoggedIn));
      }
    }

    /// <summary>
    /// Only returns the current window, possibly null, and never creates one.
    /// </summary>
    public static WindowSettingsGeneral GetInstance()
    {
      return (instance);
    }

    /// <summary>
    /// Owner and centring are applied only when the window is first built; a later call with a
    /// different owner returns the existing window with its first owner unchanged.
    /// </summary>
    public static WindowSettingsGeneral Create(Window owner)
    {
      if (instance == null)
      {
        instance = new WindowSettingsGeneral();
        instance.Owner = owner;
        instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      }
      return (instance);
    }

    /// <summary>
    /// Lets other code refresh the editing lock after a login change; it refreshes only the phone,
    /// network and discover controls, not the portal-driven list item enabling done by
    /// VerifyOneXpsSettingsAccess.
    /// </summary>
    public void LoginStateChanged()
    {
      VerifySettings();
    }

    /// <summary>
    /// Runs its checks in a fixed order and stops at the first failure, showing an alert and
    /// focusing the offending text box. Returns true only when every applicable check passes, and
    /// ButtonOk_Click saves nothing until it does.
    /// </summary>
    private bool ValidateSettings()
    {
      // An invalid directory result matters only while the "other" item is selected in the IM
      // handle combo box; with any other selection it is ignored.
      if (!SettingsDirectory.ValidateSettings() && (SettingsDirectory.ComboBoxIMHandle.SelectedItem == SettingsDirectory.ComboBoxItemOther))
      {
        WindowMessageBox.Show(this, "", FindResource("String_MessageLDAP_InvalidAttrName").ToString(), WindowMessageBox.MessageType.ALERT);
        SettingsDirectory.TextBoxAttributeName.Focus();
        return (false);
      }
      if (!SettingsOutgoingCalls.ValidateSettings())
      {
        // Selecting the list item raises ListBoxSettings_SelectionChanged, which makes the
        // matching page visible so the following Focus call lands on a shown text box.
        ListBoxSettings.SelectedItem = ListBoxItemOutgoingCalls;
        WindowMessageBox.Show(this, FindResource("String_TitleInvalidNumber").ToString(), FindResource("String_MessageInvalidNumber").ToString(), WindowMessageBox.MessageType.ALERT);
        SettingsOutgoingCalls.TextBoxEmergencyPhoneNumber.Focus();
        return (false);
      }

      OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

      // Conference and messaging pages are validated only when the manager exists, is in use and
      // is logged in, which is the same condition ButtonOk_Click uses before saving those pages.
      if ((oneXpsManager != null) && (EndpointManager.IsOneXpsUsed) && (oneXpsManager.IsLoggedIn))
      {
        // Each page is checked only when its feature flag on the manager is set, so a disabled
        // feature never blocks OK.
        if (oneXpsManager.IsConferenceControlEnable)
        {
          if (!SettingsConference.ValidateSettings())
          {
            ListBoxSettings.SelectedItem = ListBoxItemSettingsConference;
            WindowMessageBox.Show(this, FindResource("String_TitleConferenceDisplayNameError").ToString(), FindResource("String_MessageEmptyDisplayName").ToString(), WindowMessageBox.MessageType.ALERT);
            SettingsConference.TextBoxDisplayName.Focus();
            return (false);
          }
        }

        if (oneXpsManager.IsVoiceMessagingEnable)
        {
          if (!SettingsMessaging.ValidateSettings())
          {
            ListBoxSettings.SelectedItem = ListBoxItemMessaging;
            WindowMessageBox.Show(this, FindResource("String_TitleMessagaingDisplayNameError").ToString(), FindResource("String_MessageEmptyDisplayName").ToString(), WindowMessageBox.MessageType.ALERT);
            SettingsMessaging.TextBoxDisplayName.Focus();
            return (false);
          }
        }
      }
      return (true);
    }

    /// <summary>
    /// Computes one allow flag and applies all item enabling on the window's thread through
    /// Dispatcher.Invoke, because it is called both from Window_Loaded and from the manager's event
    /// handlers below.
    /// </summary>
    private void VerifyOneXpsSettingsAccess()
    {
      bool allow = true;
      OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

      // Access is withheld only when the portal is in use and not logged in; when it is not in
      // use, allow stays true.
      if ((oneXpsManager != null) && (EndpointManager.IsOneXpsUsed) && (!oneXpsManager.IsLoggedIn))
      {
        allow = false;
      }

      Dispatcher.Invoke(new Action(delegate()
      {
        ListBoxItemPhoneNumbers.IsEnabled = allow;
        ListBoxItemCallHandling.IsEnabled = allow;
        // Feature items need both their manager flag and allow; for example, with the portal in
        // use and logged out, conference stays disabled even when its flag is set.
        ListBoxItemSettingsConference.IsEnabled = (oneXpsManager.IsConferenceControlEnable && allow);

        // Without the portal, messaging is always enabled, while conference and mobile still
        // follow the manager's flags.
        if (EndpointManager.IsOneXpsUsed == false)
        {
          ListBoxItemMessaging.IsEnabled = true;
        }
        else
        {
          ListBoxItemMessaging.IsEnabled = (oneXpsManager.IsVoiceMessagingEnable && allow);
        }

        ListBoxItemMobile.IsEnabled = (oneXpsManager.IsMobileResourceEnable && allow);
      }));
    }

    /// <summary>
    /// Editing of the phone and network pages and the discover button is allowed only while logged
    /// out; logging in locks all three.
    /// </summary>
    private void VerifySettings()
    {
      bool allowEditing = (IsLoggedIn == false);

      SettingsPhone.AllowEditing(allowEditing);
      SettingsNetwork.AllowEditing(allowEditing);
      // Sets IsEnabled only; the button's Visibility is managed separately in
      // ListBoxSettings_SelectionChanged, so both must allow it for the button to be usable.
      ButtonDiscover.IsEnabled = allowEditing;
    }

    /// <summary>
    /// Picks the help topic from the visible page in a fixed priority order where the first match
    /// wins; the generic settings topic stays when no branch matches.
    /// </summary>
    private void OpenHelp()
    {
      ID helpID = ID.Window_GeneralSettings;

      // Phone and Audio are tested by their Visibility property, while the later pages use
      // IsVisible, which is true only when the element and all its ancestors are actually
      // displayed.
      if (SettingsPhone.Visibility == Visibility.Visible)
      {
        helpID = ID.Window_GeneralSettings_Telephony;
      }
      else if (SettingsAudio.Visibility == Visibility.Visible)
      {
        // Within the audio page the topic depends on which tab is selected, so the advanced tab
        // gets its own topic.
        if (SettingsAudio.TabItemAdvanced.IsSelected)
        {
          helpID = ID.Window_GeneralSettings_Audio_Advanced;
        }
        else
        {
          helpID = ID.Window_GeneralSettings_Audio;
        }
      }
      else if (SettingsDialingRules.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_DialingRules;
      }
      else if (SettingsPortal.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Login;
      }
      else if (SettingsCallHandling.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_CallHandling;
      }
      else if (SettingsDirectory.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_PublicDirectory;
      }
      else if (SettingsIM.IsVisible && SettingsIM.SettingsControl.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_IMandPresence;
      }
      else if (SettingsIM.IsVisible && SettingsIM.PreferencesControl.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_IMandPresence_Preferences_Tab;
      }
      else if (SettingsPreferences.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Preferences;
      }
      else if (SettingsDesktopIntegration.IsVisible)
      {
        helpID = ID.Window_Desktop_Integration;
      }
      else if (SettingsMessaging.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Messaging;
      }
      else if (SettingsAdvanced.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Advanced;
      }
      else if (SettingsOutgoingCalls.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Outgoing_Calls;
      }
      else if (SettingsPhoneNumbers.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Phone_Numbers;
      }
      else if (SettingsConference.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Conference;
      }
      else if (SettingsMobile.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Mobile;
      }
      else if (SettingsNetwork.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Network;
      }
      else if (SettingsVideo.IsVisible)
      {
        // Video first takes its generic topic and then refines it by whichever sub-page is
        // displayed, keeping the generic one if none is.
        helpID = ID.Window_VideoSettings;
        if (SettingsVideo.SettingsVideoGeneral.IsVisible)
        {
          helpID = ID.Window_VideoSettings_General;
        }
        else if (SettingsVideo.SettingsVideoAdvanced.IsVisible)
        {
          helpID = ID.Window_VideoSettings_Advanced;
        }
        else if (SettingsVideo.SettingsVideoAdmin.IsVisible)
        {
          helpID = ID.Window_VideoSettings_Administration;
        }
      }
      else if (SettingsPrivateCall.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_PersonalCall;
      }
      else if (SettingsSecurity.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Security;
      }
      else if (SettingsIM.AccessControl.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_IM_Presence_Access_Control;
      }
      else if (SettingsHotKeys.IsVisible)
      {
        helpID = ID.Window_GeneralSettings_Hot_Keys;
      }
      else if (SettingsCallJournaling.IsVisible)
      {
        helpID = ID.Window_Offline_Call_Journaling;
      }

      Help.Content.Open(helpID);
    }

    /// <summary>
    /// Sets enabling first, then list item visibility. The admin UISettings checks come last so
    /// they can hide items shown by earlier checks; for example, with the portal in use and
    /// ShowMobileTab false, Mobile is shown at the protocol check and then collapsed again.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      VerifySettings();
      VerifyOneXpsSettingsAccess();

      // Comparing with != true hides the item unless the setting is exactly true.
      if (Config.AdminConfig.InstallConfig.EnablePrivateCall != true)
      {
        ListBoxItemPrivateCall.Visibility = Visibility.Collapsed;
      }
      // The only place here that can make the portal item visible; ShowLoginTab below can still
      // collapse it afterwards.
      ListBoxItemPortal.Visibility = WindowLaunchPad.SparkConfig.EnableOneXPortal ? Visibility.Visible : Visibility.Collapsed;
      if (MachineData.EnableAudioDebug)
      {
        ListBoxItemAudioCodecs.Visibility = Visibility.Visible;
      }
      else
      {
        ListBoxItemAudioCodecs.Visibility = Visibility.Collapsed;        
      }
      // Only the value 0 hides dialing rules; any other value leaves the item at its XAML
      // visibility.
      if (WindowLaunchPad.SparkConfig.EnableDialingRules == 0)
      {
        ListBoxItemDialingRules.Visibility = Visibility.Collapsed;
      }
      // These items are made visible only when the portal is in use; otherwise they keep their
      // XAML visibility.
      if (EndpointManager.IsOneXpsUsed)
      {
        ListBoxItemCallHandling.Visibility = Visibility.Visible;
        ListBoxItemSettingsConference.Visibility = Visibility.Visible;
        ListBoxItemMobile.Visibility = Visibility.Visible;
      }
      // Call journaling is hidden with SIP or with the portal; in every other case it keeps its
      // XAML visibility.
      if (WindowLaunchPad.UsingSIP || EndpointManager.IsOneXpsUsed)
      {
        ListBoxItemCallJournaling.Visibility = Visibility.Collapsed;        
      }

      // AdminConfig.UISettings
      if (AdminConfig.UISettings.ShowLoginTab == false)
      {
        ListBoxItemPortal.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowMessagingTab == false)
      {
        ListBoxItemMessaging.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowConferenceTab == false)
      {
        ListBoxItemSettingsConference.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowMobileTab == false)
      {
        ListBoxItemMobile.Visibility = Visibility.Collapsed;
      }
      // IM is hidden either on TCP transport or when all three IM-related tabs are turned off;
      // without TCP, one enabled tab is enough to keep it.
      if (EndpointManager.UsingTCPTransport() || ((AdminConfig.UISettings.ShowIMSettingsTab == false) && (AdminConfig.UISettings.ShowIMPreferencesTab == false) && (AdminConfig.UISettings.ShowPresenceACLTab == false)))
      {
        ListBoxItemInstantMessaging.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowSecurityTab == false)
      {
        ListBoxItemSecurity.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowOutgoingCallsTab == false)
      {
        ListBoxItemOutgoingCalls.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowPhoneNumbersTab == false)
      {
        ListBoxItemPhoneNumbers.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowVideoTab == false)
      {
        ListBoxItemVideo.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowPublicDirectoryTab == false)
      {
        ListBoxItemDirectory.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowPreferencesTab == false)
      {
        ListBoxItemPreferences.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowDesktopIntegrationTab == false)
      {
        ListBoxItemDesktopIntegration.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowNetworkTab == false)
      {
        ListBoxItemNetwork.Visibility = Visibility.Collapsed;
      }
      if (AdminConfig.UISettings.ShowAdvancedTab == false)
      {
        ListBoxItemAdvanced.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Sizing and position are adjusted after content is rendered, when the window's actual sizes
    /// are known.
    /// </summary>
    private void Window_ContentRendered(object sender, EventArgs e)
    {
      WindowUtility.AdjustContentSize(this);
      WindowUtility.ValidateWindowPosition(this);
    }

    /// <summary>
    /// Clearing the instance lets Create build a new window next time, since a closed WPF window
    /// cannot be shown again.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      instance = null;
    }

    /// <summary>
    /// A new delegate for the same method on this window equals the one added in the constructor,
    /// so these removals detach the handlers. The SMS unsubscribe runs only when the manager
    /// exists. Activating the owner returns focus to it as this window closes.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

      if (oneXpsManager != null)
      {
        oneXpsManager.LoginStatusUpdated -= new OneXpsManager.LoginStatusEventHandler(oneXpsManager_LoginStatusUpdated);
        oneXpsManager.LogoffStatusUpdated -= new OneXpsManager.LogoffStatusEventHandler(oneXpsManager_LogoffStatusUpdated);
        oneXpsManager.UnexpectedLogoffOccurred -= new OneXpsManager.UnexpectedLogoffEventHandler(oneXpsManager_UnexpectedLogoffOccurred);
        SettingsMobile.UnSubcribeSMSEvent();
      }

      Utility.ActivateOwner(this);
    }

    /// <summary>
    /// F1 gives the same topic as the help button, chosen from the page shown at the time.
    /// </summary>
    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.F1)
        OpenHelp();
    }

    /// <summary>
    /// Discards edits: audio changes are cancelled, the configuration transaction is rolled back,
    /// and panels holding their own state are reset before closing.
    /// </summary>
    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {     
      SettingsAudio.CancelSettings();
      WindowLaunchPad.SparkConfig.RollBackTransaction();
      ResetSettings();
      Close();
    }

    /// <summary>
    /// Saves run in a fixed order; Phone is saved first and can flag a restart before any
    /// portal-dependent page is saved.
    /// </summary>
    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
      // When validation fails, the window stays open with its edits and its transaction, so the
      // next OK commits them.
      if (ValidateSettings() == false)
      {
        return;
      }

      bool restartRequired = false;
      bool logoffRequired = false;

      // A true result from this and the later restart checks means the change needs a restart;
      // restartRequired becomes true if any of them returns true.
      if (SettingsPhone.SaveSettings())
      {
        restartRequired = true;
      }

      OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

      // Same condition as in ValidateSettings. The conference result is ignored, but a failed
      // mobile or call handling save returns with the window open and the transaction uncommitted,
      // after Phone has already been saved; for call handling the ring phone numbers are reloaded
      // first.
      if ((oneXpsManager != null) && (EndpointManager.IsOneXpsUsed) && (oneXpsManager.IsLoggedIn))
      {
        SettingsConference.SaveSettings();
        if (!SettingsMobile.SaveSettings())
        {          
          return;
        }

        if (!SettingsCallHandling.SaveSettings())
        {
          SettingsCallHandling.LoadRingPhoneNumbers();
          return;
        }
      }

      // Messaging is saved whether or not the portal is logged in, unlike its validation.
      SettingsMessaging.SaveSettings();

      // For outgoing calls, true means a logoff is needed rather than a restart.
      if (SettingsOutgoingCalls.SaveSettings())
      {
        logoffRequired = true;
      }

      SettingsDialingRules.SaveSettings();
      SettingsAudio.SaveSettings();
       
      // The portal page is saved only when the portal is enabled in the configuration, so its
      // restart flag cannot be raised otherwise.
      if (WindowLaunchPad.SparkConfig.EnableOneXPortal)
      {
        if (SettingsPortal.SaveSettings())
        {
          restartRequired = true;
        }
      }
      
      SettingsDirectory.SaveSettings();

      if (SettingsSecurity.SaveSettings())
      {
        restartRequired = true;
      }

      if (SettingsPreferences.SaveSettings())
      {
        restartRequired = true;
      }

      if (SettingsDesktopIntegration.SaveSettings())
      {
        restartRequired = true;
      }

      if (SettingsAdvanced.SaveSettings())
      {
        restartRequired = true;
      }

      if (SettingsNetwork.SaveSettings())
      {
        restartRequired = true;
      }
            
      if (SettingsIM.SaveSettings())
      {
        restartRequired = true;
      }

      SettingsHotKeys.SaveSettings();
      SettingsPrivateCall.SaveSettings();
      SettingsCallJournaling.SaveSettings();

      // A restart takes priority: when both restart and logoff are needed only the restart prompt
      // appears, and declining it shows no logoff alert either. restartFlag is set only when the
      // user confirms.
      if (restartRequired)
      {
        if (WindowMessageBox.Show(this, FindResource("String_LabelRestartRequired").ToString(), FindResource("String_MessageSettingsChangeRequiresRestart").ToString(), WindowMessageBox.MessageType.CONFIRMATION) == true)
        {
          WindowLaunchPad.restartFlag = true;
        }
      }
      else if (logoffRequired == true)
      {
        // The logoff alert is shown only while logged in and is informational; nothing logs off
        // here.
        if (IsLoggedIn != false)
        {
          WindowMessageBox.Show(this, FindResource("String_LabelLogoffRequired").ToString(), FindResource("String_MessageSettingsChangeRequiresLogoff").ToString(), WindowMessageBox.MessageType.ALERT);
        }
      }
      
      // Every path that reaches this point commits, including when the restart prompt was
      // declined, and user configuration is saved right after.
      WindowLaunchPad.SparkConfig.CommitTransaction();
      UserConfigManager.Save();

      // User idle timer settings are applied only when the admin value is unset; when the admin
      // configuration gives a value, the user's timeout and enable flag are not applied here.
      if (!AdminConfig.IMPresence.EnableUserIdleTimer.HasValue)
      {
        UserActivityMonitor.Instance.UserIdleTimeout = UserConfigManager.InstantMessaging.UserIdleTimeout;

        if (UserConfigManager.InstantMessaging.EnableUserIdleTimer)
        {
          UserActivityMonitor.Instance.EnableUserIdleTimer();
        }
        else
        {
          UserActivityMonitor.Instance.DisableUserIdleTimer();
        }
      }

      // Tests the static flag rather than the user's answer above, so a flag already set elsewhere
      // also triggers shutdown, which is called before this window closes.
      if (WindowLaunchPad.restartFlag)
      {
        WindowLaunchPad launchPad = WindowLaunchPad.GetInstance();
        launchPad.Shutdown();
      }

      Close();
    }

    /// <summary>
    /// Like ButtonClose_Click, but it also cancels the video page's pending changes.
    /// </summary>
    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      SettingsAudio.CancelSettings();
      WindowLaunchPad.SparkConfig.RollBackTransaction();
      SettingsVideo.CancelSettings();
      ResetSettings();
      Close();
    }

    /// <summary>
    /// Resets the panels that keep state outside the configuration transaction; it is called after
    /// the rollback in both discard paths.
    /// </summary>
    private void ResetSettings()
    {
      SettingsPrivateCall.ResetSettings();
      SettingsMessaging.ResetSettings();
      SettingsConference.ResetSettings();
      SettingsPreferences.ResetSettings();
      SettingsDesktopIntegration.ResetSettings();
      SettingsAdvanced.ResetSettings();
      SettingsMobile.ResetSettings();
    }

    /// <summary>
    /// Shows exactly the page for the selected item. The null check skips calls raised before the
    /// named controls are assigned, as can happen during InitializeComponent when XAML selects an
    /// item.
    /// </summary>
    private void ListBoxSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (SettingsPhone == null)
      {
        return;
      }

      UserControlSettingsAccountMessagingViewModel messageModel = UserControlSettingsAccountMessagingViewModel.GetInstance();

      // Everything is collapsed first, then one page is shown; a null selection or an item with no
      // matching branch leaves every page collapsed.
      ButtonDiscover.Visibility = Visibility.Collapsed;

      SettingsPhone.Visibility = Visibility.Collapsed;
      SettingsOutgoingCalls.Visibility = Visibility.Collapsed;
      SettingsPhoneNumbers.Visibility = Visibility.Collapsed;
      SettingsCallHandling.Visibility = Visibility.Collapsed;
      SettingsAudio.Visibility = Visibility.Collapsed;
      SettingsAudioCodecs.Visibility = Visibility.Collapsed;
      SettingsDialingRules.Visibility = Visibility.Collapsed;
      SettingsPortal.Visibility = Visibility.Collapsed;
      SettingsDirectory.Visibility = Visibility.Collapsed;
      SettingsPreferences.Visibility = Visibility.Collapsed;
      SettingsDesktopIntegration.Visibility = Visibility.Collapsed;
      SettingsAdvanced.Visibility = Visibility.Collapsed;
      SettingsNetwork.Visibility = Visibility.Collapsed;
      SettingsIM.Visibility = Visibility.Collapsed;
      SettingsVideo.Visibility = Visibility.Collapsed;
      SettingsMessaging.Visibility = Visibility.Collapsed;
      SettingsConference.Visibility = Visibility.Collapsed;
      SettingsMobile.Visibility = Visibility.Collapsed;
      SettingsSecurity.Visibility = Visibility.Collapsed;
      SettingsPrivateCall.Visibility = Visibility.Collapsed;
      SettingsHotKeys.Visibility = Visibility.Collapsed;
      SettingsCallJournaling.Visibility = Visibility.Collapsed;

      // SelectedItem is cast directly to ListBoxItem, so the list must hold ListBoxItem elements;
      // a null selection matches no branch.
      ListBoxItem item = (ListBoxItem)ListBoxSettings.SelectedItem;

      if (item == ListBoxItemPhone)
        SettingsPhone.Visibility = Visibility.Visible;
      else if (item == ListBoxItemOutgoingCalls)
        SettingsOutgoingCalls.Visibility = Visibility.Visible;
      else if (item == ListBoxItemPhoneNumbers)
        SettingsPhoneNumbers.Visibility = Visibility.Visible;
      else if (item == ListBoxItemCallHandling)
        SettingsCallHandling.Visibility = Visibility.Visible;
      else if (item == ListBoxItemAudio)
        SettingsAudio.Visibility = Visibility.Visible;
      else if (item == ListBoxItemAudioCodecs)
        SettingsAudioCodecs.Visibility = Visibility.Visible;
      else if (item == ListBoxItemDialingRules)
        SettingsDialingRules.Visibility = Visibility.Visible;
      else if (item == ListBoxItemPortal)
        SettingsPortal.Visibility = Visibility.Visible;
      else if (item == ListBoxItemDirectory)
        SettingsDirectory.Visibility = Visibility.Visible;
      else if (item == ListBoxItemInstantMessaging)
        SettingsIM.Visibility = Visibility.Visible;
      else if (item == ListBoxItemPreferences)
        SettingsPreferences.Visibility = Visibility.Visible;
      else if (item == ListBoxItemDesktopIntegration)
        SettingsDesktopIntegration.Visibility = Visibility.Visible;
      else if (item == ListBoxItemAdvanced)
        SettingsAdvanced.Visibility = Visibility.Visible;
      else if (item == ListBoxItemVideo)
        SettingsVideo.Visibility = Visibility.Visible;
      else if (item == ListBoxItemNetwork)
        SettingsNetwork.Visibility = Visibility.Visible;
      else if (item == ListBoxItemMessaging)
        SettingsMessaging.Visibility = Visibility.Visible;
      else if (item == ListBoxItemSettingsConference)
        SettingsConference.Visibility = Visibility.Visible;
      else if (item == ListBoxItemMobile)
        SettingsMobile.Visibility = Visibility.Visible;
      else if (item == ListBoxItemHotKeys)
        SettingsHotKeys.Visibility = Visibility.Visible;
      else if (item == ListBoxItemSecurity)
        SettingsSecurity.Visibility = Visibility.Visible;
      else if (item == ListBoxItemPrivateCall)
        SettingsPrivateCall.Visibility = Visibility.Visible;
      else if (item == ListBoxItemCallJournaling)
        SettingsCallJournaling.Visibility = Visibility.Visible;

      // Discover is shown for the phone, dialing rules, directory, portal and IM pages, or
      // whenever the messaging view model's flag is set, which applies whatever page is selected.
      if (SettingsPhone.IsVisible || SettingsDialingRules.IsVisible || SettingsDirectory.IsVisible || 
        SettingsPortal.IsVisible || messageModel.DisplayMessageAccessSettings || SettingsIM.IsVisible)
      {
        ButtonDiscover.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Builds a Discovery from the admin discover settings with updating turned off, then reuses a
    /// confirmation box whose OK button is relabelled "All" and Cancel "This screen". OK picks ALL;
    /// otherwise the category comes from the visible page, and if no page matches and the messaging
    /// flag is clear, it returns without opening the discover window.
    /// </summary>
    private void ButtonDiscover_Click(object sender, RoutedEventArgs e)
    {
      UserControlSettingsAccountMessagingViewModel viewModel = UserControlSettingsAccountMessagingViewModel.GetInstance();
      Discovery discovery = new Discovery(Configuration.Instance, SettingsDirectory.Directory);

      discovery.Server = AdminConfig.Discover.Server;
      discovery.ServerDirectory = AdminConfig.Discover.ServerDirectory;
      discovery.ServerFile = AdminConfig.Discover.ServerFile;
      discovery.Group = AdminConfig.Discover.Group;
      discovery.AllowUpdating = false;
      discovery.SignalProtocol = EndpointManager.SignalProtocol;

      // A model type is set only for SIP and H323; any other protocol leaves the Discovery's own
      // value.
      if (EndpointManager.SignalProtocol.Equals(etSignalProtocol.SIP))
      {
        discovery.ModelType = "1XCSIP";
      }
      else if (EndpointManager.SignalProtocol.Equals(etSignalProtocol.H323))
      {
        discovery.ModelType = "1XCH323";
      }

      // Hooked before the discover window opens, so discovery_DiscoverStopped can apply the
      // results to the pages.
      discovery.DiscoverStopped += new Discovery.DiscoverStoppedEventHandler(discovery_DiscoverStopped);

      string title = FindResource("String_LabelAutoConfig").ToString();
      string message = FindResource("String_MessageSpecifyAutoConfigureSettings").ToString();

      WindowMessageBox msgBox = WindowMessageBox.Create(this, title, message, WindowMessageBox.MessageType.CONFIRMATION);
      msgBox.ButtonOk.Content = FindResource("String_LabelAll").ToString();
      msgBox.ButtonCancel.Content = FindResource("String_LabelThisScreen").ToString();

      // ShowDialog returns false or null for Cancel or a closed box, and both are taken as "This
      // screen".
      if (msgBox.ShowDialog() == true)
      {
        discovery.Category = DiscoverCategory.ALL;
      }
      else if (SettingsPhone.IsVisible)
      {
        discovery.Category = DiscoverCategory.PHONE;
      }
      else if (SettingsDialingRules.IsVisible)
      {
        discovery.Category = DiscoverCategory.DIALINGRULES;
      }
      else if (SettingsPortal.IsVisible)
      {
        discovery.Category = DiscoverCategory.ONEXPORTAL;
      }
      else if (SettingsDirectory.IsVisible)
      {
        discovery.Category = DiscoverCategory.PUBLICDIRECTORY;
      }
      else if (SettingsIM.IsVisible)
      {
        discovery.Category = DiscoverCategory.IN_CONTACT;
      }
      else if (SettingsPreferences.IsVisible)
      {
        // The stopped handler has no case for this category; the preferences page is updated only
        // under ALL.
        discovery.Category = DiscoverCategory.PRESENCE;
      }
      else if (SettingsCallJournaling.IsVisible)
      {
        discovery.Category = DiscoverCategory.CALLJOURNAL;
      }
      else if (viewModel.DisplayMessageAccessSettings)
      {
        discovery.Category = DiscoverCategory.DAAS;
      }
      else
      {
        return;
      }

      WindowDiscoverViewModel discoverViewModel = new WindowDiscoverViewModel(discovery);
      // Shown modally with this window as owner, so this method returns only after the discover
      // window closes.
      new WindowDiscover(discoverViewModel) {Owner = this}.ShowDialog();
    }

    private void ButtonHelp_Click(object sender, RoutedEventArgs e)
    {
      OpenHelp();
    }

    /// <summary>
    /// If raised off the window's thread, the same handler is re-posted with the same arguments
    /// through BeginInvoke and the current call returns; the re-posted call then passes CheckAccess
    /// and applies the results.
    /// </summary>
    private void discovery_DiscoverStopped(object source, DiscoverStoppedEventArgs e)
    {
      if (this.CheckAccess() == false)
      {
        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Discovery.DiscoverStoppedEventHandler(discovery_DiscoverStopped), source, e);
        return;
      }

      // Results are applied only for NORETURNCODE; any other code leaves every page unchanged, and
      // a category with no case is ignored.
      if (e.ReturnCode == ReturnCode.NORETURNCODE)
      {
        switch (e.Category)
        {
          case DiscoverCategory.PHONE:
            {
              SettingsPhone.UpdateSettings();
              break;
            }
          case DiscoverCategory.DIALINGRULES:
            {
              SettingsDialingRules.UpdateSettings();
              break;
            }
          case DiscoverCategory.PUBLICDIRECTORY:
            {
              // The directory page takes the directory carried by the event arguments rather than
              // reading the shared configuration.
              SettingsDirectory.UpdateSettings(e.Directory);
              break;
            }
          case DiscoverCategory.ONEXPORTAL:
            {
              SettingsPortal.UpdateSettings();
              break;
            }
          case DiscoverCategory.DAAS:
            {
              UserControlSettingsAccountMessagingViewModel viewModel = UserControlSettingsAccountMessagingViewModel.GetInstance();

              viewModel.UpdateMessageAccessSettings();
              break;
            }
          case DiscoverCategory.IN_CONTACT:
            {
              SettingsIM.UpdateSettings();
              break;
            }
          case DiscoverCategory.CALLJOURNAL:
            {
              SettingsCallJournaling.UpdateSettings();
              break;
            }
          // ALL updates each page in the same way as its single case, plus the preferences page,
          // which has no case of its own.
          case DiscoverCategory.ALL:
            {
              SettingsPhone.UpdateSettings();
              SettingsDialingRules.UpdateSettings();
              SettingsDirectory.UpdateSettings(e.Directory);
              SettingsPortal.UpdateSettings();

              UserControlSettingsAccountMessagingViewModel viewModel = UserControlSettingsAccountMessagingViewModel.GetInstance();

              viewModel.UpdateMessageAccessSettings();

              SettingsIM.UpdateSettings();
              SettingsPreferences.UpdateSettings();
              SettingsCallJournaling.UpdateSettings();
              break;
            }
        }
      }
    }

    /// <summary>
    /// Only a successful login refreshes item enabling; other login states are ignored.
    /// </summary>
    private void oneXpsManager_LoginStatusUpdated(object source, OneXpsLoginStatusEventArgs e)
    {
      if (e.LoginState == LoginState.LoginSuccessful)
      {
        VerifyOneXpsSettingsAccess();
      }
    }

    /// <summary>
    /// Only a successful logoff refreshes enabling; other logoff states leave it as it was.
    /// </summary>
    private void oneXpsManager_LogoffStatusUpdated(object source, LogoffStatusEventArgs e)
    {
      if (e.LogoffState == LogoffState.LogoffSuccessful)
      {
        VerifyOneXpsSettingsAccess();
      }
    }

    /// <summary>
    /// Any unexpected logoff refreshes enabling, so portal-dependent items are disabled as soon as
    /// the login is lost.
    /// </summary>
    private void oneXpsManager_UnexpectedLogoffOccurred(object source, EndpointStatusEventArgs e)
    {
      VerifyOneXpsSettingsAccess();
    }

    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Lets the window be dragged from any area that raises this left-button event.
      this.DragMove(); 
    }

    private void ModeChangedEventHandler(object sender, EventArgs e)
    {
    }
  }
}
