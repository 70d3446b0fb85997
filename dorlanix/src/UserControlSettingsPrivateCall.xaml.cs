/*
 * Hosts the private call settings form, binding it to the view model returned by GetInstance and
 * passing save and reset requests straight through to it.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.ViewModel;


namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsPrivateCall.xaml
    /// </summary>
    public partial class UserControlSettingsPrivateCall : UserControl
    {
        private UserControlSettingsPrivateCallViewModel viewModel;

        public UserControlSettingsPrivateCall()
        {
            this.InitializeComponent();

            // Set ViewModel to WPF
            viewModel = UserControlSettingsPrivateCallViewModel.GetInstance();
            this.DataContext = viewModel;           
        }

        public void SaveSettings()
        {
            viewModel.SaveSettings();
        }

        public void ResetSettings()
        {
            // viewModel is set in the constructor, so this check only matters if GetInstance
            // returned null; SaveSettings has no such check.
            if(viewModel != null)
            {
                viewModel.ResetSettings();
            }
        }
       
    }
}
