/*
 * Code-behind for the audio settings view: it makes a UserControlSettingsAudioViewModel its data
 * context, forwards Loaded and Unloaded to it, and passes device, volume and USB messages from the
 * SparkManager layer into it. Save, cancel and the response handlers share one pattern: when the
 * view model or a status code reports failure, an audio-error box is shown unless CitrixMode is
 * true, and the device and volume controls are disabled. The save and device-list paths act only
 * when the outgoing-calls view model exists and its mode is MyComputer, and they disable controls
 * only together with the message. A static field exposes the last constructed control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using String = System.String;

namespace dorlanix
{
    public partial class UserControlSettingsAudio : UserControl
    {
        dorlanix.ViewModel.UserControlSettingsAudioViewModel audioSettings;
        /// <summary>
        /// Overwritten by every constructor call and never cleared in this class, so GetInstance
        /// returns the most recently created control, or null before the first one.
        /// </summary>
        static UserControlSettingsAudio instance = null;
        public UserControlSettingsAudio()
        {
            InitializeComponent();

            audioSettings = new ViewModel.UserControlSettingsAudioViewModel();
            this.DataContext = audioSettings;

            instance = this;
            //Hide the advanced tab unless it is configured to be shown.
            if (!Config.AdminConfig.UISettings.ShowAdvancedAudioTab)
            {
                TabItemAdvanced.Visibility = Visibility.Collapsed;
            }
        }

        #region AudioSettingsRelated

        #region EventHandlers
        public void VolumePowerChangeEvent_Received(VolumePowerChangeEvent evt)
        {
            // Only the two power values are copied into the view model; the event object itself is
            // not kept.
            audioSettings.SpeakerPower = evt.speakerPower;
            audioSettings.RingerPower = evt.ringerPower;
        }
        #endregion EventHandlers

        #region UserActions

        public static UserControlSettingsAudio GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// If the outgoing-calls view model singleton is null, nothing is saved at all. A failed
        /// save is reported only in MyComputer call mode; in any other mode the failure is silent
        /// and the controls stay enabled.
        /// </summary>
        public void SaveSettings()
        {
            ViewModel.UserControlSettingsOutgoingCallsViewModel model;
            model = ViewModel.UserControlSettingsOutgoingCallsViewModel.GetInstance();
            if (model != null)
            {
                bool isSuccess = audioSettings.SaveSettings();
                if (!isSuccess && model.CallMode == Info.CallModeType.MyComputer)
                {
                    if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                    {
                        WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_LabelAudioSettingsErrorSaveDevices").ToString(),
                                                 WindowMessageBox.MessageType.STOP);
                        // Disabling sits inside the CitrixMode check here, so with CitrixMode true
                        // a failed save leaves the controls enabled, unlike the cancel and
                        // response paths.
                        DisableAllControls();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike SaveSettings, this runs whatever the outgoing-calls mode is and needs no
        /// outgoing-calls view model.
        /// </summary>
        public void CancelSettings()
        {
            bool isSuccess = audioSettings.CancelSettings();
            if (isSuccess == false)
            {
                if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                {
                    WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_LabelAudioSettingsErrorCancelDevices").ToString(),
                                          WindowMessageBox.MessageType.STOP);
                }
                // Controls are disabled even when the message box is suppressed.
                DisableAllControls();
            }
        }

        /// <summary>
        /// Locks the speaker, microphone and ringing selectors, both volume sliders and both test
        /// buttons; nothing in this class re-enables them, so they stay disabled for the life of
        /// this control.
        /// </summary>
        private void DisableAllControls()
        {
            ComboBoxSpeaker.IsEnabled = false;
            SliderSpeakerVolume.IsEnabled = false;
            ButtonSpeakerTest.IsEnabled = false;
            ComboBoxMicrophone.IsEnabled = false;
            ComboBoxRinging.IsEnabled = false;
            SliderRingingVolume.IsEnabled = false;
            ButtonRingingTest.IsEnabled = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            audioSettings.Loaded();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            audioSettings.Unloaded();
        }
        #endregion UserActions
        #region SparkSDKResponses

        public void AudioDevices_Received(object msg)
        {
            ViewModel.UserControlSettingsOutgoingCallsViewModel model;

            model = ViewModel.UserControlSettingsOutgoingCallsViewModel.GetInstance();
            if (model != null)
            {
                // The view model both applies the device list and reports whether it could; only a
                // false result in MyComputer mode leads to the no-devices message.
                bool isSucess = audioSettings.UpdateDevices(msg);
                if (!isSucess && model.CallMode == Info.CallModeType.MyComputer)
                {
                    if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                    {
                        WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_LabelAudioSettingsErrorNoDevices").ToString(),
                                               WindowMessageBox.MessageType.STOP);
                        DisableAllControls();
                    }
                }
            }
        }

        //called when SetAudioDevices fails
        public void SetAudioDevicesResponse_Received(object msg)
        {
            // The cast throws InvalidCastException if msg is not a SetAudioDevicesResponse.
            SetAudioDevicesResponse evt = (SetAudioDevicesResponse)msg;
            // Any status code other than SUCCESS counts as failure, including values that match no
            // named ReturnCode.
            ReturnCode rCode = (ReturnCode)evt.statusCode;
            if (rCode != ReturnCode.SUCCESS)
            {
                if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                {
                    WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_LabelAudioSettingsErrorSetDevices").ToString(),
                                             WindowMessageBox.MessageType.STOP);
                }
                DisableAllControls();
            }
        }
        //Called when GetVolume comes back
        public void GetVolumeResponse_Received(object msg)
        {
            // SetVolume both applies the returned volume and reports success; false selects the
            // GetVolume error text.
            bool isSuccess = audioSettings.SetVolume(msg);
            if (isSuccess == false)//failed to set the volume
            {
                if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                {
                    WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_LabelAudioSettingsErrorGetVolume").ToString(),
                                             WindowMessageBox.MessageType.STOP);
                }
                DisableAllControls();
            }
        }

        //When user drags the volume slider, called when SetVolume fails
        public void SetVolumeResponse_Received(object msg)
        {
            // The cast throws InvalidCastException if msg is not a SetVolumeResponse.
            SetVolumeResponse evt = (SetVolumeResponse)msg;
            ReturnCode rCode = (ReturnCode)evt.statusCode;
            if (rCode != ReturnCode.SUCCESS)
            {
                if (Config.AdminConfig.InstallConfig.CitrixMode == false)
                {
                    WindowMessageBox.Show(WindowLaunchPad.GetInstance(), this.FindResource("String_TitleAudioError").ToString(), this.FindResource("String_MessageSetVolumeFailed").ToString(),
                                           WindowMessageBox.MessageType.STOP);
                }
                DisableAllControls();
            }
        }

        //Spark notifies client when a USB device is added/removed
        public void USBDeviceChangeEvent_Received(object msg)
        {
            // Passed straight through, with no error message and no change to the enabled state of
            // the controls.
            audioSettings.USBDeviceChangeEvent(msg);
        }

        #endregion SparkSDKResponses

        #endregion AudioSettingsRelated
    }
}
