using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace dorlanix
{
    /// <summary>
    /// The user's own availability, chosen from the button's menu. The host gives it a
    /// UserControlPresenceSettingsViewModel as DataContext.
    /// </summary>
    public partial class UserControlPresenceSettings : UserControl
    {
        public UserControlPresenceSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the menu below the button on a normal click, as the location button does.
        /// </summary>
        private void ButtonPresence_Click(object sender, RoutedEventArgs e)
        {
            ButtonPresence.ContextMenu.PlacementTarget = ButtonPresence;
            ButtonPresence.ContextMenu.Placement = PlacementMode.Bottom;
            ButtonPresence.ContextMenu.IsOpen = true;
        }
    }
}
