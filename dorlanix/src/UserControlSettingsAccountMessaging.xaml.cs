using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Messaging page of the settings window: the voice mail account and the message access
    /// settings.
    /// </summary>
    public partial class UserControlSettingsAccountMessaging : UserControl
    {
        private UserControlSettingsAccountMessagingViewModel viewModel;

        public UserControlSettingsAccountMessaging()
        {
            // As on the other account pages, a missing view model is logged and the page still
            // builds; every method then checks for it.
            try
            {
                viewModel = UserControlSettingsAccountMessagingViewModel.GetInstance();
                DataContext = viewModel;
            }
            catch (Exception excp)
            {
                DorlaNixLogger.LoggerInstance.LogException(excp);
            }

            InitializeComponent();
        }

        /// <summary>
        /// The voice mail display name may not be empty.
        /// </summary>
        public bool ValidateSettings()
        {
            return viewModel != null && !String.IsNullOrEmpty(viewModel.DisplayName);
        }

        public void SaveSettings()
        {
            if (viewModel != null)
            {
                viewModel.SaveSettings(TextBoxPassword.Password);
            }
            MessageAccess.SaveSettings();
        }

        public void ResetSettings()
        {
            if (viewModel != null)
            {
                viewModel.ResetSettings();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A PasswordBox cannot be bound, so the password is copied in here and handed back on
            // save.
            if (viewModel != null)
            {
                TextBoxPassword.Password = viewModel.Password;
                viewModel.MessageAccessSettingsUpdated += new EventHandler(viewModel_MessageAccessSettingsUpdated);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.MessageAccessSettingsUpdated -= new EventHandler(viewModel_MessageAccessSettingsUpdated);
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.DisplayMessageAccessSettings = IsVisible;
            }
        }

        private void viewModel_MessageAccessSettingsUpdated(object sender, EventArgs e)
        {
            MessageAccess.UpdateSettings();
        }
    }
}
