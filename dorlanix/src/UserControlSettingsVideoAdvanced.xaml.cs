/*
 * Builds the user control from its markup via InitializeComponent, with no other logic.
 */
namespace dorlanix
{
	public partial class UserControlSettingsVideoAdvanced : System.Windows.Controls.UserControl
	{
		public UserControlSettingsVideoAdvanced()
		{
			InitializeComponent();
		}
	}
}
