/*
 * Runs a playback test and a playback-volume slider against the engine obtained from the service
 * locator. Each button click toggles between PlayTest and StopTest using the testing flag, and
 * swaps the button label from resources; unloading stops a running test. UpdateDevice records the
 * active playback device and copies its volume to the slider unless the user is dragging it.
 * Slider changes send that device's volume to the engine.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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
    /// Interaction logic for UserControlAudioTuningPlayback.xaml
    /// </summary>
    public partial class UserControlAudioTuningPlayback : UserControl
    {

        /// <summary>
        /// Mirrors whether the engine was asked to start the test; the click and unload handlers
        /// read it to decide whether to stop.
        /// </summary>
        private bool testing = false;

        /// <summary>
        /// The last device with state true passed to UpdateDevice; it stays null until one arrives,
        /// and no volume is sent while it is null.
        /// </summary>
        private DeviceStatus playbackDevice;
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// True between left mouse down and up on the slider, so device updates don't move the
        /// thumb under the user.
        /// </summary>
        private bool sliding = false;

        #region Constructor

        public UserControlAudioTuningPlayback()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// ButtonTest_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonTest_Click(object sender, RoutedEventArgs e)
        {
            if (IsTesting())
                StopTest();
            else
                PlayTest();
        }

        /// <summary>
        /// UpdateDevice
        /// </summary>
        /// <param name="deviceList"></param>
        public void UpdateDevice(DeviceStatus[] deviceList)
        {
            if (deviceList != null)
            {
                foreach (DeviceStatus device in deviceList)
                {
                    // Every device with state true overwrites playbackDevice, so when several are
                    // active the last one in the array wins.
                    if (device.state)
                    {
                        // A device that doesn't specify a volume still becomes the playback device
                        // but leaves the slider alone.
                        if (device.volumeSpecified && !sliding)
                            SliderVolume.Value = device.volume;

                        playbackDevice = device;
                    }
                }
            }
        }

        /// <summary>
        /// Play audio test
        /// </summary>
        public void PlayTest()
        {
            testing = true;

            // SetResourceReference looks up the label by resource key, so the text follows later
            // resource changes.
            ButtonTest.SetResourceReference(ContentProperty, "String_ButtonStop");
            engine.RequestStartPlaybackTest();
        }

        /// <summary>
        /// Stop audio test
        /// </summary>
        public void StopTest()
        {
            testing = false;

            ButtonTest.SetResourceReference(ContentProperty, "String_ButtonTest");
            engine.RequestEndPlaybackTest();
        }

        /// <summary>
        /// Is audio test playing or stopped
        /// </summary>
        /// <returns>if playback is testing</returns>
        public bool IsTesting()
        {
            return testing;
        }

        /// <summary>
        /// SliderVolume_ValueChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVolume_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The slider value is truncated to int, so 42.7 is sent as 42.
            if (playbackDevice != null)
                engine.RequestSetVolume(playbackDevice.guid, playbackDevice.name, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK, (int)SliderVolume.Value, true, "dorlanix");
        }


        /// <summary>
        /// SliderVolume_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            sliding = true;
        }


        /// <summary>
        /// SliderVolume_MouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVolume_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            sliding = false;
        }


        /// <summary>
        /// UserControl_Unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only a running test is stopped, so unloading sends no end request for a test that
            // never started.
            if (testing)
                StopTest();
        }


    }
}
