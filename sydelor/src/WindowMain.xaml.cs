using System.Windows;

using sydelor.ViewModel;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for WindowMain.xaml; each editor tab sets its own view model.
    /// </summary>
    public partial class WindowMain : Window
    {
        public WindowMain()
        {
            DataContext = new WindowMainViewModel();
            InitializeComponent();
        }
    }
}
