using System.Windows.Controls;
using CommonServiceLocator;
using dorlanix.Info.Presence;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Presence access page of the IM and presence settings: how presence requests are answered
    /// and the access list of the watchers.
    /// </summary>
    public partial class UserControlSettingsPresenceAccess : UserControl
    {
        private UserControlSettingsPresenceAccessViewModel viewModel;

        public UserControlSettingsPresenceAccess()
        {
            InitializeComponent();
            viewModel = new UserControlSettingsPresenceAccessViewModel(ServiceLocator.Current.GetInstance<IPresenceManager>());
            DataContext = viewModel;
        }

        public void UpdateSettings()
        {
            viewModel.UpdateSettings();
        }

        public bool SaveSettings()
        {
            return viewModel.SaveSettings();
        }
    }
}
