/*
 * Edits bridge conference account settings through a view model obtained from GetInstance. The PIN
 * control is filled from the view model in code when the control loads, and its text is passed
 * back in code on save. If getting the view model throws, the error is logged and viewModel stays
 * null. In that case save and reset do nothing and validation fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    public partial class UserControlSettingsAccountBridgeConference : UserControl
    {
        private UserControlSettingsAccountBridgeConferenceViewModel viewModel;

        public UserControlSettingsAccountBridgeConference()
        {
            try
            {
                // Set before InitializeComponent, so the XAML is built with its DataContext
                // already in place.
                viewModel = UserControlSettingsAccountBridgeConferenceViewModel.GetInstance();
                this.DataContext = viewModel;
            }
            catch (Exception excp)
            {
                DorlaNixLogger.LoggerInstance.LogException(excp);
            }

            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                TextBoxPIN.Password = viewModel.PinCode;
            }
        }

        public void SaveSettings()
        {
            if (viewModel != null)
            {
                viewModel.SaveSettings(TextBoxPIN.Password);
            }
        }

        /// <summary>
        /// Valid only when a view model exists and its display name is not empty.
        /// </summary>
        public bool ValidateSettings()
        {
            if (viewModel != null)
            {
                if (viewModel.DisplayName.Length <= 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void ResetSettings()
        {
            if (viewModel != null)
            {
                viewModel.ResetSettings();
            }
        }
    }
}
