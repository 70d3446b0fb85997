/*
 * Code-behind for the shared background control; it only builds the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlBackground.xaml
    /// </summary>
    public partial class UserControlBackground : UserControl
    {
        public UserControlBackground()
        {
            InitializeComponent();
        }
    }
}
