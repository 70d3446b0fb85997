/*
 * Code-behind for the emergency-call settings page, which reads and writes three values on the
 * static WindowLaunchPad.SparkConfig: whether emergency calls are blocked (shown inverted as an
 * enable check box), the number to call, and whether to use the user's own extension instead.
 * UpdateSettings fills the controls on load, and SaveSettings writes them back and reports whether
 * any of the three changed.
 */
namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserControlSettingsEmergency.xaml
    /// </summary>
	public partial class UserControlSettingsEmergency : UserControl
	{
		public UserControlSettingsEmergency()
		{
			this.InitializeComponent();
		}

        public void UpdateSettings()
        {
            // The check box shows the inverse of BlockEmergencyCall, and ValidateAccess must run
            // after it is set so the grid reflects the new state.
            CheckBoxEnable.IsChecked = !WindowLaunchPad.SparkConfig.BlockEmergencyCall;

            ValidateAccess();

            TextBlockExtension.Text = WindowLaunchPad.SparkConfig.UserAccount;
            TextBoxNumber.Text = WindowLaunchPad.SparkConfig.EmergencyPhoneNumber;
            RadioButtonUseOwnExtension.IsChecked = WindowLaunchPad.SparkConfig.UseOwnExtForEmergencyCall;
            RadioButtonUseNumber.IsChecked = !WindowLaunchPad.SparkConfig.UseOwnExtForEmergencyCall;
            TextBoxNumber.IsEnabled = RadioButtonUseNumber.IsChecked.Value;
        }

        public bool SaveSettings()
        {
            bool restartNeeded = false;
            // Each comparison flags a restart when the screen differs from the stored value; for
            // example BlockEmergencyCall true with the box now checked gives !true = false, which
            // differs, so true is returned.
            if (WindowLaunchPad.SparkConfig.BlockEmergencyCall != !CheckBoxEnable.IsChecked.Value) restartNeeded = true;
            if (WindowLaunchPad.SparkConfig.EmergencyPhoneNumber != TextBoxNumber.Text) restartNeeded = true;
            if (WindowLaunchPad.SparkConfig.UseOwnExtForEmergencyCall != RadioButtonUseOwnExtension.IsChecked.Value) restartNeeded = true;

            // All three values are written even when none changed.
            WindowLaunchPad.SparkConfig.BlockEmergencyCall = !CheckBoxEnable.IsChecked.Value;
            WindowLaunchPad.SparkConfig.EmergencyPhoneNumber = TextBoxNumber.Text;
            WindowLaunchPad.SparkConfig.UseOwnExtForEmergencyCall = RadioButtonUseOwnExtension.IsChecked.Value;

            return restartNeeded;
        }

        /// <summary>
        /// Validate the user data if Use Another Number is enabled. e.g no non-number key allowed
        /// </summary>
        public bool IsNumberDataValid()
        {
            // Only checks the number when emergency calls are enabled and the own-extension option
            // is off; otherwise any text passes.
            if (CheckBoxEnable.IsChecked.Value == true && RadioButtonUseOwnExtension.IsChecked.Value == false)
            {
                return Utility.IsNumber(TextBoxNumber.Text, false);
            }
            return true;
        }

        /// <summary>
        ///  Enable or disable editing
        /// </summary>
        /// <param name="allow">true to allow editing/ false blocke editing</param>
        public void AllowEditing(bool allow)
        {
            CheckBoxEnable.IsEnabled = allow;

            ValidateAccess();
        }

        private void ValidateAccess()
        {
            // The grid is enabled only when the check box is both editable and checked.
            if (CheckBoxEnable.IsEnabled)
            {
                GridEmergencyConfig.IsEnabled = CheckBoxEnable.IsChecked.Value;
            }
            else
            {
                GridEmergencyConfig.IsEnabled = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSettings();
        }

        private void CheckBoxEnable_Checked(object sender, EventArgs args)
        {
            GridEmergencyConfig.IsEnabled = CheckBoxEnable.IsChecked.Value;
        }

        private void RadioButtonUseNumber_Checked(object sender, EventArgs args)
        {
            TextBoxNumber.IsEnabled = RadioButtonUseNumber.IsChecked.Value;
        }
	}
}
