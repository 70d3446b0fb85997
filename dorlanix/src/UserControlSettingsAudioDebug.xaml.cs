/*
 * Audio debug settings page that moves values between the shared WindowLaunchPad.SparkConfig and
 * UserConfigManager.AppData and its radio buttons and combo box. On Loaded it shows or hides the
 * WAV playback controls from MachineData.EnableAudioDebug, fills the controls through
 * UpdateSettings and applies the current change permission. It then subscribes to
 * WindowLaunchPad's permission event, and Unloaded removes that subscription. SaveSettings writes
 * the selections back. The play and stop buttons pass the text box path to the engine obtained
 * from the service locator.
 */
namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Galdevia.UCA.SparkManager;
    using CommonServiceLocator;
    using dorlanix.Config;

    /// <summary>
    /// Interaction logic for UserControlSettingsAudioDebug.xaml
    /// </summary>
    public partial class UserControlSettingsAudioDebug : UserControl
    {
        #region members
        /// <summary>
        /// The engine is resolved in a field initializer, so the service locator must be set up
        /// before this control is constructed.
        /// </summary>
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlSettingsAudioDebug"/> class.
        /// </summary>
        public UserControlSettingsAudioDebug()
        {
            InitializeComponent();
        }

        #endregion

        #region public methods
        /// <summary>
        /// Updates the settings.
        /// </summary>
        public void UpdateSettings()
        {
            // The numeric AECMode codes 0, 1, 3 and 4 each select one radio button. Any other
            // code, such as 2, checks none and leaves the group as it was.
            switch (WindowLaunchPad.SparkConfig.AECMode)
            {
                case 0:
                    radioButtonAECFD.IsChecked = true;
                    break;
                case 1:
                    radioButtonAECHD.IsChecked = true;
                    break;
                case 3:
                    radioButtonAECFDX.IsChecked = true;
                    break;
                case 4:
                    radioButtonAECX.IsChecked = true;
                    break;
            }

            switch (WindowLaunchPad.SparkConfig.AGCMode)
            {
                case AGCMode.NONE:
                    radioButtonAGCNone.IsChecked = true;
                    break;
                case AGCMode.POWER:
                    radioButtonAGCPWR.IsChecked = true;
                    break;
                case AGCMode.AMPLITUDE:
                    radioButtonAGCAMP.IsChecked = true;
                    break;
            }

            // For example, a StatsUpdateFreq of 500 becomes "500 ms", and that text is then
            // matched against the combo box items. When AppData is null the search looks for an
            // empty string instead.
            string content = "";
            if (UserConfigManager.AppData != null)
            {
                content = UserConfigManager.AppData.StatsUpdateFreq.ToString() + " ms";
            }
            foreach (ComboBoxItem item in ComboBoxAudioStatUpdateFrequency.Items)
            {
                // Content is an object, so this matches only a string item with exactly the same
                // text. If nothing matches, the previous selection stays.
                if (item.Content.Equals(content))
                {
                    ComboBoxAudioStatUpdateFrequency.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public void SaveSettings()
        {
            // If no AEC radio button is checked, AECMode keeps its old value. The AGC group below
            // works the same way.
            if (radioButtonAECFD.IsChecked == true)
                WindowLaunchPad.SparkConfig.AECMode = 0;
            else if (radioButtonAECHD.IsChecked == true)
                WindowLaunchPad.SparkConfig.AECMode = 1;
            else if (radioButtonAECFDX.IsChecked == true)
                WindowLaunchPad.SparkConfig.AECMode = 3;
            else if (radioButtonAECX.IsChecked == true)
                WindowLaunchPad.SparkConfig.AECMode = 4;

            if (radioButtonAGCNone.IsChecked == true)
                WindowLaunchPad.SparkConfig.AGCMode = AGCMode.NONE;
            else if (radioButtonAGCPWR.IsChecked == true)
                WindowLaunchPad.SparkConfig.AGCMode = AGCMode.POWER;
            else if (radioButtonAGCAMP.IsChecked == true)
                WindowLaunchPad.SparkConfig.AGCMode = AGCMode.AMPLITUDE;

            ComboBoxItem item = ComboBoxAudioStatUpdateFrequency.SelectedItem as ComboBoxItem;
            if (null != item)
            {
                string content = item.Content.ToString();
                // This takes the text before the first space, so "500 ms" gives "500", which is
                // then stored as 500. It relies on every item's text having a space after the
                // number.
                string vidStatUpdateFreq = content.Substring(0, content.IndexOf(" "));

                UserConfigManager.AppData.StatsUpdateFreq = Int32.Parse(vidStatUpdateFreq);
            }
        }

        private void EnableAudioDebug(bool bEnable)
        {
            // Every playback control gets the same value, so the whole debug section shows or
            // hides together.
            Visibility viz = Visibility.Collapsed;
            if (bEnable)
            {
                viz = Visibility.Visible;
            }
            LabelWavFile.Visibility = viz;
            TextBoxWavFile.Visibility = viz;
            LabelLocalPlay.Visibility = viz;
            ButtonPlayFileLocal.Visibility = viz;
            ButtonStopPlayLocal.Visibility = viz;
            LabelRemotePlay.Visibility = viz;
            ButtonPlayFileRemote.Visibility = viz;
            ButtonStopPlayRemote.Visibility = viz;
        }

        private void UpdateAllowAudioSettingChanges(bool bAllow)
        {
            // Disabling the UserControl also disables every child control, because IsEnabled is
            // inherited in WPF.
            this.IsEnabled = bAllow;
        }
        #endregion

        #region private methods
        private void ButtonPlayFileLocal_Click(object sender, RoutedEventArgs e)
        {
            engine.PlayAudioFile(this.TextBoxWavFile.Text, true, true, false, false, true);
        }

        private void ButtonStopPlayLocal_Click(object sender, RoutedEventArgs e)
        {
            engine.StopAudioFile();
        }

        private void ButtonPlayFileRemote_Click(object sender, RoutedEventArgs e)
        {
            // The remote button passes a different set of flags than the local one. Both stop
            // buttons make the same StopAudioFile call, so this side does not tell local from
            // remote playback apart.
            engine.PlayAudioFile(this.TextBoxWavFile.Text, false, false, true, true, true);
        }

        private void ButtonStopPlayRemote_Click(object sender, RoutedEventArgs e)
        {
            engine.StopAudioFile();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EnableAudioDebug(MachineData.EnableAudioDebug);
            UpdateSettings();
            UpdateAllowAudioSettingChanges(WindowLaunchPad.AllowAudioSettingChanges);

            // The event is reached through the type, so the subscription is paired with the
            // removal in Unloaded. This keeps the shared event from holding this control and lets
            // repeated Loaded/Unloaded cycles avoid stacking handlers.
            WindowLaunchPad.AllowAudioSettingChangesEvent += new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent);

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate works for removal because delegate equality compares target and
            // method.
            WindowLaunchPad.AllowAudioSettingChangesEvent -= new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent);
        }

        private void WindowLaunchPad_AllowAudioSettingChangesEvent(bool allow)
        {
            // The event may be raised off the UI thread. In that case the same handler is
            // re-queued on this control's dispatcher, and on that second pass CheckAccess
            // succeeds, so the else branch applies the change.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new WindowLaunchPad.AllowAudioSettingsChangesEventManager(WindowLaunchPad_AllowAudioSettingChangesEvent), allow);
            }
            else
            {
                this.UpdateAllowAudioSettingChanges(allow);
            }
        }
        #endregion
    }
}
