/*
 * Code-behind for a WPF user control whose layout is declared in XAML and loaded at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlIMFileView.xaml
    /// </summary>
    public partial class UserControlIMFileView : UserControl
    {
        public UserControlIMFileView()
        {
            // Builds the XAML-declared elements, which do not exist until this call.
            this.InitializeComponent();
        }
    }
}
