/*
 * Login control whose bindings resolve against a new UserControlLoginViewModel, set as its data
 * context before the XAML is loaded.
 */
using System.Windows.Controls;

using sydelor.ViewModel;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for UserControlLogin.xaml
    /// </summary>
    public partial class UserControlLogin : UserControl
    {
        public UserControlLogin()
        {
            DataContext = new UserControlLoginViewModel();
            InitializeComponent();
        }
    }
}
