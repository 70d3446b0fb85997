/*
 * Shows desktop-integration settings bound to the shared
 * UserControlSettingsDesktopIntegrationViewModel from GetInstance. If getting it throws, the error
 * is logged and the control is still built, with no DataContext. SaveSettings and ResetSettings
 * forward to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    public partial class UserControlSettingsDesktopIntegration : UserControl
    {
        public UserControlSettingsDesktopIntegrationViewModel viewModel;

        ////////////constructor//////////////////////////////////////////////////////////////////
        public UserControlSettingsDesktopIntegration()
        {
            // The DataContext is set before InitializeComponent, so bindings resolve against the
            // view model as soon as the XAML elements are created.
            try
            {
                viewModel =
                    UserControlSettingsDesktopIntegrationViewModel.GetInstance();
                DataContext = viewModel;
            }
            catch
            {
                DorlaNixLogger.LoggerInstance.LogError(
                    "Failed to create UserControlSettingsDesktopIntegrationViewModel");
            }

            InitializeComponent();
        }

        public bool SaveSettings()
        {
            return viewModel.SaveSettings();
        }

        public void ResetSettings()
        {
            // ResetSettings does nothing when the view model could not be obtained in the
            // constructor.
            if (viewModel != null)
            {
                viewModel.ResetSettings();
            }
        }
    }
}
