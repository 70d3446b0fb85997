/*
 * Builds its XAML and binds it to a new view model created from the FilePublication passed in, so
 * each panel gets its own view model.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.Info;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlIMFilePanel.xaml
    /// </summary>
    public partial class UserControlIMFilePanel : UserControl
    {
        public UserControlIMFilePanel(FilePublication filePub)
        {
            InitializeComponent();

            this.DataContext = new UserControlIMFilePanelViewModel(filePub);
        }
    }
}
