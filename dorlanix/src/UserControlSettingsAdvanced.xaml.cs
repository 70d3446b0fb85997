using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// This class is used for the Settings -> Advanced window to setup and unsetup the settings check-box and button accordingly.
    /// </summary>
    /// 
    public partial class UserControlSettingsAdvanced : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This constructor method is used to setup advanced settings
        /// </summary>
        /// 
        public UserControlSettingsAdvanced()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This method is used to update settings
        /// </summary>
        /// 
        public void UpdateSettings()
        {
            // Controls start collapsed in the markup and this method only ever makes them visible,
            // so they stay shown once debug mode has been seen.
            if (Config.MachineData.EnableDebug)
            {
                chkEnableMicBoost.Visibility = Visibility.Visible;
            }

            // Setting IsChecked here raises the Checked or Unchecked handler, which writes the
            // same value back to AllowMicBoost, so loading or resetting does not change the stored
            // setting.
            chkEnableMicBoost.IsChecked = WindowLaunchPad.SparkConfig.AllowMicBoost;

            if (Config.MachineData.EnableDebug)
            {
                ButtonAdvancedLogging.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// This method reports that there are no user preferences to save
        /// </summary>
        /// 
        public bool SaveSettings()
        {
            // Returning false tells the caller that this panel has nothing to persist, because the
            // mic boost value is written as soon as the box changes.
            return false;
        }

        /// <summary>
        /// This method is used to reset user preferences 
        /// </summary>
        /// 
        public void ResetSettings()
        {
            // Resetting only reloads the panel from the current configuration; no stored value is
            // changed.
            UpdateSettings();
        }

        /// <summary>
        /// This method is used for loading 
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSettings();
        }

        /// <summary>
        /// This method is the handler for the log options button
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void ButtonSetLogOptions_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// This method is used if the diagnostic logging button is clicked
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void ButtonDiagnosticLogging_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad owinLaunchPad = WindowLaunchPad.GetInstance();

            // The diagnostic window is created with the launch pad as owner, so nothing opens
            // while the launch pad does not exist.
            if (owinLaunchPad != null)
            {
                WindowDiagnosticLogging owinDiagnostic = WindowDiagnosticLogging.GetInstance();
                if (owinDiagnostic == null)
                {
                    owinDiagnostic = WindowDiagnosticLogging.Create(owinLaunchPad);
                }

                // An existing diagnostic window is reused and shown again rather than being
                // created twice.
                owinDiagnostic.Show();
            }
        }

        /// <summary>
        /// This method opens the log options window if the advanced logging button is clicked
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void ButtonAdvancedLogging_Click(object sender, RoutedEventArgs e)
        {
            WindowSettingsGeneral owinSettingsWindow = WindowSettingsGeneral.GetInstance();
            if (owinSettingsWindow != null)
            {
                WindowSettingsLogOptions owinLogWindow = WindowSettingsLogOptions.GetInstance();
                // When the log options window already exists, nothing happens here, so a second
                // click does not bring it to the front.
                if (owinLogWindow == null)
                {
                    owinLogWindow = WindowSettingsLogOptions.Create(owinSettingsWindow);
                    owinLogWindow.Show();
                }
            }
        }

        /// <summary>
        /// This method is called if the checkbox is checked or unchecked
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void chkEnableMicBoost_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so null (possible only if the box is made three-state) leaves
            // AllowMicBoost unchanged; this one handler serves both the Checked and Unchecked
            // events.
            if(chkEnableMicBoost.IsChecked != null)
            {
                bool state = chkEnableMicBoost.IsChecked.Value;
                WindowLaunchPad.SparkConfig.AllowMicBoost = state;
            }
        }
    }
}
