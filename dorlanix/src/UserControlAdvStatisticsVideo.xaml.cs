/*
 * A partial WPF user control whose load and unload handlers are empty, so showing or removing it
 * runs no code here.
 */
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlAdvStatisticsVideo.xaml
    /// </summary>
    public partial class UserControlAdvStatisticsVideo : UserControl
    {
        /// <summary>
        /// Does nothing, so the control can be loaded repeatedly without side effects.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
