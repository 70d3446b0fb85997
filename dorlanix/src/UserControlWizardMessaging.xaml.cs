/*
 * Binds the messaging wizard page to a shared view model, copies its stored password into the
 * password box on load, and passes the box's password back when the page saves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.Log;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlWizardMessaging.xaml
    /// </summary>
    public partial class UserControlWizardMessaging : UserControl
    {
        #region Data Members
        UserControlWizardMessagingViewModel viewModel;
        #endregion

        #region Constructors
        public UserControlWizardMessaging()
        {
            // If getting the view model fails, the error is logged and the page is still built
            // with viewModel null, which SaveSettings and UserControl_Loaded both check.
            try
            {
                this.viewModel = UserControlWizardMessagingViewModel.GetInstance();
                this.DataContext = this.viewModel;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            InitializeComponent();

            
        }
        #endregion

        #region Client Settings
        public void SaveSettings(string notifyMeValue)
        {
            if (this.viewModel != null)
            {
				this.viewModel.SaveSettings(this.TextBoxMessagingPassword.Password, notifyMeValue);
            }
        }

        #region Events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.viewModel != null)
            {
                // The password is copied in here and read back in SaveSettings, so the box and the
                // view model stay in step at these two points.
                TextBoxMessagingPassword.Password = this.viewModel.Password;
            }
        }
        #endregion

        #endregion
    }
}
