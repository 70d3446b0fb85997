/*
 * Loads and saves the voicemail access settings: whether access is enabled, and whether it dials a
 * number, starts an application or opens a web page. UpdateSettings runs on each Loaded and copies
 * values from Config.UserConfigManager.Messaging and WindowLaunchPad.SparkConfig into the
 * controls. SaveSettings writes the controls back to the same places. The Checked handlers enable
 * each input box only while its radio button is selected, and the enable checkbox gates the whole
 * settings grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsMessageAccess.xaml
    /// </summary>
    public partial class UserControlSettingsMessageAccess : UserControl
    {
        public UserControlSettingsMessageAccess()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the stored voicemail settings into the controls. All input boxes start disabled,
        /// and each box is then enabled to match the state of its radio button.
        /// </summary>
        public void UpdateSettings()
        {
            // Disable all locks
            textBoxNumToDial.IsEnabled = false;
            textBoxAppPath.IsEnabled = false;
            textBoxWebpage.IsEnabled = false;
            buttonBrowse.IsEnabled = false;

            // When Messaging is null, the checkbox and radio buttons keep their current state, but
            // the phone number below is still read from SparkConfig.
            if (Config.UserConfigManager.Messaging != null)
            {
                checkBoxEnableVoiceMail.IsChecked = Config.UserConfigManager.Messaging.EnableMessageAccess;

                // A mode outside these three cases changes no radio button, so whichever one was
                // checked before stays selected.
                switch (Config.UserConfigManager.Messaging.MessageAccessMode)
                {
                    case Config.MessageAccessMode.DialNumber:
                        radioButtonDialnumber.IsChecked = true; break;
                    case Config.MessageAccessMode.Application:
                        radioButtonStartApp.IsChecked = true; break;
                    case Config.MessageAccessMode.Webpage:
                        radioButtonOpenWebpage.IsChecked = true; break;
                }

                textBoxAppPath.Text = Config.UserConfigManager.Messaging.MessageAccessApplication;
                textBoxWebpage.Text = Config.UserConfigManager.Messaging.MessageAccessWebPage;
            }

            // The handlers are called directly to resync the enabled state, because setting
            // IsChecked to the value it already has raises no Checked event. Each box is then
            // enabled from its own radio button.
            dialNumber_Checked(this, EventArgs.Empty);
            startApp_Checked(this, EventArgs.Empty);
            openWebpage_Checked(this, EventArgs.Empty);

            voiceMailSettingsGrid.IsEnabled = checkBoxEnableVoiceMail.IsChecked.Value;
            textBoxNumToDial.Text = WindowLaunchPad.SparkConfig.MessagingAppPhoneNumber;
        }

        public bool SaveSettings()
        {
            // Write changed settings
            Config.UserConfigManager.Messaging.EnableMessageAccess = checkBoxEnableVoiceMail.IsChecked.Value;
            
            // If no radio button is checked, MessageAccessMode keeps its stored value.
            if (radioButtonDialnumber.IsChecked == true)
            {
                Config.UserConfigManager.Messaging.MessageAccessMode = Config.MessageAccessMode.DialNumber;
            }
            else if (radioButtonStartApp.IsChecked == true)
            {
                Config.UserConfigManager.Messaging.MessageAccessMode = Config.MessageAccessMode.Application;
            }
            else if (radioButtonOpenWebpage.IsChecked == true)
            {
                Config.UserConfigManager.Messaging.MessageAccessMode = Config.MessageAccessMode.Webpage;
            }

            WindowLaunchPad.SparkConfig.MessagingAppPhoneNumber = textBoxNumToDial.Text;
            Config.UserConfigManager.Messaging.MessageAccessApplication = textBoxAppPath.Text;
            Config.UserConfigManager.Messaging.MessageAccessWebPage = textBoxWebpage.Text;
           
            // Nothing is validated, so empty text is saved as is and the result is always true.
            return true;
        }

        private void enableVoiceMail_Checked(object sender, EventArgs args)         
        {
            // Disabling the grid disables every control inside it, so the mode choices can only be
            // edited while access is enabled.
            voiceMailSettingsGrid.IsEnabled = checkBoxEnableVoiceMail.IsChecked.Value;
        }

        private void dialNumber_Checked(object sender, EventArgs args)
        {
            textBoxNumToDial.IsEnabled = (radioButtonDialnumber.IsChecked == true);
        }

        private void startApp_Checked(object sender, EventArgs args)
        {
            textBoxAppPath.IsEnabled = (radioButtonStartApp.IsChecked == true);
            buttonBrowse.IsEnabled = (radioButtonStartApp.IsChecked == true);
        }

        private void openWebpage_Checked(object sender, EventArgs args)
        {
            textBoxWebpage.IsEnabled = (radioButtonOpenWebpage.IsChecked == true);
        }

        private void buttonBrowse_Click(object sender, EventArgs args)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Limits the picker to .exe files; cancelling leaves the current path unchanged.
            dlg.Filter = "Executable Files (*.exe)|*.exe";
            if (dlg.ShowDialog() == true)
            {
                textBoxAppPath.Text = dlg.FileName;
            }
        }

        private void textBoxAppPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box leaves the last non-empty tooltip in place.
            if (!textBoxAppPath.Text.Equals(""))
            {
                textBoxAppPath.ToolTip = textBoxAppPath.Text;
            }
        }

        private void textBoxWebpage_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!textBoxWebpage.Text.Equals(""))
            {
                textBoxWebpage.ToolTip = textBoxWebpage.Text;
            }
        }

        private void textBoxNumToDial_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!textBoxNumToDial.Text.Equals(""))
            {
                textBoxNumToDial.ToolTip = textBoxNumToDial.Text;
            }
        }

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, and each time it
        /// reloads the stored config, replacing any unsaved edits.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
             UpdateSettings();
        }
    }
}
