/*
 * Shows and saves the network settings page: a user-chosen port range for the engine, and audio
 * QoS marking values (DSCP and layer-2 priority). UpdateSettings fills the controls from
 * WindowLaunchPad.SparkConfig and from the view model that is also the DataContext. SaveSettings
 * writes them back. The focus and text-change handlers check each entry against the range
 * constants. A help line is shown while an entry is invalid, and on losing focus a bad DSCP or
 * layer-2 value is put back to the last saved one. For the engine config, -1 in AudioPhb or
 * Audio802Priority means marking is off, and the user's number is kept separately in
 * UserConfigManager so it survives being switched off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.Log;
using dorlanix.Config;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsNetwork.xaml
    /// </summary>
    public partial class UserControlSettingsNetwork : UserControl
    {
        /// <summary>
        /// The high port must be at least this far above the low port, so the low port can be at
        /// most nMAX_PORT - nMIN_PORT_RANGE = 65471.
        /// </summary>
        private readonly int nMIN_PORT_RANGE = 64;
        private readonly int nMAX_PORT = 65535;
        private readonly int nMIN_PORT = 1024;
        /// <summary>
        /// DSCP is a six-bit field, hence 0 to 63; the layer-2 priority is a three-bit field, hence
        /// 0 to 7.
        /// </summary>
        private readonly int nMAX_DSCP = 63;
        private readonly int nMIN_DSCP = 0;
        private readonly int nMAX_LAYER2PRIORITY = 7;
        private readonly int nMIN_LAYER2PRIORITY = 0;
        /// <summary>
        /// Created once in the constructor and bound as DataContext, so the QoS and SRTP calls
        /// below work on the same object the XAML binds to.
        /// </summary>
        private UserControlSettingsAdvancedViewModel advSettings;

        public UserControlSettingsNetwork()
        {
            InitializeComponent();
            advSettings = new UserControlSettingsAdvancedViewModel();
            DataContext = advSettings;
        }

        /// <summary>
        /// Any exception while reading the settings is logged and swallowed, so a failed read
        /// leaves the controls with whatever they held before.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateSettings();
            }
            catch (Exception exception)
            {
                DorlaNixLogger.LoggerInstance.LogException(exception);
            }
        }

        public void UpdateSettings()
        {
            // The ports are read from the engine, and the QoS and encryption fields are filled by
            // the view model that is the DataContext.
            BuildNetworkConfiguration();
            advSettings.BuildQoSConfiguration();
            advSettings.UpdateSRTPSettings();
        }
                
        public bool SaveSettings()
        {
            bool bChanged = false;
            // Ports, QoS and encryption are saved independently, and each save catches its own
            // parse errors.
            SaveNetworkConfiguration();
            SaveQoSConfiguration();
            advSettings.SaveSRTPSettings();
            return bChanged;
        }

        /// <summary>
        /// Saves the audio DSCP and layer-2 priority, writing -1 to the engine config for any value
        /// whose checkbox is cleared.
        /// </summary>
        private void SaveQoSConfiguration()
        {
            try
            {
                int DSCPValue = Int32.Parse(txtBoxDscpAudio.Text);
                // The typed number is stored in UserConfigManager whether or not marking is
                // enabled, so it can be shown again after the checkbox is cleared; only the engine
                // config gets -1.
                if (chkEnableDscpAudio.IsChecked.Value == true)
                    WindowLaunchPad.SparkConfig.AudioPhb = DSCPValue;
                else
                    WindowLaunchPad.SparkConfig.AudioPhb = -1;
                UserConfigManager.QualityOfService.UserSpecifiedDSCPValueForAudio = DSCPValue;

                int Layer2PriorityValue = Int32.Parse(txtBoxLayer2PriorityAudio.Text);
                if (chkEnableLayer2PriorityAudio.IsChecked.Value == true)
                    WindowLaunchPad.SparkConfig.Audio802Priority = Layer2PriorityValue;
                else
                    WindowLaunchPad.SparkConfig.Audio802Priority = -1;
                UserConfigManager.QualityOfService.UserSpecifiedLayer2PriorityValueForAudio = Layer2PriorityValue;
            }
            catch (Exception)
            {
                // A parse failure in either box disables both engine values, even if the DSCP part
                // had already been saved. The remembered user value that was not reached stays as
                // it was.
                WindowLaunchPad.SparkConfig.AudioPhb = -1;
                WindowLaunchPad.SparkConfig.Audio802Priority = -1;
            }
        }

        /// <summary>
        /// On losing focus, a value that does not parse or is outside 0 to 63 is replaced by the
        /// last saved value. For example, typing 70 while AudioPhb is 46 puts "46" back and shows
        /// the help text.
        /// </summary>
        private void txtBoxDscpAudio_ChangeFocus(object sender, RoutedEventArgs e)
        {
            bool validLength = true;
            try
            {
                int portLow = Int32.Parse(txtBoxDscpAudio.Text);

                // DSCP has to be between nMIN_DSCP and nMAX_DSCP to be valid
                if ((portLow < nMIN_DSCP) || (portLow > nMAX_DSCP))
                {
                    // When marking is off the engine holds -1, so the remembered user value is
                    // shown instead of -1.
                    if (WindowLaunchPad.SparkConfig.AudioPhb == -1)
                        txtBoxDscpAudio.Text = Convert.ToString(UserConfigManager.QualityOfService.UserSpecifiedDSCPValueForAudio);
                    else
                        txtBoxDscpAudio.Text = Convert.ToString(WindowLaunchPad.SparkConfig.AudioPhb);
                    validLength = false;
                }
            }
            catch (Exception)
            {
                if (WindowLaunchPad.SparkConfig.AudioPhb == -1)
                    txtBoxDscpAudio.Text = Convert.ToString(UserConfigManager.QualityOfService.UserSpecifiedDSCPValueForAudio);
                else
                    txtBoxDscpAudio.Text = Convert.ToString(WindowLaunchPad.SparkConfig.AudioPhb);

                validLength = false;
            }

            // The help text is set after any restore, so it stays visible to explain why the typed
            // value was replaced.
            if (!validLength)
                txtDscpHelp.Text = FindResource("String_LabelDscpHelp").ToString();
            else
                txtDscpHelp.Text = "";
        }

        /// <summary>
        /// Only shows or clears the help text while typing and never changes the box. Empty or
        /// non-numeric text makes Int32.Parse throw, which counts as invalid.
        /// </summary>
        private void txtBoxDscpAudio_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool validLength = true;
            try
            {
                int DSCPValue = Int32.Parse(txtBoxDscpAudio.Text);

                // DSCP has to be between nMIN_DSCP and nMAX_DSCP to be valid
                if ((DSCPValue < nMIN_DSCP) || (DSCPValue > nMAX_DSCP))
                    validLength = false;
            }
            catch (Exception)
            {
                validLength = false;
            }

            if (!validLength)
                txtDscpHelp.Text = FindResource("String_LabelDscpHelp").ToString();
            else
                txtDscpHelp.Text = "";
        }

        /// <summary>
        /// Same restore rule as the DSCP box, with the range 0 to 7. For example, typing 9 while
        /// Audio802Priority is -1 restores the remembered UserSpecifiedLayer2PriorityValueForAudio.
        /// </summary>
        private void txtBoxLayer2PriorityAudio_ChangeFocus(object sender, RoutedEventArgs e)
        {
            bool validLength = true;
            try
            {
                int portLow = Int32.Parse(txtBoxLayer2PriorityAudio.Text);

                // Layer2Priority has to be between nMIN_LAYER2PRIORITY and nMAX_LAYER2PRIORITY to be valid
                if ((portLow < nMIN_LAYER2PRIORITY) || (portLow > nMAX_LAYER2PRIORITY))
                {
                    if (WindowLaunchPad.SparkConfig.Audio802Priority == -1)
                        txtBoxLayer2PriorityAudio.Text = Convert.ToString(UserConfigManager.QualityOfService.UserSpecifiedLayer2PriorityValueForAudio);
                    else
                        txtBoxLayer2PriorityAudio.Text = Convert.ToString(WindowLaunchPad.SparkConfig.Audio802Priority);
                    validLength = false;
                }
            }
            catch (Exception)
            {
                if (WindowLaunchPad.SparkConfig.Audio802Priority == -1)
                    txtBoxLayer2PriorityAudio.Text = Convert.ToString(UserConfigManager.QualityOfService.UserSpecifiedLayer2PriorityValueForAudio);
                else
                    txtBoxLayer2PriorityAudio.Text = Convert.ToString(WindowLaunchPad.SparkConfig.Audio802Priority);

                validLength = false;
            }

            if (!validLength)
                txtLayer2PriorityHelp.Text = FindResource("String_LabelLayer2PriorityHelp").ToString();
            else
                txtLayer2PriorityHelp.Text = "";
        }

        private void txtBoxLayer2PriorityAudio_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool validLength = true;
            try
            {
                int Layer2PriorityValue = Int32.Parse(txtBoxLayer2PriorityAudio.Text);

                // Layer2Priority has to be between nMIN_LAYER2PRIORITY and nMAX_LAYER2PRIORITY to be valid
                if ((Layer2PriorityValue < nMIN_LAYER2PRIORITY) || (Layer2PriorityValue > nMAX_LAYER2PRIORITY))
                    validLength = false;
            }
            catch (Exception)
            {
                validLength = false;
            }
            
            if (!validLength)
                txtLayer2PriorityHelp.Text = FindResource("String_LabelLayer2PriorityHelp").ToString();
            else
                txtLayer2PriorityHelp.Text = "";
        }

        /// <summary>
        /// Policy switch for the port controls: when editing is not allowed, the port grid and its
        /// checkbox are disabled and GridMessage is shown instead.
        /// </summary>
        public void AllowEditing(bool bAllow)
        {
            // turn network controls on or off based on values passed in
            gridVPNPorts.IsEnabled = bAllow;
            chkEnableVPNPorts.IsEnabled = bAllow;

            if (bAllow)
                GridMessage.Visibility = Visibility.Collapsed;
            else
               GridMessage.Visibility = Visibility.Visible;
        }

        // build network UI based on the current engine configuration
        private void BuildNetworkConfiguration()
        {
            //Port config
            uint portLow = (uint)WindowLaunchPad.SparkConfig.UserOverridePortLow;
            // The engine stores a low port and a range, while the UI shows low and high. For
            // example, low 5000 with range 100 displays 5000 and 5100.
            uint portHigh = portLow + (uint)WindowLaunchPad.SparkConfig.UserOverridePortRange;
            txtBoxVPNPortLow.Text = portLow.ToString();
            txtBoxVPNPortHigh.Text = portHigh.ToString();
            chkEnableVPNPorts.IsChecked = WindowLaunchPad.SparkConfig.UserOverridePorts;

            //validate local policy allows these to be set
            bool canEdit = gridVPNPorts.IsEnabled && WindowLaunchPad.SparkConfig.UserOverridePorts;
            txtBoxVPNPortLow.IsEnabled = canEdit;
            txtBoxVPNPortHigh.IsEnabled = canEdit;
        }

        private void SaveNetworkConfiguration()
        {
            //Save the port
            try
            {
                // If IsChecked is null, .Value throws, and the catch below turns the port override
                // off.
                if (chkEnableVPNPorts.IsChecked.Value == true)
                {
                    // With the override checked but an invalid pair entered, nothing is written,
                    // so the engine keeps its previous port settings and override flag.
                    if (ValidatePorts() == true)
                    {
                        WindowLaunchPad.SparkConfig.UserOverridePorts = true;
                        uint portLow = (uint)Int32.Parse(txtBoxVPNPortLow.Text);
                        uint portHigh = (uint)Int32.Parse(txtBoxVPNPortHigh.Text);
                        WindowLaunchPad.SparkConfig.UserOverridePortLow = (int)portLow;
                        // Stored as a range, not a high port, to match what
                        // BuildNetworkConfiguration reads back. For example, 5000 and 5100 give a
                        // range of 100.
                        WindowLaunchPad.SparkConfig.UserOverridePortRange = (int)(portHigh - portLow);
                    }
                }
                else
                {
                    WindowLaunchPad.SparkConfig.UserOverridePorts = false;
                }
            }
            catch (Exception)
            {
                WindowLaunchPad.SparkConfig.UserOverridePorts = false;
            }
        }

        private void chkEnableVPNPorts_Checked(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) checkbox state leaves the controls' enabled state unchanged.
            if (chkEnableVPNPorts.IsChecked != null)
            {
                // The port fields are enabled only if the grid itself is enabled, so a checkbox
                // change cannot override a policy lock set by AllowEditing.
                bool isChecked = gridVPNPorts.IsEnabled && chkEnableVPNPorts.IsChecked.Value;
                txtVPNPortLow.IsEnabled = isChecked;
                txtVPNPortHigh.IsEnabled = isChecked;
                txtBoxVPNPortLow.IsEnabled = isChecked;
                txtBoxVPNPortHigh.IsEnabled = isChecked;
            }
        }

        /// <summary>
        /// Both boxes must parse. The low port must be 1024 to 65471, the high port at most 65535,
        /// and the gap at least 64. For example, 1024 and 1087 fail with a gap of 63, while 1024
        /// and 1088 pass.
        /// </summary>
        private bool ValidatePorts()
        {
            bool bResult = true;
            try
            {
                int portLow = Int32.Parse(txtBoxVPNPortLow.Text);
                int portHigh = Int32.Parse(txtBoxVPNPortHigh.Text);
                int portRange = portHigh - portLow;

                // Ports have to be between nMIN_PORT and nMAX_PORT to be valid
                if ((portLow < nMIN_PORT) ||
                    (portLow > (nMAX_PORT - nMIN_PORT_RANGE)) ||
                    (portHigh > nMAX_PORT) ||
                    (portRange < nMIN_PORT_RANGE) ||
                    (portHigh < portLow))
                    bResult = false;
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Validates the low and high boxes together, so an edit to either one re-checks the pair
        /// and updates one shared help line.
        /// </summary>
        private void txtBoxVPNPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ValidatePorts() == false)
                txtPortHelp.Text = FindResource("String_LabelPortHelp").ToString();
            else
                txtPortHelp.Text = "";
        }
    }
}
