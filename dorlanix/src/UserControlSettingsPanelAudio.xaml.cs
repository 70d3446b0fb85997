/*
 * Code-behind for the audio settings panel. It gives the panel an auto-saving view model as its
 * DataContext and forwards engine messages about devices, volume and power to it. Failures show a
 * stop dialog unless the install runs in Citrix mode. Save and device errors are reported only
 * when the outgoing-call view model exists and its call mode is MyComputer. The most recently
 * constructed panel is reachable through the static GetInstance.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;

namespace dorlanix
{
    public partial class UserControlSettingsPanelAudio : UserControl
    {
        private dorlanix.ViewModel.UserControlSettingsAudioViewModel audioSettings;
		
		/// <summary>
		/// Overwritten by each constructor, so GetInstance returns the last panel created, or null
		/// before any exists.
		/// </summary>
		private static UserControlSettingsPanelAudio instance;

        public UserControlSettingsPanelAudio()
        {
            InitializeComponent();

            audioSettings = new dorlanix.ViewModel.UserControlSettingsAudioViewModel();
            audioSettings.AutoSaveChanges = true;
            this.DataContext = audioSettings;
			
			instance = this; 
        }

		public static UserControlSettingsPanelAudio GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// If the outgoing-call view model does not exist, audioSettings.SaveSettings is never
		/// called. When it does exist, a failed save shows an error only in MyComputer call mode
		/// outside Citrix mode.
		/// </summary>
		public void SaveSettings()
		{
			dorlanix.ViewModel.UserControlSettingsOutgoingCallsViewModel outgoingAudioSettings = dorlanix.ViewModel.UserControlSettingsOutgoingCallsViewModel.GetInstance();
			if (null != outgoingAudioSettings)
			{
				if (!audioSettings.SaveSettings() &&
						 outgoingAudioSettings.CallMode == Info.CallModeType.MyComputer &&
						 dorlanix.Config.AdminConfig.InstallConfig.CitrixMode == false)
				{
					WindowMessageBox.Show(
							Window.GetWindow(this),
							FindResource("String_TitleAudioError").ToString(),
							FindResource("String_LabelAudioSettingsErrorSaveDevices").ToString(),
							WindowMessageBox.MessageType.STOP);
				}
			}
		}

		/// <summary>
		/// Reads e.NewValue, not Visibility. A panel hidden because an ancestor is hidden counts
		/// as hidden here.
		/// </summary>
		private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// The view model is told to load each time the panel becomes visible and to unload
			// each time it is hidden.
			if ((bool)e.NewValue)
			{
				this.audioSettings.Loaded();
			}
			else
			{
				this.audioSettings.Unloaded();
			}
		}

		public void USBDeviceChangeEvent_Received(object msg)
		{
			audioSettings.USBDeviceChangeEvent(msg);
		}

		public void AudioDevices_Received(object msg)
		{
			dorlanix.ViewModel.UserControlSettingsOutgoingCallsViewModel outgoingAudioSettings = dorlanix.ViewModel.UserControlSettingsOutgoingCallsViewModel.GetInstance();
			// Devices are updated even when the outgoing-call view model is missing; only the
			// dialog depends on it.
			bool gotUsableDevice = audioSettings.UpdateDevices(msg);
			if (null != outgoingAudioSettings &&
					!gotUsableDevice &&
					outgoingAudioSettings.CallMode == Info.CallModeType.MyComputer &&
					dorlanix.Config.AdminConfig.InstallConfig.CitrixMode == false)
			{
				WindowMessageBox.Show(
						Window.GetWindow(this),
						FindResource("String_TitleAudioError").ToString(),
						FindResource("String_LabelAudioSettingsErrorNoDevices").ToString(),
						WindowMessageBox.MessageType.STOP);
			}
		}

		public void SetAudioDevicesResponse_Received(object msg)
		{
			SetAudioDevicesResponse response = (SetAudioDevicesResponse)msg;
			// Any status code other than SUCCESS counts as failure.
			ReturnCode retCode = (ReturnCode)response.statusCode;
			if (retCode != ReturnCode.SUCCESS)
			{
				if (dorlanix.Config.AdminConfig.InstallConfig.CitrixMode == false)
				{
					WindowMessageBox.Show(
							Window.GetWindow(this),
							FindResource("String_TitleAudioError").ToString(),
							FindResource("String_LabelAudioSettingsErrorSetDevices").ToString(),
							WindowMessageBox.MessageType.STOP);
				}
			}
		}

		public void GetVolumeResponse_Received(object msg)
		{
			// A false result from SetVolume is reported as a failure to read the volume.
			bool isOk = audioSettings.SetVolume(msg);
			if (!isOk)
			{
				if (dorlanix.Config.AdminConfig.InstallConfig.CitrixMode == false)
				{
					WindowMessageBox.Show(
							Window.GetWindow(this),
							FindResource("String_TitleAudioError").ToString(),
							FindResource("String_LabelAudioSettingsErrorGetVolume").ToString(),
							WindowMessageBox.MessageType.STOP);
				}
			}
		}

		public void SetVolumeResponse_Received(object msg)
		{
			SetVolumeResponse response = (SetVolumeResponse)msg;
			ReturnCode retCode = (ReturnCode)response.statusCode;
			if (retCode != ReturnCode.SUCCESS)
			{
				if (dorlanix.Config.AdminConfig.InstallConfig.CitrixMode == false)
				{
					WindowMessageBox.Show(
							Window.GetWindow(this),
							FindResource("String_TitleAudioError").ToString(),
							FindResource("String_MessageSetVolumeFailed").ToString(),
							WindowMessageBox.MessageType.STOP);
				}
			}
		}

		/// <summary>
		/// Copies both power values straight onto the view model.
		/// </summary>
		public void VolumePowerChangeEvent_Received(VolumePowerChangeEvent evt)
		{
			audioSettings.SpeakerPower = evt.speakerPower;
			audioSettings.RingerPower = evt.ringerPower;
		}
	}
}
