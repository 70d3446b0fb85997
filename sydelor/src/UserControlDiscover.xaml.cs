/*
 * Hosts the discover settings editor. The control creates its own view model as the data context
 * and, on a left-button press of the open button, asks it to load the settings, showing any
 * failure in an error box.
 */
using System.Windows;

using sydelor.ViewModel;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for UserControlDiscover.xaml
    /// </summary>
    public partial class UserControlDiscover: System.Windows.Controls.UserControl
    {
        private UserControlDiscoverViewModel viewModel;

        public UserControlDiscover()
        {
            viewModel = new UserControlDiscoverViewModel();
            // Set before InitializeComponent so bindings created from the markup already find the
            // view model.
            DataContext = viewModel;

            InitializeComponent();
        }

        private void ButtonOpen_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                try
                {
                    viewModel.OpenFile();
                }
                catch (System.Exception exception)
                {
                    MessageBox.Show(Window.GetWindow(this), exception.Message, "Admin Control Tool",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
