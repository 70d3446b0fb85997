/*
 * Shows a single About window reporting product, protocol, library, login and server details.
 * Create keeps one static instance and reuses it until Window_Closed clears the field. Each time
 * the window loads, Window_Loaded fills every field from MachineData, EndpointManager and
 * WindowLaunchPad state. It then calls BuildInstalledFeaturesList to show the optional feature
 * lines.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.Config;
using dorlanix.Info;

namespace dorlanix
{
	public partial class WindowAbout : Window
	{
		private EndpointManager endpointManager;
		/// <summary>
		/// Holds the one open window, or null when none is open.
		/// </summary>
		private static WindowAbout instance;

		public static WindowAbout GetInstance()
		{
			return instance;
		}

		// factory method keeps from having multiple instances
		public static WindowAbout Create(Window owner, EndpointManager endpointManager)
		{
			// An existing window is returned as is, ignoring the owner and endpointManager passed
			// this time.
			if (instance == null)
			{
				instance = new WindowAbout(endpointManager);
				instance.Owner = owner;
				instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			return instance;
		}

		private WindowAbout(EndpointManager endpointManager)
		{
			this.endpointManager = endpointManager;
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			bool isLoggedIn = WindowLaunchPad.IsLoggedIn;

			TextBlockProductVersion.Text = MachineData.ProductVersion;
			// Any protocol other than SIP is shown as H.323.
			TextBlockProtocol.Text = EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.SIP ? "SIP" : "H.323";

			// A null or empty library version shows the localized unknown label instead.
			if (String.IsNullOrEmpty(endpointManager.AudioLibraryVersion))
			{
				TextBlockAudioVersion.Text = FindResource("String_LabelUnknown").ToString();
			}
			else
			{
				TextBlockAudioVersion.Text = endpointManager.AudioLibraryVersion;
			}
			if (String.IsNullOrEmpty(endpointManager.VideoLibraryVersion))
			{
				TextBlockVideoVersion.Text = FindResource("String_LabelUnknown").ToString();
			}
			else
			{
				TextBlockVideoVersion.Text = endpointManager.VideoLibraryVersion;
			}
			// Account, server and licensing rows appear only after login; the phone type row also
			// needs the H.323 protocol.
			StackPanelExtension.Visibility = (isLoggedIn ? Visibility.Visible : Visibility.Collapsed);
			StackPanelLoginMode.Visibility = (isLoggedIn ? Visibility.Visible : Visibility.Collapsed);
			StackPanelServer.Visibility = (isLoggedIn ? Visibility.Visible : Visibility.Collapsed);
			StackPanelServerVersion.Visibility = (isLoggedIn ? Visibility.Visible : Visibility.Collapsed);
			StackPanelVideoLicensed.Visibility = (isLoggedIn ? Visibility.Visible : Visibility.Collapsed);
			bool visibility = (EndpointManager.SignalProtocol == Galdevia.UCA.SparkManager.etSignalProtocol.H323 && isLoggedIn);
			StackPanelPhoneType.Visibility = (visibility ? Visibility.Visible : Visibility.Collapsed);

			TextBlockExtension.Text = WindowLaunchPad.SparkConfig.UserAccount;
			// A login mode outside these three cases leaves TextBlockLoginMode unchanged.
			switch ((Info.CallModeType)WindowLaunchPad.SparkConfig.LoginMode)
			{
				case Info.CallModeType.MyComputer:
					TextBlockLoginMode.Text = FindResource("String_LabelMyComputer").ToString();
					break;
				case Info.CallModeType.DeskPhone:
					TextBlockLoginMode.Text = FindResource("String_LabelDeskPhone").ToString();
					break;
				case Info.CallModeType.OtherPhone:
					// Other-phone mode appends the telecommute number in parentheses after the
					// label.
					TextBlockLoginMode.Text = string.Format("{0} ({1})", FindResource("String_LabelOtherPhone").ToString(), WindowLaunchPad.SparkConfig.TelecommuteNumber);
					break;
			}

			TextBlockServer.Text = endpointManager.ServerAddress;
			TextBlockPhoneName.Text = endpointManager.PhoneName;
			TextBlockServerVersion.Text = endpointManager.ServerVersion;

			// Video licensing also decides whether the video library version row is shown.
			bool isVideoAvailable = WindowLaunchPad.GetInstance().IsVideoAvailable();
			TextBlockVideoLicensed.Text = (isVideoAvailable ? FindResource("String_ButtonYes").ToString() : FindResource("String_ButtonNo").ToString());
			StackPanelVideoVersion.Visibility = (isVideoAvailable ? Visibility.Visible : Visibility.Collapsed);

			BuildInstalledFeaturesList();
		}

		/// <summary>
		/// Each enabled feature makes its line visible, and the enclosing grid stays collapsed
		/// unless at least one was shown. Lines are never hidden here, so a disabled feature keeps
		/// whatever visibility its line already had.
		/// </summary>
		private void BuildInstalledFeaturesList()
		{
			bool visible = false;

			if (WindowLaunchPad.SparkConfig.EnableVideo == true)
			{
				TextBlockFeatureVideo.Visibility = Visibility.Visible;
				visible = true;
			}

			if (WindowLaunchPad.SparkConfig.EnableOneXPortal)
			{
				TextBlockFeaturePortal.Visibility = Visibility.Visible;
				visible = true;
			}

			if (dorlanix.Config.AdminConfig.InstallConfig.CitrixMode.Value == true)
			{
				TextBlockCitrix.Visibility = Visibility.Visible;
				visible = true;
			}
			GridInstalledFeatures.Visibility = (visible ? Visibility.Visible : Visibility.Collapsed);
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// Clearing the static field lets the next Create build a new window.
			instance = null;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Utility.ActivateOwner(this);
		}

		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Runs after the content has rendered, so it has a measured size. The position check
		/// follows the resize because a larger window may extend past the screen.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			//adjust the window size to cover the content
			WindowUtility.AdjustContentSize(this);

			//validate window position after resized
			WindowUtility.ValidateWindowPosition(this);
		}

		/// <summary>
		/// Pressing the left mouse button on the window lets the user drag it.
		/// </summary>
		private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.DragMove();
		}
	}
}
