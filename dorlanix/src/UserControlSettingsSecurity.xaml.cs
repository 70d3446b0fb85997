/*
 * Hosts the security settings view and forwards its work to a view model set as its DataContext.
 */
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using System.Windows.Controls;
namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsSecurity.xaml
    /// </summary>
    public partial class UserControlSettingsSecurity : UserControl
    {
        private ViewModel.UserControlSettingsSecurityViewModel viewModel;

        public UserControlSettingsSecurity()
        {
            InitializeComponent();

            this.viewModel = new ViewModel.UserControlSettingsSecurityViewModel();
            this.DataContext = this.viewModel;
        }

        public void ProcessVerifyCertResponse(VerifyCertResponse response)
        {
            // IsVisible tells the view model whether this control is currently shown when the
            // response arrives.
            this.viewModel.ProcessVerifyCertResponse(response, this.IsVisible);
        }

        public bool SaveSettings()
        {
            return this.viewModel.SaveSettings();
        }
    }
}
