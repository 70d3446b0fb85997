using System;
using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    public partial class UserControlSettingsIM : UserControl
    {
        private dorlanix.ViewModel.UserControlSettingsIMViewModel viewModel = null;

        public UserControlSettingsIM()
        {
            InitializeComponent();
            viewModel = new dorlanix.ViewModel.UserControlSettingsIMViewModel();
            this.DataContext = viewModel;
            // PasswordBox.Password cannot be data-bound, so the stored password is copied in by
            // hand here and copied back in SaveSettings.
            TextBoxPasswordIM.Password = viewModel.InstantMsgPassword;
        }

        #region Public Methods

        /// <summary>
        /// Start only method to update view-model with Settings Manager data. 
        /// To be called only at the start of the application
        /// </summary>
        public void UpdateSettings()
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");
            viewModel.UpdateSettings();
        }

        /// <summary>
        /// Stores the UI state to the Settings Manager
        /// </summary>
        public bool SaveSettings()
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");

            //update the viewModel
            bool retVal = false;
            // Nothing binds to the password box, so edits reach the view model only through this
            // copy before saving.
            viewModel.InstantMsgPassword = TextBoxPasswordIM.Password;
            retVal = viewModel.SaveSettings();
            return retVal;
        }
        #endregion Public Methods

        #region UI Command Handlers

        private void RadioButtonAutoDiscoverHandle_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.AutoDiscoverLoginInfo = true;
        }

        /// <summary>
        /// The manual button shares this group and has no handlers, so choosing it clears the flag
        /// through this event.
        /// </summary>
        private void RadioButtonAutoDiscoverHandle_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.AutoDiscoverLoginInfo = false;
        }
        #endregion
    }
}
