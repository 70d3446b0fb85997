/*
 * Manages a microphone recording tuning panel: device status lists pick the active record device,
 * level updates drive a meter, and two sliders set either the record volume directly or an
 * automatic gain (AGC) comfort level. Each slider change writes TransmitGain (and, for the comfort
 * slider, AGCComfortLevel) into WindowLaunchPad.SparkConfig, then asks the engine to set the
 * microphone volume of the tracked device. One shared sliding flag, raised on mouse down and
 * cleared on mouse up on either slider, keeps incoming device updates from moving the volume
 * slider during a drag. On load the panel starts in AGC mode and maps the stored comfort level
 * back onto the slider.
 */
namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CommonServiceLocator;
    using SparkManager = Galdevia.UCA.SparkManager;


    public partial class UserControlAudioTuningRecord : UserControl
    {
		/// <summary>
		/// Comfort slider positions run from 0 to ComfortLevels - 1, but both mappings divide by
		/// ComfortLevels itself.
		/// </summary>
		readonly int ComfortLevels = 64;
		readonly float DefaultTransmitGain = 0.4f;

        private SparkManager.DeviceStatus recordDevice = null;
        SparkManager.IEngine engine = ServiceLocator.Current.GetInstance<SparkManager.IEngine>();
        bool sliding = false;

        public UserControlAudioTuningRecord()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// When several devices have state true, the last one in the list becomes recordDevice; a
        /// null list leaves the previous device in place.
        /// </summary>
        public void UpdateDevice(SparkManager.DeviceStatus[] deviceList)
        {
            if (deviceList != null)
            {
                foreach (SparkManager.DeviceStatus d in deviceList)
                {
                    if (d.state == true)
                    {
						// refresh slider value only when not sliding
						if (d.volumeSpecified && !sliding)
                            SliderVolume.Value = d.volume;

                        recordDevice = d;
                    }
                }
            }
        }

        public void UpdateMicrophoneLevel(int level)
        {
            ProgressBarLevel.Value = level;
        }

        private void SliderVolume_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Until UpdateDevice has found an active device, volume changes reach neither the
            // config nor the engine.
            if (recordDevice != null)
            {
				// Apply "DefaultTransmitGain"
				WindowLaunchPad.SparkConfig.TransmitGain = DefaultTransmitGain.ToString("0.00",
					System.Globalization.CultureInfo.InvariantCulture);

                // Change record volume
                engine.RequestSetVolume(recordDevice.guid, recordDevice.name,
                    SparkManager.AudioDeviceType.TYPE.AUDIO_MICROPHONE, (int)SliderVolume.Value, true, "dorlanix");
            }
        }

		private void SliderVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			sliding = true;
		}

		private void SliderVolume_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			sliding = false;
		}

		private void RadioButtonDontUseAGC_Checked(object sender, RoutedEventArgs e)
        {
			SliderComfortLevel.IsEnabled = false;
			SliderVolume.IsEnabled = true;

			GridCaret.Visibility = Visibility.Hidden;
        }

		private void RadioButtonUseAGC_Checked(object sender, RoutedEventArgs e)
        {
			SliderComfortLevel.IsEnabled = true;
			SliderVolume.IsEnabled = false;

			GridCaret.Visibility = Visibility.Visible;
        }

		private void SliderComfortLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// update WindowLaunchPad.SparkConfig.AGCComfortLevel
			int comfortValueRange = Config.UserConfigManager.Audio.MaxAGCComfortLevel - Config.UserConfigManager.Audio.MinAGCComfortLevel;
			// Higher slider values give lower comfort levels: with min 10 and max 74 (range 64),
			// slider 16 gives 10 + 64 * (1 - 16/64) = 58, and the top position 63 gives 11, never
			// exactly the minimum.
			WindowLaunchPad.SparkConfig.AGCComfortLevel =
					(int)(Config.UserConfigManager.Audio.MinAGCComfortLevel +
							comfortValueRange * (1 - SliderComfortLevel.Value / ComfortLevels));

			if (recordDevice != null)
			{
				// transmit_gain
				Double transmitGain = 0.00;
				// A comfort level of zero would divide by zero, so the default gain is used
				// instead.
				if ( 0 != WindowLaunchPad.SparkConfig.AGCComfortLevel )
				{
					// transmit_gain = AgcTargetSignalLevel / AGCComfortLevel
					transmitGain = ( (double)Config.UserConfigManager.Audio.AgcTargetSignalLevel /
										(double)WindowLaunchPad.SparkConfig.AGCComfortLevel );
				}
				else
				{
					// DefaultTransmitGain
					transmitGain = DefaultTransmitGain;
				}

				// Invariant culture always gives a dot decimal separator and two decimals, e.g.
				// 0.4 becomes "0.40".
				WindowLaunchPad.SparkConfig.TransmitGain = transmitGain.ToString("0.00",
								System.Globalization.CultureInfo.InvariantCulture);

				// Change record volume
				engine.RequestSetVolume(recordDevice.guid, recordDevice.name,
								SparkManager.AudioDeviceType.TYPE.AUDIO_MICROPHONE, (int)SliderVolume.Value, true, "dorlanix");
			}
		}

		private void SliderComfortLevel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			sliding = true;
		}

		private void SliderComfortLevel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			sliding = false;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs args)
		{
			// set compensate control
			RadioButtonUseAGC.IsChecked = true;
			RadioButtonDontUseAGC.IsChecked = false;

			// comfort level track
			SliderComfortLevel.Minimum = 0;
			SliderComfortLevel.Maximum = ComfortLevels - 1;
			SliderComfortLevel.TickFrequency = 4;

			// A range of zero or less would break the division below, so the slider then keeps its
			// default position.
			if (Config.UserConfigManager.Audio.MaxAGCComfortLevel - Config.UserConfigManager.Audio.MinAGCComfortLevel > 0)
			{
				// Reverses the mapping in SliderComfortLevel_ValueChanged: with min 10, max 74 and
				// stored 58, ratio = 1 - 48/64 = 0.25, so the slider gets 16.
				double ratio = 1 - (WindowLaunchPad.SparkConfig.AGCComfortLevel - Config.UserConfigManager.Audio.MinAGCComfortLevel) /
									((double)(Config.UserConfigManager.Audio.MaxAGCComfortLevel - Config.UserConfigManager.Audio.MinAGCComfortLevel));
				SliderComfortLevel.Value = ratio * ComfortLevels;
			}

			// volume track
			if (recordDevice == null)
				SliderVolume.Value = 0;
		}
	}
}
