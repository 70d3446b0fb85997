/*
 * Hosts the call journalling settings form over a view model built from the shared launch pad
 * configuration. The password is copied by hand between the password box and the view model, once
 * at load and again on save.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsCallJournaling.xaml
    /// </summary>
    public partial class UserControlSettingsCallJournaling : UserControl
    {
        private readonly UserControlSettingsCallJournallingViewModel viewModel;
        public UserControlSettingsCallJournaling()
        {
            InitializeComponent();

            viewModel = new UserControlSettingsCallJournallingViewModel(WindowLaunchPad.SparkConfig);
            DataContext = viewModel;
            UserPassword.Password = viewModel.UserPassword;
        }

        public void UpdateSettings()
        {
            viewModel.UpdateSettings();
        }

        public bool SaveSettings()
        {
            // Copy the typed password into the view model first so SaveSettings stores the current
            // text, since the box is not data bound.
            viewModel.UserPassword = UserPassword.Password;
            return viewModel.SaveSettings();
        }
    }
}
