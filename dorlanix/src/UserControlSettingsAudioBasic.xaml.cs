/*
 * Settings panel for basic audio: a ring-mute checkbox, playback and record volume sliders, and a
 * button that opens the audio tuning window. On load it subscribes to AudioManager volume and
 * device events and to the launch pad's permission event, asks the engine for devices, and loads
 * the checkbox; unload removes these subscriptions. Moving a slider only sets a dirty flag, and
 * SaveSettings sends a volume just for each flagged slider before writing the mute setting. Events
 * arriving on other threads are re-posted to the control's dispatcher before they touch the UI.
 */
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Windows.Threading;

using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsAudioBasic.xaml
    /// </summary>
    public partial class UserControlSettingsAudioBasic : UserControl
    {
        /// <summary>
        /// Dirty flags set whenever a slider's ValueChanged handler runs, including for values
        /// written by the AudioManager handlers; they are cleared by LoadSettings and after each
        /// send.
        /// </summary>
        private bool bPlaybackSliderValueChanged = false;
        private bool bRecordSliderValueChanged = false;
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        #region Constructor
        public UserControlSettingsAudioBasic()
        {
            InitializeComponent();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Load UI
        /// </summary>
        public void LoadSettings()
        {

            CheckBoxMuteCallRinging.IsChecked = UserConfigManager.Audio.MuteRinging;
            // Cleared after loading, so a save with no slider movement sends no volume requests.
            this.bPlaybackSliderValueChanged = false;
            this.bRecordSliderValueChanged = false;
        }


        /// <summary>
        /// Save Settings
        /// </summary>
        public void SaveSettings()
        {
            // Supplies the device names; the guid argument is passed as null.
            Info.AudioData data = WindowLaunchPad.AudioManager.AudioData;

            if (this.bPlaybackSliderValueChanged)
            {
                // Playback uses AUDIO_DEVICE_TYPE_PLAYBACK while record uses AUDIO_MICROPHONE;
                // each slider value is truncated to int before sending.
                engine.RequestSetVolume(null, data.PlaybackDevice, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK, (int)SliderPlayBack.Value, true, "dorlanix");
                this.bPlaybackSliderValueChanged = false;
            }

            if (this.bRecordSliderValueChanged)
            {
                engine.RequestSetVolume(null, data.RecordDevice, AudioDeviceType.TYPE.AUDIO_MICROPHONE, (int)SliderRecord.Value, true, "dorlanix");
                this.bRecordSliderValueChanged = false;
            }

            // IsChecked is a nullable bool, so .Value throws InvalidOperationException if the
            // checkbox is in its indeterminate state.
            UserConfigManager.Audio.MuteRinging = CheckBoxMuteCallRinging.IsChecked.Value;
        }

        /// <summary>
        /// To change audio tuning state. Used when audio device is changed.
        /// </summary>
        /// <param name="allow"></param>
        public void UpdateAudioTuningState(bool allow)
        {
            // Disabling tuning also closes any open tuning window.
            ButtonAudioTuning.IsEnabled = allow;

            // close audio tuning window if audio device has been changed.
            if (!allow)
            {
                CloseAudioTuningWindow();
            }
        }


        /// <summary>
        /// Reset Audio Device Tuned Status
        /// </summary>
        /// <param name="bTuned"></param>
        public void SetAudioDeviceTuned(bool bTuned)
        {
            // Indicate whether to show NoticeText
            gridMustRunWizardNotice.Visibility = bTuned ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            // Until the device is tuned, the duplex and volume groups stay disabled and the notice
            // stays visible.
            gridDuplexSettings.IsEnabled = bTuned;
            gridDeviceVolume.IsEnabled = bTuned;
        }


        #endregion

        #region Private methods
        private void CloseAudioTuningWindow()
        {
            // GetInstance yields null when no tuning window is open, and Close is called only
            // otherwise.
            WindowAudioTuning windowAudioTuning = WindowAudioTuning.GetInstance();
            if (null != windowAudioTuning)
            {
                windowAudioTuning.Close();
            }
        }
        #endregion

        #region Event handlers


        /*
         * Reference for AudioController.cs, AudioManager.cs
         */
        /// <summary>
        /// UserControl_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AudioManager audioManager = WindowLaunchPad.AudioManager;
            if (audioManager != null)
            {
                // These subscriptions are removed in UserControl_Unloaded, so each load and unload
                // pair leaves no handler behind.
                audioManager.VolumeUpdated += new AudioManager.VolumeUpdatedEvent(AudioManager_VolumeUpdated);
                audioManager.AudioDevicesUpdated += new AudioManager.AudioDevicesUpdatedEvent(AudioManager_AudioDevicesUpdated);
            }

            // Allow changing of audio setting
            UpdateAudioTuningState(WindowLaunchPad.AllowAudioSettingChanges);
            // The current permission is applied first, then later changes arrive through this
            // event.
            WindowLaunchPad.AllowAudioSettingChangesEvent += new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent);

            // The device request goes out before LoadSettings clears the dirty flags.
            engine.RequestAudioDevices();

            LoadSettings();
        }

        /// <summary>
        /// UserControl_Unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            AudioManager audioManager = WindowLaunchPad.AudioManager;
            if (audioManager != null)
            {
                audioManager.VolumeUpdated -= AudioManager_VolumeUpdated;
                audioManager.AudioDevicesUpdated -= AudioManager_AudioDevicesUpdated;
            }
            // A new delegate with the same target and method compares equal, so this removes the
            // one added on load.
            WindowLaunchPad.AllowAudioSettingChangesEvent -= new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent);
        }

        /// <summary>
        /// AudioManager_AudioDevicesUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void AudioManager_AudioDevicesUpdated(object sender, AudioDevicesUpdatedEventArgs args)
        {
            // CheckAccess is false off the UI thread; BeginInvoke re-posts this handler with the
            // same arguments and returns, so the slider writes happen on the dispatcher thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new AudioManager.AudioDevicesUpdatedEvent(AudioManager_AudioDevicesUpdated), sender, args);
                return;
            }

            AudioManager audioManager = WindowLaunchPad.AudioManager;
            // Both sliders take the manager's current volumes; the event arguments are not read.
            SliderPlayBack.Value = audioManager.AudioData.PlaybackVolume;
            SliderRecord.Value = audioManager.AudioData.RecordVolume;
        }

        /// <summary>
        /// AudioManager_VolumeUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void AudioManager_VolumeUpdated(object sender, VolumeUpdatedEventArgs args)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new AudioManager.VolumeUpdatedEvent(AudioManager_VolumeUpdated), sender, args);
                return;
            }

            AudioManager audioManager = WindowLaunchPad.AudioManager;
            SliderPlayBack.Value = audioManager.AudioData.PlaybackVolume;
            SliderRecord.Value = audioManager.AudioData.RecordVolume;
        }

        private void SliderPlayBack_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Records only that the user may have changed the value; the volume is sent in
            // SaveSettings.
            this.bPlaybackSliderValueChanged = true;
        }

        private void SliderRecord_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.bRecordSliderValueChanged = true;
        }

        private void ButtonAudioTuning_Click(object sender, RoutedEventArgs e)
        {
            // A tuning window opens only when a general settings window exists and no tuning
            // window is already open; the settings window is passed to Create.
            WindowSettingsGeneral windowSettingsGeneral = WindowSettingsGeneral.GetInstance();
            if (null != windowSettingsGeneral)
            {
                WindowAudioTuning windowAudioTuning = WindowAudioTuning.GetInstance();
                if (null == windowAudioTuning)
                {
                    windowAudioTuning = WindowAudioTuning.Create(windowSettingsGeneral);
                    windowAudioTuning.Show();
                }
            }
        }

        public void WindowLaunchPad_AllowAudioSettingChangesEvent(bool allow)
        {
            if (!this.CheckAccess())
            {
                // Posted at Normal priority with the same flag, then handled again on the UI
                // thread.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent), allow);
                return;
            }

            UpdateAudioTuningState(allow);
        }
    #endregion
    }
}
