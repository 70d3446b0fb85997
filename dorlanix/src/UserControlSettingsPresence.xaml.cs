/*
 * Code-behind for the presence settings page, which passes save and cancel straight to its
 * UserControlAccessSettings member, so cancelling re-requests the ACL from the engine.
 */
namespace dorlanix
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserControlSettingsPresence.xaml
    /// </summary>
	public partial class UserControlSettingsPresence : UserControl
	{
		public UserControlSettingsPresence()
		{
			this.InitializeComponent();
		}

        public void SaveSettings()
        {
            UserControlAccessSettings.SaveSettings();
        }

        public void CancelSettings()
        {
            UserControlAccessSettings.CancelSettings();
        }
	}
}
