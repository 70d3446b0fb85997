/*
 * Code-behind for a customization panel that binds to its own new view model and pushes each text
 * box edit into the bound source as soon as the text changes.
 */
using System.Windows;
using System.Windows.Controls;
using sydelor.ViewModel;
using sydelor.Config;
using dorlanix.Config;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for UserControlCustomize.xaml
    /// </summary>
    public partial class UserControlCustomize : UserControl
    {
        public UserControlCustomize()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model
            // from the start.
            DataContext = new UserControlCustomizeViewModel();
            InitializeComponent();
        }
        

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs for any text box wired to this handler, so each keystroke reaches the view
            // model at once.
            if (sender is System.Windows.Controls.TextBox)
            {
                (sender as System.Windows.Controls.TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }   
 
    }
}
