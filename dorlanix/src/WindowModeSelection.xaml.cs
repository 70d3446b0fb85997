/*
 * Drives the login-time window where the user picks a presence mode and a calling device before
 * signing in. The device list is rebuilt from admin login flags plus the user's saved addresses,
 * and the selection is then reapplied from the active mode. Login events from the endpoint manager
 * are marshalled onto the UI thread and toggle the busy state or show an error dialog. A login
 * request first saves the chosen device and mode through the engine and then asks the endpoint
 * manager to log in. A single instance exists at a time and is cleared when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using dorlanix.Controls;
using dorlanix.Info;
using dorlanix.Config;
using dorlanix.Help;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Presence;

namespace dorlanix
{
	public partial class WindowModeSelection : Window
	{
		/// <summary>
		/// Singleton handle set by Create and reset to null in Window_Closed, so a later Create
		/// builds a fresh window.
		/// </summary>
		private static WindowModeSelection instance = null;
		private myDevices devices = new myDevices();
		private UserMode activeUserMode = null;
		private List<UserMode> userModes = new List<UserMode>();
		private List<UserAddress> userAddresses = new List<UserAddress>();
		/// <summary>
		/// Set only by Close(); Window_Closing cancels any close attempt while this is false,
		/// unless the application is shutting down.
		/// </summary>
		private bool close = false;
		/// <summary>
		/// Remembers the save-device choice across the audio tuning dialog, so the login retried
		/// after tuning uses the same choice.
		/// </summary>
		private bool saveDeviceChangeAtLogin = false;
		private EndpointManager endpointManager;
		/// <summary>
		/// Non-null only while the address dialog opened by SpecifyOtherPhone is showing; address
		/// add, update and remove calls are forwarded to it during that time.
		/// </summary>
		private WindowManageAddresses windowManageAddresses = null;
		/// <summary>
		/// Tracks the open active-call alert so LoginStopped can close it and its OK handler can
		/// clear it.
		/// </summary>
		private WindowMessageBox windowMessageBoxActiveCall = null;
		/// <summary>
		/// Resolved through the service locator when the window is constructed, not on each use.
		/// </summary>
		private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

		public static WindowModeSelection GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Returns the existing window if there is one; owner and startup location are only applied
		/// when the window is first built.
		/// </summary>
		public static WindowModeSelection Create(Window owner, EndpointManager endpointManager)
		{
			if (instance == null)
			{
				instance = new WindowModeSelection(endpointManager);
				instance.Owner = owner;
				instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			return instance;
		}

		public myDevices Devices
		{
			get { return devices; }
			set { devices = value; }
		}

		/// <summary>
		/// Private so that windows are built only through Create. InitializeComponent runs before
		/// anything else because the named controls used below come from it.
		/// </summary>
		private WindowModeSelection(EndpointManager endpointManager)
		{
			if (endpointManager == null)
			{
				throw new ArgumentNullException("endpointManager");
			}

			this.InitializeComponent();

			this.endpointManager = endpointManager;
			// This subscription and the ModeSettings one are removed in Window_Closing, but only
			// on a deliberate Close().
			this.endpointManager.LoginStatusUpdated += this.endpointManager_LoginStatusUpdated;

			ModeSettings.ModeChangeEvent += new UserControlPresenceSettings.ModeChangeEventManager(ModeSettings_ModeChangeEvent);
			BuildDeviceList();

			// With the portal in use the display name comes from its manager; otherwise the
			// configured account name is shown.
			ModeSettings.TextBlockUserName.Text = WindowLaunchPad.SparkConfig.UsingOneXPortal ? OneXpsManager.GetInstance().DisplayName : WindowLaunchPad.SparkConfig.UserAccount;

			if (!WindowLaunchPad.SparkConfig.UsingOneXPortal)
			{
				// Without the portal the three direction texts follow resource keys so they update
				// with the language, and the second one is hidden.
				TextBlockDirections.SetResourceReference(TextBlock.TextProperty, "String_LabelModeDirections");
				TextBlockDirections2.SetResourceReference(TextBlock.TextProperty, "String_LabelModeDirections2");
				TextBlockDirections3.SetResourceReference(TextBlock.TextProperty, "String_LabelModeDirections3");
				TextBlockDirections2.Visibility = Visibility.Collapsed;
			}

			// Populate presence
			if (WindowLaunchPad.m_personPresence != null)
			{
				UpdatePresence(WindowLaunchPad.m_personPresence, null);
			}

			// Shows the localized extension label followed by the configured account, for example
			// "Extension 1234".
			TextBlockPhoneExtension.Text = String.Format("{0} {1}", FindResource("String_LabelExtension").ToString(), WindowLaunchPad.SparkConfig.UserAccount);
		}

		/// <summary>
		/// Hides Window.Close so the flag is set first; without it Window_Closing would cancel the
		/// close.
		/// </summary>
		public void Close()
		{
			this.close = true;
			base.Close();
		}

		/// <summary>
		/// A null array is ignored. Otherwise the modes are added to the stored list and passed to
		/// ModeSettings, the first non-null mode marked active becomes the selection, and
		/// auto-login may start.
		/// </summary>
		public void LoadUserModes(UserMode[] userModes)
		{
			if (userModes == null)
			{
				return;
			}

			for (int i = 0; i < userModes.Length; i++)
			{
				this.userModes.Add(userModes[i]);
			}

			ModeSettings.LoadModes(ref this.userModes);

			foreach (UserMode mode in this.userModes)
			{
				if (mode != null && mode.active)
				{
					SetActiveMode(mode);
					break;
				}
			}

			AutoLogin();
		}

		/// <summary>
		/// Replaces the stored addresses; a null array leaves the list empty. The device list is
		/// then rebuilt from it.
		/// </summary>
		public void LoadUserAddresses(UserAddress[] userAddresses)
		{
			this.userAddresses.Clear();

			if (userAddresses != null)
			{
				for (int i = 0; i < userAddresses.Length; i++)
				{
					this.userAddresses.Add(userAddresses[i]);
				}
			}

			BuildDeviceList();
		}

		/// <summary>
		/// Tries an in-place update first; only an id that is not yet stored is appended. The
		/// active mode is reapplied after the rebuild because the rebuild clears the device list
		/// and its selection.
		/// </summary>
		public void AddUserAddress(UserAddress userAddress)
		{
			if (windowManageAddresses != null)
			{
				windowManageAddresses.AddAddress(userAddress);
			}

			if (!UpdateUserAddress(userAddress))
			{
				this.userAddresses.Add(userAddress);
				BuildDeviceList();
				SetActiveMode(activeUserMode);
			}
		}

		/// <summary>
		/// An unknown id changes nothing locally, though it is still forwarded to an open address
		/// dialog.
		/// </summary>
		public void RemoveUserAddress(string id)
		{
			if (windowManageAddresses != null)
			{
				windowManageAddresses.RemoveAddress(id);
			}

			UserAddress userAddress = GetUserAddress(id);
			if (userAddress != null)
			{
				this.userAddresses.Remove(userAddress);
				BuildDeviceList();
				SetActiveMode(activeUserMode);
			}
		}

		/// <summary>
		/// Copies every field onto the stored object with the same id, so the list keeps its
		/// original reference. Returns false when the id is not found, which is how AddUserAddress
		/// tells a new address from an existing one.
		/// </summary>
		public bool UpdateUserAddress(UserAddress userAddresses)
		{
			if (windowManageAddresses != null)
			{
				windowManageAddresses.UpdateAddress(userAddresses);
			}

			UserAddress userAddress = GetUserAddress(userAddresses.id);
			if (userAddress != null)
			{
				userAddress.addressString = userAddresses.addressString;
				userAddress.description = userAddresses.description;
				userAddress.label = userAddresses.label;
				userAddress.qualifier = userAddresses.qualifier;
				userAddress.rowVersion = userAddresses.rowVersion;
				userAddress.type = userAddresses.type;
				BuildDeviceList();
				SetActiveMode(activeUserMode);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Hides Cancel while the alert is up; the OK handler or LoginStopped shows it again.
		/// </summary>
		public void ShowActiveCallMessage()
		{
			string title = FindResource("String_TitleActiveCall").ToString();
			string message = FindResource("String_MessageEndActiveCall").ToString();

			this.windowMessageBoxActiveCall = WindowMessageBox.Create(this, title, message, WindowMessageBox.MessageType.ALERT);
			if (this.windowMessageBoxActiveCall != null)
			{
				ButtonCancel.Visibility = Visibility.Hidden;
				this.windowMessageBoxActiveCall.ClickOkEvent += new WindowMessageBox.ClickedEventManager(windowMessageBoxActiveCall_ClickOkEvent);
				this.windowMessageBoxActiveCall.Show();
			}
		}

		public void UpdatePresence(PresenceInfo personPresence, DevicePresence devicePresence)
		{
			ModeSettings.UpdatePresence(personPresence, devicePresence);
		}

		public void LoginStarted()
		{
			UpdateWindowState(true);
		}

		/// <summary>
		/// The connecting panel is shown only while a server address is known; an empty or null
		/// address hides it.
		/// </summary>
		public void LoginUpdated(string serverAddress)
		{
			this.TextBlockServer.Text = serverAddress;
			this.StackPanelConnecting.Visibility = (!string.IsNullOrEmpty(serverAddress)) ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Restores the idle controls and, if the active-call alert is still open, unhooks its OK
		/// handler before closing it, so that handler does not run.
		/// </summary>
		public void LoginStopped()
		{
			UpdateWindowState(false);

			if (this.windowMessageBoxActiveCall != null)
			{
				this.windowMessageBoxActiveCall.ClickOkEvent -= new WindowMessageBox.ClickedEventManager(windowMessageBoxActiveCall_ClickOkEvent);
				this.windowMessageBoxActiveCall.Close();
				this.windowMessageBoxActiveCall = null;
				ButtonCancel.Visibility = Visibility.Visible;
			}
		}

		private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		/// <summary>
		/// During a login attempt Cancel aborts it by logging off; otherwise it returns to the
		/// login window and closes this one.
		/// </summary>
		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			if (this.endpointManager.IsLoginInProgress)
			{
				this.endpointManager.Logoff();
			}
			else
			{
				WindowLaunchPad.GetInstance().ShowLoginWindow();
				Close();
			}
		}

		private void ButtonLoginAndSave_Click(object sender, RoutedEventArgs e)
		{
			Login(true);
		}

		private void ButtonLoginOneTime_Click(object sender, RoutedEventArgs e)
		{
			Login(false);
		}

		private void ButtonManageAddresses_Click(object sender, RoutedEventArgs e)
		{
			SpecifyOtherPhone();
		}

		/// <summary>
		/// Re-enables settings access on the launch pad and frees the singleton slot.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			WindowLaunchPad.GetInstance().AllowSettingsAccess(true);
			instance = null;
		}

		/// <summary>
		/// Closing is blocked unless Close() set the flag or the application is shutting down. The
		/// owner is activated even when the close is cancelled.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!WindowLaunchPad.m_bShuttingDown)
			{
				if (close == false)
				{
					e.Cancel = true;
				}
				else
				{
					this.ModeSettings.ModeChangeEvent -= new UserControlPresenceSettings.ModeChangeEventManager(this.ModeSettings_ModeChangeEvent);
					this.endpointManager.LoginStatusUpdated -= this.endpointManager_LoginStatusUpdated;
				}
			}

			Utility.ActivateOwner(this);
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F1)
			{
				dorlanix.Help.Content.Open(ID.Window_Login_Welcome);
			}
		}

		private void ButtonMenu_Click(object sender, RoutedEventArgs e)
		{
			// The target and placement are set on both the menu and the button before opening, so
			// the menu drops below the button rather than at the mouse.
			this.ButtonMenu.ContextMenu.PlacementTarget = this.ButtonMenu;
			this.ButtonMenu.ContextMenu.Placement = PlacementMode.Bottom;
			ContextMenuService.SetPlacement(this.ButtonMenu, PlacementMode.Bottom);
			this.ButtonMenu.ContextMenu.IsOpen = true;
		}

		private void ButtonHelp_Click(object sender, RoutedEventArgs e)
		{
			this.ButtonHelp.ContextMenu.PlacementTarget = this.ButtonHelp;
			this.ButtonHelp.ContextMenu.Placement = PlacementMode.Bottom;
			ContextMenuService.SetPlacement(this.ButtonHelp, PlacementMode.Bottom);
			this.ButtonHelp.ContextMenu.IsOpen = true;
		}

		private void MenuItemExit_Click(object sender, RoutedEventArgs e)
		{
			WindowLaunchPad windowLaunchPad = WindowLaunchPad.GetInstance();
			if (windowLaunchPad != null)
			{
				windowLaunchPad.Shutdown();
			}
		}

		private void MenuItemHelpContents_Click(object sender, RoutedEventArgs e)
		{
			dorlanix.Help.Content.Open(dorlanix.Help.ID.Window_Login_Welcome);
		}

		private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
		{
			WindowLaunchPad.ShowAboutWindow(this);
		}

		/// <summary>
		/// Custom disclaimer and title only replace the defaults when the helper returns a
		/// non-empty string.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			string emergencyDisclaimer = Utility.GetCustomEmergencyCallHandlingDisclaimer();
			if (emergencyDisclaimer != "")
			{
				this.TextBlockCustomEmergencyDisclaimer.Text = emergencyDisclaimer;
				this.GridCustomDisclaimer.Visibility = Visibility.Visible;
			}

			string welcomeTitle = Utility.GetCustomLoginTitle();
			if (welcomeTitle != "")
			{
				this.TextBlockTitle.Text = welcomeTitle;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			Utility.ValidateWindowPosition(this);
		}

		/// <summary>
		/// Events may arrive on another thread; the handler requeues itself on the dispatcher with
		/// the same arguments and handles the event there. States other than the three listed are
		/// ignored.
		/// </summary>
		private void endpointManager_LoginStatusUpdated(object source, LoginStatusEventArgs e)
		{
			if (!this.CheckAccess())
			{
				this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new EndpointManager.LoginStatusEventHandler(endpointManager_LoginStatusUpdated), source, e);
				return;
			}

			switch (e.LoginState)
			{
				case LoginState.LoginStarted:
					LoginStarted();
					break;
				case LoginState.LoginInProgress:
					LoginUpdated(e.ServerAddress);
					break;
				case LoginState.LoginFailed:
					LoginFailed(e.StatusCode);
					break;
			}
		}

		/// <summary>
		/// Entries are added in a fixed order: My Computer, then Desk Phone, then one entry per
		/// saved address, each gated by its admin flag. An address labelled "Cell" with string
		/// "1234" appears as "Cell: 1234". This method only ever shows the manage button, never
		/// hides it.
		/// </summary>
		private void BuildDeviceList()
		{
			Devices.Clear();

			if (AdminConfig.Login.AllowMyComputerLogin)
			{
				DeviceInfo device = new DeviceInfo();
				device.Label = string.Format("{0}", FindResource("String_LabelMyComputer").ToString());
				device.Type = DeviceInfo.DeviceType.MY_COMPUTER;

				Devices.Add(device);
			}

			if (AdminConfig.Login.AllowDeskPhoneLogin)
			{
				DeviceInfo device = new DeviceInfo();
				device.Label = string.Format("{0}", FindResource("String_LabelDeskPhone").ToString());
				device.Type = DeviceInfo.DeviceType.DESK_PHONE;

				Devices.Add(device);
			}

			if (AdminConfig.Login.AllowOtherPhoneLogin)
			{
				ButtonManageAddresses.Visibility = Visibility.Visible;
				foreach (UserAddress userAddress in this.userAddresses)
				{
					DeviceInfo device = new DeviceInfo();
					device.Label = string.Format("{0}: {1}", userAddress.label, userAddress.addressString);
					device.Type = DeviceInfo.DeviceType.OTHER;
					device.Address = userAddress;

					Devices.Add(device);
				}
			}
		}

		/// <summary>
		/// Linear search returning the first address whose id matches, or null when none does.
		/// </summary>
		private UserAddress GetUserAddress(string id)
		{
			foreach (UserAddress userAddress in userAddresses)
			{
				if (userAddress.id == id)
				{
					return userAddress;
				}
			}

			return null;
		}

		/// <summary>
		/// Restores the idle window before the error dialog, so the user can retry once it is
		/// dismissed.
		/// </summary>
		private void LoginFailed(ReturnCode statusCode)
		{
			LoginStopped();
			DisplayMessage(statusCode);
		}

		/// <summary>
		/// True disables mode, device and address controls, dims the panels and swaps the login
		/// buttons for the progress bar; false reverses all of that and also hides the connecting
		/// panel.
		/// </summary>
		private void UpdateWindowState(bool loginInProgress)
		{
			if (loginInProgress)
			{
				ModeSettings.IsEnabled = false;
				ComboBoxDevices.IsEnabled = false;
				ButtonManageAddresses.IsEnabled = false;
				GridDescription.Opacity = 0.6;
				GridMode.Opacity = 0.6;
				ButtonLoginAndSave.Visibility = Visibility.Collapsed;
				ButtonLoginOneTime.Visibility = Visibility.Collapsed;
				ProgressBarLogin.Visibility = Visibility.Visible;
				ProgressBarLogin.InProgress = true;
			}
			else
			{
				ModeSettings.IsEnabled = true;
				ComboBoxDevices.IsEnabled = true;
				ButtonManageAddresses.IsEnabled = true;
				GridDescription.Opacity = 1;
				GridMode.Opacity = 1;
				ButtonLoginAndSave.Visibility = Visibility.Visible;
				ButtonLoginOneTime.Visibility = Visibility.Visible;
				ProgressBarLogin.Visibility = Visibility.Hidden;
				ProgressBarLogin.InProgress = false;
				StackPanelConnecting.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Maps a login return code to a titled STOP dialog. Two existing-login codes ask for
		/// confirmation instead: yes confirms the login, no returns to the login window. A user
		/// cancel shows nothing. For example, SPARK_MANAGER_ETIMEOUT keeps the default error title,
		/// shows the timed-out text and leaves this window open.
		/// </summary>
		private void DisplayMessage(ReturnCode errorCode)
		{
			string title = FindResource("String_TitleLoginError").ToString();
			string message = "";
			bool returnToLogin = false;

			switch (errorCode)
			{
				case ReturnCode.SPARK_MANAGER_LOGIN_NEW_LOGIN_REJECTED:
					title = FindResource("String_TitleExistingLogin").ToString();
					message = FindResource("String_MessageExistingLogin").ToString();
					if (WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.CONFIRMATION))
					{
						this.endpointManager.LoginConfirmed();
					}

					else
					{
						WindowLaunchPad.GetInstance().ShowLoginWindow();
						this.Close();
					}
					return;
				case ReturnCode.SPARK_MANAGER_LOGIN_NEW_LOGIN_CONFIRM:
					title = FindResource("String_TitleExistingLogin").ToString();
					message = FindResource("String_MessageActiveSession").ToString();
					if (WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.CONFIRMATION))
					{
						this.endpointManager.LoginConfirmed();
					}

					else
					{
						WindowLaunchPad.GetInstance().ShowLoginWindow();
						this.Close();
					}
					return;
				case ReturnCode.SPARK_MANAGER_INVALID_USERNAME:
					// The wording depends on whether the endpoint manager reports SIP, which
					// decides whether the user is told about an extension or a username.
					message = FindResource(
						EndpointManager.UsingSIP
							? "String_MessageInvalidExtensionOrPassword"
							: "String_MessageInvalidUsernameOrPassword").ToString();
					// Only bad credentials send the user back to the login window after the
					// dialog.
					returnToLogin = true;
					break;
				case ReturnCode.SPARK_MANAGER_INVALID_MISC_ERROR:
					title = FindResource("String_TitleCriticalError").ToString();
					message = FindResource("String_MessageGenericCriticalError").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_FAILED_TO_LOGIN_NOT_SUPPORTED:
					message = FindResource("String_MessageNotSupported").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_NAPT:
					message = FindResource("String_MessageNAPT").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_GATEWAY_ERROR:
					message = FindResource("String_MessageGatewayError").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_OUT_OF_SERVICE:
					message = FindResource("String_MessageOutOfService").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_LIMIT_REACHED:
					message = FindResource("String_MessageLimitReached").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_INCOMPATIBLE_EMERGENCY_OPTION:
					message = FindResource("String_MessageIncompatibleEmergencyOption").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_LOGIN_INVALID_SET_TYPE:
					message = FindResource("String_MessageInvalidSetType").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_EBUSY:
					message = FindResource("String_MessageBusy").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_ETIMEOUT:
					message = FindResource("String_MessageTimedOut").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_EINCORRECT_TYPE:
					message = FindResource("String_MessageInvalidType").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_EINVALID_PARAMETER:
					message = FindResource("String_MessageInvalidParameter").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_TELECOMMUTER_NUMBER_SAME_AS_EXTENSION:
					message = FindResource("String_MessageTelecommuterNumberSameAsExtension").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_ELOGIN:
					message = FindResource("String_MessageLoginFailed").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_ENO_SERVER_ADDRESS:
					message = FindResource("String_MessageNoServerAddress").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_ECORE_NO_ENDPOINT_FOUND:
					message = FindResource("String_MessageSCNoEndpointFound").ToString();
					break;
				case ReturnCode.SPARK_MANAGER_EUSER_CANCELED:
					return;
				default:
					message = FindResource("String_MessageLoginFailed").ToString();
					break;
			}

			// Modal: the return to login below happens only after the user dismisses the dialog.
			WindowMessageBox.Show(this, title, message, WindowMessageBox.MessageType.STOP);

			if (returnToLogin)
			{
				//Return to login
				WindowLaunchPad.GetInstance().ShowLoginWindow();
				Close();
			}
		}

		/// <summary>
		/// A null mode is ignored and the previous selection stays. The button image, stored mode
		/// and label are updated, and then the device is chosen from the mode's devices.
		/// </summary>
		private void SetActiveMode(UserMode userMode)
		{
			if (userMode == null)
			{
				return;
			}

			String currentModeType = userMode.modeType;

			UserControlPresenceSettings.SetModeImageFromType(currentModeType, ref this.ButtonMode);

			this.activeUserMode = userMode;

			// Four mode codes have labels; any other code leaves the previous label text in place.
			if (currentModeType == "o")
			{
				TextBlockMode.SetResourceReference(TextBlock.TextProperty, "String_LabelModeOffice");
			}
			else if (currentModeType == "h")
			{
				TextBlockMode.SetResourceReference(TextBlock.TextProperty, "String_LabelModeHome");
			}
			else if (currentModeType == "m")
			{
				TextBlockMode.SetResourceReference(TextBlock.TextProperty, "String_LabelModeMobile");
			}
			else if (currentModeType == "t")
			{
				TextBlockMode.SetResourceReference(TextBlock.TextProperty, "String_LabelModeTraveling");
			}

			if (userMode.devices != null)
			{
				// The first matching device decides the selection. A device of type "t" with state
				// "t" selects its first address when other-phone login is allowed; with state "s"
				// it selects the desk phone when that is allowed. A device that fails these checks
				// does not stop the loop.
				foreach (UserDevice device in userMode.devices)
				{
					if (device.type == "t")
					{
						if (device.state == "t")
						{
							if (AdminConfig.Login.AllowOtherPhoneLogin &&
								device.addresses != null && device.addresses.Length > 0)
							{
								SelectOtherPhoneDevice(device.addresses[0].id);
								return;
							}
						}
						else if (device.state == "s" && AdminConfig.Login.AllowDeskPhoneLogin)
						{
							SelectDeskPhoneDevice();
							return;
						}
					}
				}
			}

			// Fallback when no device matched: the first combo entry, which is My Computer when
			// that login type is allowed.
			if (ComboBoxDevices.Items.Count > 0)
			{
				ComboBoxDevices.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Selects the Other entry whose address id matches. If none matches, the current selection
		/// is kept.
		/// </summary>
		private void SelectOtherPhoneDevice(string id)
		{
			foreach (DeviceInfo deviceInfo in ComboBoxDevices.Items)
			{
				if (deviceInfo != null && deviceInfo.Type == DeviceInfo.DeviceType.OTHER
					&& deviceInfo.Address.id == id)
				{
					ComboBoxDevices.SelectedItem = deviceInfo;
					return;
				}
			}
		}

		private void SelectDeskPhoneDevice()
		{
			foreach (DeviceInfo deviceInfo in ComboBoxDevices.Items)
			{
				if (deviceInfo != null && deviceInfo.Type == DeviceInfo.DeviceType.DESK_PHONE)
				{
					ComboBoxDevices.SelectedItem = deviceInfo;
					return;
				}
			}
		}

		/// <summary>
		/// Does nothing without an active mode. The note typed in ModeSettings is stored on the
		/// mode, then the mode is updated and activated. With the portal, the launch pad also
		/// receives the mode, status and calculated flag.
		/// </summary>
		private void SaveModeSetting()
		{
			if (this.activeUserMode == null)
			{
				return;
			}

			var cebp = WindowLaunchPad.SparkConfig.UsingOneXPortal;
			this.activeUserMode.note = ModeSettings.GetNote();
			engine.RequestUpdateUserMode(this.activeUserMode, cebp);
			engine.RequestActivateUserMode(this.activeUserMode.id);

			if (WindowLaunchPad.SparkConfig.UsingOneXPortal
				&& WindowLaunchPad.GetInstance() != null)
			{
				WindowLaunchPad.GetInstance().UpdateActiveUserMode(
					this.activeUserMode, ModeSettings.GetStatus(), ModeSettings.IsCalculated());
			}
		}

		/// <summary>
		/// Maps the selected device to the state code sent to the engine: My Computer "v", Other
		/// "t" with its address id, Desk Phone "s". Returns false when no device is selected or no
		/// mode is active, and Login then stops without logging in.
		/// </summary>
		private bool SaveDevice()
		{
			DeviceInfo deviceInfo = (DeviceInfo)ComboBoxDevices.SelectedItem;
			if (deviceInfo == null)
			{
				return false;
			}

			string deviceState = "v";
			string addressId = "";
			if (deviceInfo.Type == DeviceInfo.DeviceType.MY_COMPUTER)
			{
				deviceState = "v";
			}
			else if (deviceInfo.Type == DeviceInfo.DeviceType.OTHER)
			{
				deviceState = "t";
				addressId = deviceInfo.Address.id;
			}
			else if (deviceInfo.Type == DeviceInfo.DeviceType.DESK_PHONE)
			{
				deviceState = "s";
			}

			if (activeUserMode == null)
			{
				return false;
			}

			engine.RequestConfigureDeviceForUserMode(activeUserMode.id, deviceState, addressId);
			return true;
		}

		/// <summary>
		/// Tuning applies only to the My Computer device and only when the tuning window reports a
		/// wizard run is needed.
		/// </summary>
		private bool IsAudioTuningRequired()
		{
			DeviceInfo deviceInfo = (DeviceInfo)ComboBoxDevices.SelectedItem;
			if (deviceInfo != null && deviceInfo.Type == DeviceInfo.DeviceType.MY_COMPUTER
				&& WindowAudioTuning.IsTuningWizardRunRequired())
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reuses an open tuning window if there is one. The exit handler lets a finished tuning
		/// run continue the login. ShowDialog blocks until the window closes.
		/// </summary>
		private void RunAudioTuning()
		{
			WindowAudioTuning windowAudioTuning = WindowAudioTuning.GetInstance();
			if (windowAudioTuning == null)
			{
				windowAudioTuning = WindowAudioTuning.Create(this);
			}

			windowAudioTuning.AudioTuningDevices.SetIntroNotice(FindResource("String_MessageTuneBeforeCallsMessageWizard").ToString());
			windowAudioTuning.AudioTuningExited += windowAudioTuning_AudioTuningExited;
			windowAudioTuning.ShowDialog();
		}

		/// <summary>
		/// No selection means no login request. An Other device without an address is sent with an
		/// empty address.
		/// </summary>
		private void RequestLogin()
		{
			DeviceInfo deviceInfo = (DeviceInfo)ComboBoxDevices.SelectedItem;
			if (deviceInfo == null)
			{
				return;
			}

			CallModeType loginMode = CallModeType.MyComputer;
			string address = string.Empty;
			switch (deviceInfo.Type)
			{
				case DeviceInfo.DeviceType.MY_COMPUTER:
					loginMode = CallModeType.MyComputer;
					break;
				case DeviceInfo.DeviceType.DESK_PHONE:
					loginMode = CallModeType.DeskPhone;
					break;
				case DeviceInfo.DeviceType.OTHER:
					loginMode = CallModeType.OtherPhone;

					address = deviceInfo.Address != null ? deviceInfo.Address.id : string.Empty;
					break;
			}

			// The login takes its call mode from the call mode settings.
			endpointManager.CallModeSettings.SaveCallMode(loginMode, address);
			endpointManager.Login();
		}

		/// <summary>
		/// With no devices the user gets an error; if other-phone login is allowed the address
		/// dialog opens so one can be added. When audio tuning is needed, login is deferred to the
		/// tuning exit handler. Otherwise device and mode are saved before the login request, and a
		/// failed device save aborts the login.
		/// </summary>
		private void Login(bool saveDeviceChange)
		{
			if (Devices.Count == 0)
			{
				string title = FindResource("String_TitleLoginError").ToString();
				string message = string.Empty;
				WindowMessageBox.MessageType msgType = WindowMessageBox.MessageType.STOP;

				if (AdminConfig.Login.AllowOtherPhoneLogin)
				{
					// There is no signed in device and specify other phone is enabled
					message = FindResource("String_MessageOtherPhoneDeviceRequired").ToString();
					WindowMessageBox.Show(this, title, message, msgType);
					SpecifyOtherPhone();
				}
				else
				{
					message = FindResource("String_MessageNoDeviceAvailable").ToString();
					WindowMessageBox.Show(this, title, message, msgType);
				}

				return;
			}

			if (IsAudioTuningRequired())
			{
				this.saveDeviceChangeAtLogin = saveDeviceChange;
				RunAudioTuning();
			}
			else
			{
				if (saveDeviceChange && !SaveDevice())
				{
					return;
				}

				SaveModeSetting();
				RequestLogin();
			}
		}

		/// <summary>
		/// Opens the address dialog modally, at most one at a time. The dialog writes a new address
		/// id into the shared StringBuilder, and a non-empty id is then selected in the device
		/// combo. The field is cleared afterwards so address updates stop being forwarded.
		/// </summary>
		private void SpecifyOtherPhone()
		{
			if (windowManageAddresses == null)
			{
				// Create the window before opening it

				StringBuilder newAddress = new StringBuilder("");
				windowManageAddresses = new WindowManageAddresses(ref newAddress);
				windowManageAddresses.Owner = this;
				windowManageAddresses.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				windowManageAddresses.LoadAddresses(userAddresses);
				windowManageAddresses.ShowDialog();

				if (newAddress != null && newAddress.ToString() != "")
				{
					SelectOtherPhoneDevice(newAddress.ToString());
				}
				windowManageAddresses = null;
			}
		}

		/// <summary>
		/// Runs at most once per application run, guarded by the launch pad flag, and logs in
		/// without saving the device choice.
		/// </summary>
		public void AutoLogin()
		{
			if (AdminConfig.Login.AllowAutoLogin
				&& UserConfigManager.AppData.AutoLogin
				&& !WindowLaunchPad.AutoLoginDone)
			{
				Login(false);
				WindowLaunchPad.AutoLoginDone = true;
			}
		}

		/// <summary>
		/// Marshals to the UI thread like the login handler. The mode is looked up by id in the
		/// window's own list, so the stored object is activated rather than the one carried by the
		/// event.
		/// </summary>
		private void ModeSettings_ModeChangeEvent(object sender, UserControlPresenceSettings.ModeChangeEventArgs e)
		{
			if (!this.CheckAccess())
			{
				this.Dispatcher.BeginInvoke(
					DispatcherPriority.Normal,
					new UserControlPresenceSettings.ModeChangeEventManager(this.ModeSettings_ModeChangeEvent),
					sender, e);
				return;
			}

			if (e.mode != null)
			{
				UserMode userMode = (UserMode)e.mode;
				SetActiveMode(UserControlPresenceSettings.GetModeFromId(userMode.id, ref this.userModes));
			}
		}

		/// <summary>
		/// Only a tuning run that finished resumes the login; any other exit leaves the window
		/// idle.
		/// </summary>
		private void windowAudioTuning_AudioTuningExited(object sender, AudioTuningExitedEventArgs e)
		{
			if (e.Finished)
			{
				Login(this.saveDeviceChangeAtLogin);
			}
		}

		/// <summary>
		/// May be raised off the UI thread, so it requeues itself there. Clearing the field first
		/// keeps LoginStopped from closing an alert that is already gone. The session is then ended
		/// with -1 and Cancel is shown again.
		/// </summary>
		private void windowMessageBoxActiveCall_ClickOkEvent()
		{
			// Wrong Thread
			if (!this.CheckAccess())
			{
				this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new WindowMessageBox.ClickedEventManager(windowMessageBoxActiveCall_ClickOkEvent));
				return;
			}

			this.windowMessageBoxActiveCall = null;
			engine.RequestEndSession(-1);
			ButtonCancel.Visibility = Visibility.Visible;
		}
	}
}
