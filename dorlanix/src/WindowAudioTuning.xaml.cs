/*
 * Runs a one-window audio tuning wizard. It moves through five pages (devices, playback, record,
 * background noise test, finish) by showing one child control and collapsing the others. Button
 * handlers send requests to the engine, and outside code passes the engine's replies into
 * ProcessResponse and ProcessEvent. On the devices page, Next shows a notice and applies the
 * chosen devices. A successful SetAudioDevicesResponse then starts the receive clarity test, and
 * that test's end event closes the notice and opens the playback page. When the window closes,
 * AudioTuningExited reports whether Finish was pressed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Help;

namespace dorlanix
{
    /// <summary>
    /// Event data for AudioTuningExited; Finished is true only when ButtonFinish_Click ran before
    /// the window closed.
    /// </summary>
    public class AudioTuningExitedEventArgs : EventArgs
    {
        private bool finished;

        public bool Finished
        {
            get { return finished; }
        }

        public AudioTuningExitedEventArgs(bool finished)
        {
            this.finished = finished;
        }
    };

    /// <summary>
    /// Interaction logic for WindowAudioTuning.xaml
    /// </summary>
    public partial class WindowAudioTuning : Window
    {
        public delegate void AudioTuningExitedEvent(object sender, AudioTuningExitedEventArgs e);

        // The version the wizard must have been run with.  If the version
        // that last ran the wizard is greater than or equal to this value
        // then there is no need to run the audio tuning wizard.
        static readonly string minTuningWindowsVersionSupported = "5.2.0.07";

        /// <summary>
        /// Raised once per window, from Window_Closed, after the single-instance reference has been
        /// cleared.
        /// </summary>
        public event AudioTuningExitedEvent AudioTuningExited;

        /// <summary>
        /// The one open wizard window: Create reuses it while it is set, and Window_Closed resets
        /// it so the next Create builds a fresh window.
        /// </summary>
        static WindowAudioTuning instance;

        /// <summary>
        /// Progress notice shown while the chosen devices are examined;
        /// ReceiveClarityTestEndedEvent closes it and sets this back to null.
        /// </summary>
        WindowMessageBox windowMessageBox;
        /// <summary>
        /// Set only by the Finish button, so closing the window any other way reports false.
        /// </summary>
        bool tuningFinished;
        /// <summary>
        /// Resolved by the field initializer, which runs before the constructor body, so the engine
        /// is ready when the constructor requests devices.
        /// </summary>
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// Returns null when no wizard window is open.
        /// </summary>
        public static WindowAudioTuning GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Owner and centring are applied only when a new window is built; a later call with
        /// another owner returns the existing window with its first owner.
        /// </summary>
        public static WindowAudioTuning Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowAudioTuning();
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return instance;
        }

        public static bool IsTuningWizardRunRequired()
        {
            return (dorlanix.Config.UserConfigManager.AppData.LastTuningWizardVersionRun.CompareTo(minTuningWindowsVersionSupported) < 0);
        }

        /// <summary>
        /// Private so only Create makes a window; the device request fills the pages when
        /// GetAudioDevicesResponse comes back.
        /// </summary>
        private WindowAudioTuning()
        {
            this.InitializeComponent();

            engine.RequestAudioDevices();
        }

        /// <summary>
        /// Routes engine events by their runtime type; types not listed here are ignored.
        /// </summary>
        public void ProcessEvent(object msg)
        {
            if (msg is AudioDeviceSelectionEvent)
            {                
                // A device change made elsewhere triggers a fresh device list.
                engine.RequestAudioDevices();
            }
            else if (msg is BackgroundNoiseTestEndedEvent)
            {
                BackgroundNoiseTestEndedEvent evt = (BackgroundNoiseTestEndedEvent)msg;
                // Undoes the lock placed when StartBackgroundNoiseTestResponse succeeded:
                // navigation is enabled again and the wait cursor goes away.
                AudioTuningTest.TestCompleted();

                ButtonNext.IsEnabled = true;
                ButtonBack.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
            }
            else if (msg is MicrophoneLevelEvent)
            {
                MicrophoneLevelEvent evt = (MicrophoneLevelEvent)msg;
                // Feeds live microphone levels to the record page while monitoring is running.
                AudioTuningRecord.UpdateMicrophoneLevel(evt.level);
            }
            else if (msg is ReceiveClarityTestEndedEvent)
            {
                ReceiveClarityTestEndedEvent receiveClarityEvent = (ReceiveClarityTestEndedEvent)msg;
                // The notice exists only if Next was pressed on the devices page, so it is checked
                // for null before closing.
                if (windowMessageBox != null)
                {
                    windowMessageBox.Close();
                    windowMessageBox = null;
                }

                // This is the only path from the devices page to the playback page; Next on the
                // devices page does not switch pages itself.
                AudioTuningDevices.Visibility = Visibility.Collapsed;
                AudioTuningPlayback.Visibility = Visibility.Visible;
                ButtonNext.IsEnabled = true;
                ButtonBack.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles replies to engine requests by type; a status other than SUCCESS leaves the
        /// window unchanged.
        /// </summary>
        public void ProcessResponse(object msg)
        {
            if (msg is GetAudioDevicesResponse)
            {
                GetAudioDevicesResponse rsp = (GetAudioDevicesResponse)msg;

                ReturnCode code = (ReturnCode)rsp.statusCode;
                if (code == ReturnCode.SUCCESS)
                {
                    bool hasPlaybackDevices = false;
                    if ((rsp.playbackList != null) &&
                        (rsp.playbackList.Length > 0))
                    {
                        hasPlaybackDevices = true;
                    }

                    bool hasMicrophoneDevices = false;
                    if ((rsp.microphoneList != null) &&
                        (rsp.microphoneList.Length > 0))
                    {
                        hasMicrophoneDevices = true;
                    }

                    // With no playback device or no microphone (null or empty list), a stop
                    // message is shown and the window is closed.
                    if (!hasPlaybackDevices || !hasMicrophoneDevices)
                    {
                        WindowMessageBox.Show(this, this.FindResource("String_LabelAudioTuningStopped").ToString(), this.FindResource("String_LabelNoSoundDevice").ToString(), WindowMessageBox.MessageType.STOP);
                        Close();
                    }

                    // All three lists go to the devices page; the playback and record pages each
                    // get only their own list.
                    AudioTuningDevices.UpdateDevices(rsp.playbackList, rsp.microphoneList, rsp.ringerList);
                    AudioTuningPlayback.UpdateDevice(rsp.playbackList);
                    AudioTuningRecord.UpdateDevice(rsp.microphoneList);
                }
            }
            else if (msg is SetAudioDevicesResponse)
            {
                SetAudioDevicesResponse rsp = (SetAudioDevicesResponse)msg;

                ReturnCode code = (ReturnCode)rsp.statusCode;
                if (code == ReturnCode.SUCCESS)
                {
                    // Applying devices leads straight into the receive clarity test, whose end
                    // event advances to the playback page.
                    engine.RequestStartReceiveClarityTest();
                }
            }
            else if (msg is StartBackgroundNoiseTestResponse)
            {
                StartBackgroundNoiseTestResponse rsp = (StartBackgroundNoiseTestResponse)msg;

                ReturnCode code = (ReturnCode)rsp.statusCode;
                if (code == ReturnCode.SUCCESS)
                {
                    // Locks navigation and shows a wait cursor until BackgroundNoiseTestEndedEvent
                    // arrives.
                    ButtonNext.IsEnabled = false;
                    ButtonBack.IsEnabled = false;

                    this.Cursor = Cursors.Wait;
                }
            }
        }

        /// <summary>
        /// Lets the user drag the window by its custom background.
        /// </summary>
        private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A blank last-run version means the wizard has never run. In that case AECMode is set
            // to 3 inside its own committed transaction.
            if (UserConfigManager.AppData.LastTuningWizardVersionRun.Trim().Length == 0)
            {
                WindowLaunchPad.SparkConfig.BeginTransaction();
                WindowLaunchPad.SparkConfig.AECMode = 3;
                WindowLaunchPad.SparkConfig.CommitTransaction();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Stops tests that would otherwise keep running after the window is gone. Microphone
            // monitoring is active only while the record page is shown, so it is ended only in
            // that case.
            StopPlaybackTest();

            if (AudioTuningRecord.Visibility == Visibility.Visible)
            {
                engine.RequestEndMonitorMicrophoneLevel();
            }

            Utility.ActivateOwner(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Cleared before the event is raised, so a handler that calls Create gets a new window
            // instead of the closing one.
            WindowAudioTuning.instance = null;
            NotifyAudioTuningExited(tuningFinished);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stops the playback page's test only if one is running, so it is safe to call from any
        /// page.
        /// </summary>
        private void StopPlaybackTest()
        {
            if (AudioTuningPlayback.IsTesting())
            {
                AudioTuningPlayback.StopTest();
            }
        }

        /// <summary>
        /// Moves back one page from whichever page is visible, undoing what Next started. Leaving
        /// the record page ends microphone monitoring, and returning to it starts monitoring again.
        /// </summary>
        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            if (AudioTuningPlayback.Visibility == Visibility.Visible)
            {
                AudioTuningPlayback.Visibility = Visibility.Collapsed;
                AudioTuningDevices.Visibility = Visibility.Visible;

                // The devices page is refreshed on return, because the device list may have
                // changed since it was last shown.
                engine.RequestAudioDevices();

                StopPlaybackTest();
            }
            else if (AudioTuningRecord.Visibility == Visibility.Visible)
            {
                AudioTuningRecord.Visibility = Visibility.Collapsed;
                AudioTuningPlayback.Visibility = Visibility.Visible;

                engine.RequestEndMonitorMicrophoneLevel();
            }
            else if (AudioTuningTest.Visibility == Visibility.Visible)
            {
                AudioTuningTest.Visibility = Visibility.Collapsed;
                AudioTuningRecord.Visibility = Visibility.Visible;

                engine.RequestStartMonitorMicrophoneLevel();
            }
            else if (AudioTuningFinish.Visibility == Visibility.Visible)
            {
                AudioTuningFinish.Visibility = Visibility.Collapsed;
                AudioTuningTest.Visibility = Visibility.Visible;
                // Reverses the swap made when the finish page was reached.
                ButtonNext.Visibility = Visibility.Visible;
                ButtonFinish.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Moves forward one page from whichever page is visible; the devices page is the exception
        /// and advances only via ReceiveClarityTestEndedEvent.
        /// </summary>
        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            if (AudioTuningDevices.Visibility == Visibility.Visible)
            {
                ButtonNext.IsEnabled = false;
                // No title is given; the notice kind takes no input, and ProcessEvent closes it.
                windowMessageBox = WindowMessageBox.Create(this, "", this.FindResource("String_LabelExaminingSound").ToString(), WindowMessageBox.MessageType.NOTIFY_NO_INPUT);
                windowMessageBox.Show();

                AudioTuningDevices.SetDevices();
            }
            else if (AudioTuningPlayback.Visibility == Visibility.Visible)
            {
                AudioTuningPlayback.Visibility = Visibility.Collapsed;
                AudioTuningRecord.Visibility = Visibility.Visible;

                StopPlaybackTest();

                // Monitoring starts on entering the record page and is ended on leaving it by
                // Next, Back or closing.
                engine.RequestStartMonitorMicrophoneLevel();
            }
            else if (AudioTuningRecord.Visibility == Visibility.Visible)
            {                
                AudioTuningRecord.Visibility = Visibility.Collapsed;
                AudioTuningTest.Visibility = Visibility.Visible;

                // Monitoring ends as the record page is left for the background noise test.
                engine.RequestEndMonitorMicrophoneLevel();
            }
            else if (AudioTuningTest.Visibility == Visibility.Visible)
            {
                AudioTuningTest.Visibility = Visibility.Collapsed;
                AudioTuningFinish.Visibility = Visibility.Visible;
                
                // On the last page, Finish replaces Next.
                ButtonNext.Visibility = Visibility.Collapsed;
                ButtonFinish.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Marks the run as finished for AudioTuningExited and tells the engine, disabling Finish
        /// so it is sent once; the window is not closed here.
        /// </summary>
        private void ButtonFinish_Click(object sender, RoutedEventArgs e)
        {
            tuningFinished = true;
            ButtonFinish.IsEnabled = false;
            engine.RequestAudioTuningWizardCompleted();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenHelp();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                OpenHelp();
            }
        }

        /// <summary>
        /// Chooses the help topic for the visible page, falling back to the general wizard topic if
        /// none is visible.
        /// </summary>
        private void OpenHelp()
        {
            ID id = ID.Window_AudioTuning;

            if (AudioTuningDevices.Visibility == Visibility.Visible)
            {
                id = ID.Window_AudioTuning_SelectDevice;
            }
            else if (AudioTuningPlayback.Visibility == Visibility.Visible)
            {
                id = ID.Window_AudioTuning_PlaybackVolume;
            }
            else if (AudioTuningRecord.Visibility == Visibility.Visible)
            {
                id = ID.Window_AudioTuning_RecordVolume;
            }
            else if (AudioTuningTest.Visibility == Visibility.Visible)
            {
                id = ID.Window_AudioTuning_BackgroundTest;
            }
            else if (AudioTuningFinish.Visibility == Visibility.Visible)
            {
                id = ID.Window_AudioTuning_Completed;
            }

            Help.Content.Open(id);
        }

        /// <summary>
        /// Raised only when there are subscribers, with the finished flag passed in.
        /// </summary>
        private void NotifyAudioTuningExited(bool finished)
        {
            if (AudioTuningExited != null)
            {
                AudioTuningExitedEventArgs args = new AudioTuningExitedEventArgs(finished);
                AudioTuningExited(this, args);
            }
        }
    }
}
