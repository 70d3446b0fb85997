/*
 * Hosts the notification view defined in XAML; the constructor only builds the elements declared
 * in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.Logger;
using dorlanix.Info;
using WinForm = System.Windows.Forms;

namespace dorlanix
{
	/// <summary>
	/// Interaction logic for UserControlNotification.xaml
	/// </summary>
	public partial class UserControlNotification : UserControl
	{
		public UserControlNotification()
		{
			InitializeComponent();
		}
	}
}
