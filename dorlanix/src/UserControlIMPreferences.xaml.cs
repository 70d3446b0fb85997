/*
 * Backs a preferences view with its own UserControlIMPreferencesViewModel, set as DataContext in
 * the constructor; UpdateSettings and SaveSettings pass straight through to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlIMPreferences.xaml
    /// </summary>
    public partial class UserControlIMPreferences : UserControl
    {
        private UserControlIMPreferencesViewModel viewModel;

        public UserControlIMPreferences()
        {
            InitializeComponent();
            // A new view model is made for each control, so two instances never share this state.
            viewModel = new UserControlIMPreferencesViewModel();
            DataContext = viewModel;
        }

        public void UpdateSettings()
        {
            viewModel.UpdateSettings();
        }

        public void SaveSettings()
        {
            viewModel.SaveSettings();
        }
    }
}
