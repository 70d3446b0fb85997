/*
 * Code-behind for a video direction statistics view that only loads its XAML, and its Loaded
 * handler has an empty body.
 */
namespace dorlanix
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UserControlStatisticsVideoDirection.xaml
    /// </summary>
    public partial class UserControlStatisticsVideoDirection : UserControl
    {
        public UserControlStatisticsVideoDirection()
        {
            InitializeComponent();
        }

        #region private
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
