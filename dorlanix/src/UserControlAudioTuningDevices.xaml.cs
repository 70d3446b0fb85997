/*
 * Lists playback and recording devices in two combo boxes and sends the chosen pair to the engine.
 * UpdateDevices rebuilds both boxes from DeviceStatus arrays and keeps each DeviceStatus as its
 * item's DataContext. SetDevices later reads the selection back from those items and builds a
 * SetAudioDevicesRequest. The engine is resolved from the service locator when the control is
 * constructed. An optional intro notice is shown only when its text is non-blank at load time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public partial class UserControlAudioTuningDevices : UserControl
    {
        private DeviceStatus playback;
        private DeviceStatus record;
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public UserControlAudioTuningDevices()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {            
            // Whitespace-only text counts as empty, so a notice of "  " stays collapsed; this runs
            // on Loaded, so text set later through SetIntroNotice does not change the visibility
            // by itself.
            if (IntroNoticeText.Text.Trim().Length > 0)
            {
                IntroNotice.Visibility = Visibility.Visible;
            }
            else
            {
                IntroNotice.Visibility = Visibility.Collapsed;
            }
        }

        public void UpdateDevices(DeviceStatus[] playbackList, DeviceStatus[] recordList, DeviceStatus[] ringerList)
        {
            // Clearing first makes each call replace the list; a null array leaves the box empty,
            // and the count check below then disables it.
            ComboBoxPlayback.Items.Clear();

            if (playbackList != null)
            {
                foreach (DeviceStatus ds in playbackList)
                {
                    ComboBoxItem test = new ComboBoxItem();
                    test.DataContext = ds;
                    test.Content = ds.name;
                    ComboBoxPlayback.Items.Add(test);
                    // Each item whose state is true becomes the selection, so if two devices are
                    // active, the later one in the array wins.
                    if (ds.state == true)
                    {
                        ComboBoxPlayback.SelectedItem = test;

                        playback = ds;
                    }
                }
            }

            if (ComboBoxPlayback.Items.Count == 0)
            {
                ComboBoxPlayback.IsEnabled = false;
            }
            else
            {
                ComboBoxPlayback.IsEnabled = true;

                // If no device is marked active, fall back to the first entry; for example, three
                // devices that all have state false select index 0.
                if (ComboBoxPlayback.SelectedItem == null)
                {
                    ComboBoxPlayback.SelectedIndex = 0;
                }
            }

            ComboBoxRecord.Items.Clear();
            if (recordList != null)
            {
                foreach (DeviceStatus ds in recordList)
                {
                    ComboBoxItem test = new ComboBoxItem();
                    test.DataContext = ds;
                    test.Content = ds.name;
                    ComboBoxRecord.Items.Add(test);
                    if (ds.state == true)
                    {
                        ComboBoxRecord.SelectedItem = test;

                        record = ds;
                    }
                }
            }

            if (ComboBoxRecord.Items.Count == 0)
            {
                ComboBoxRecord.IsEnabled = false;
            }
            else
            {
                ComboBoxRecord.IsEnabled = true;

                if (ComboBoxRecord.SelectedItem == null)
                {
                    ComboBoxRecord.SelectedIndex = 0;
                }
            }
        }

        public void SetDevices()
        {
            // The casts hold because UpdateDevices only adds ComboBoxItem instances; an empty box
            // gives null, and that device name is left unset in the request.
            ComboBoxItem playbackItem = (ComboBoxItem)ComboBoxPlayback.SelectedItem;
            ComboBoxItem recordItem = (ComboBoxItem)ComboBoxRecord.SelectedItem;

            SetAudioDevicesRequest sadr = new SetAudioDevicesRequest();

            if (playbackItem != null)
            {
                DeviceStatus playback = (DeviceStatus)playbackItem.DataContext;
                if (playback != null)
                {
                    sadr.playbackDevice = playback.name;
                }                
            }

            if (recordItem != null)
            {
                DeviceStatus record = (DeviceStatus)recordItem.DataContext;
                if (record != null)
                {
                    sadr.recordDevice = record.name;
                }                
            }

            // The ringer is always sent as disabled; the paired Specified flag marks that false
            // value as present in the request.
            sadr.enableRingerDeviceSpecified = true;
            sadr.enableRingerDevice = false;

            engine.SendMessage(sadr);
        }

        public void SetIntroNotice(string text)
        {
            IntroNoticeText.Text = text;
        }
    }
}
