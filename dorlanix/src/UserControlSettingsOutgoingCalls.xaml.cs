using System.Windows;
using System.Windows.Controls;
using dorlanix.Info;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Outgoing calls page of the settings window: which phone places the calls and how emergency
    /// calls are handled.
    /// </summary>
    public partial class UserControlSettingsOutgoingCalls : UserControl
    {
        private UserControlSettingsOutgoingCallsViewModel viewModel;

        public UserControlSettingsOutgoingCalls()
        {
            viewModel = UserControlSettingsOutgoingCallsViewModel.Create();
            DataContext = viewModel;
            InitializeComponent();
        }

        public bool ValidateSettings()
        {
            return viewModel.IsEmergencyCallHandlingSettingValid();
        }

        /// <summary>
        /// True when the change needs a log-off to take effect.
        /// </summary>
        public bool SaveSettings()
        {
            return viewModel.Save();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The other phones' buttons follow their numbers' flags; these two follow the mode.
            RadioButtonMyComputer.IsChecked = viewModel.CallMode == CallModeType.MyComputer;
            RadioButtonDeskPhone.IsChecked = viewModel.CallMode == CallModeType.DeskPhone;
        }

        private void RadioButtonOtherPhone_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.SelectOtherPhone(((FrameworkElement)sender).DataContext as PhoneNumber);
        }
    }
}
