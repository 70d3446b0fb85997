/*
 * Code-behind for a preference-list control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace dorlanix
{
	public partial class UserControlPreferenceList : UserControl
	{
		public UserControlPreferenceList()
		{
			this.InitializeComponent();
		}
	}
}
