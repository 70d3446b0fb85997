using System;
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlWizardConferencing.
    /// </summary>
    public partial class UserControlWizardConferencing : UserControl
    {
        #region Fields  (1) 

        /// <summary>
        /// The ViewModel.
        /// </summary>
        private UserControlSettingsAccountBridgeConferenceViewModel viewModel;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlWizardConferencing"/> class.
        /// </summary>
        public UserControlWizardConferencing()
        {
            // A failure to get the view model is logged and swallowed, so the control still builds
            // with no DataContext and viewModel stays null.
            try
            {
                viewModel = UserControlSettingsAccountBridgeConferenceViewModel.GetInstance();
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }

            // InitializeComponent runs after the try block so the XAML fields exist even when the
            // view model lookup threw.
            InitializeComponent();
        }
        #endregion Constructors 

        #region Methods (2) 

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be data-bound, so the
            // PIN is copied in by hand on Loaded.
            if (viewModel != null)
            {
                TextBoxPIN.Password = viewModel.PinCode;
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        public void SaveSettings()
        {
            // The PIN is handed over as an argument because it never reaches the view model
            // through binding.
            if (viewModel != null)
            {
                viewModel.SaveSettings(TextBoxPIN.Password);
            }
        }

        #endregion Methods 
    }
}
