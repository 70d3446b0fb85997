/*
 * Code-behind for the preferences page: the constructor creates its own view model and sets it as
 * DataContext before InitializeComponent, and the update, save and reset calls pass straight to
 * that view model.
 */
using System.Windows.Controls;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Preferences page, hosted by the settings window and the set-up wizard.
    /// </summary>
    public partial class UserControlSettingsPreferences : UserControl
    {
        public UserControlSettingsPreferencesViewModel viewModel;

        public UserControlSettingsPreferences()
        {
            viewModel = new UserControlSettingsPreferencesViewModel();
            DataContext = viewModel;
            InitializeComponent();
        }

        public void UpdateSettings()
        {
            viewModel.UpdateSettings();
        }

        public bool SaveSettings()
        {
            return viewModel.SaveSettings();
        }

        public void ResetSettings()
        {
            // Reset makes the same view model call as UpdateSettings.
            viewModel.UpdateSettings();
        }
    }
}
