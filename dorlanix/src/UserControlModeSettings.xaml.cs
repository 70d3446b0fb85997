/*
 * Keeps a mode button and four menu items in line with the Location of whatever
 * UserControlModeSettingsViewModel is the DataContext. A DataContextChanged handler moves the
 * PropertyChanged subscription from the old view model to the new one. Each change notification is
 * marshalled onto the UI thread and then re-applies the location, which checks exactly one menu
 * item and swaps the button's style. Clicking the button opens its context menu below it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;
using System.Windows.Controls.Primitives;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlModeSettings.xaml
    /// </summary>
    public partial class UserControlModeSettings : UserControl
    {
        /* instance variable(s) */
        private UserControlModeSettingsViewModel viewModel;

        public UserControlModeSettings()
        {
            InitializeComponent();
            // The subscription follows the DataContext: the old view model is unhooked first, so a
            // replaced view model can no longer drive this control, and only the new one is
            // hooked.
            DataContextChanged += (sender, e) =>
            {
                UserControlModeSettingsViewModel oldViewModel = e.OldValue as UserControlModeSettingsViewModel;
                if (oldViewModel != null)
                {
                    oldViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
                }
                // A DataContext of any other type leaves viewModel null, and later notifications
                // then change nothing.
                viewModel = e.NewValue as UserControlModeSettingsViewModel;
                if (viewModel != null)
                {
                    viewModel.PropertyChanged += this.ViewModel_PropertyChanged;
                }
            };
        }

        /// <summary>
        /// Reacts to every property name, not just Location, so any change on the view model
        /// re-applies the current location mode.
        /// </summary>
        private void ViewModel_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Notifications raised off the UI thread are re-posted to this control's Dispatcher
            // with the same sender and args. The handler then runs again on the UI thread and
            // takes the else branch, since the menu items and button may only be touched there.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                    new System.ComponentModel.PropertyChangedEventHandler(
                        this.ViewModel_PropertyChanged),
                    sender,
                    e);
            }
            else
            {
                if (viewModel != null)
                {
                    UpdateLocationMode(viewModel.Location);
                }
            }
        }

        /// <summary>
        /// Unchecks all four items first so that only the one for the current location stays
        /// checked.
        /// </summary>
        private void UpdateLocationMode(LocationMode.TYPE location)
        {
            MenuItemModeOffice.IsChecked = false;
            MenuItemModeHome.IsChecked = false;
            MenuItemModeMobile.IsChecked = false;
            MenuItemModeTraveling.IsChecked = false;
            String styleKey;

            switch (location)
            {
                case LocationMode.TYPE.CURRENT_LOCATION_OFFICE:
                    MenuItemModeOffice.IsChecked =
                        true;
                    styleKey = "ButtonModeIconOfficeStyle";
                    break;

                case LocationMode.TYPE.CURRENT_LOCATION_HOME:
                    MenuItemModeHome.IsChecked =
                        true;
                    styleKey = "ButtonModeIconHomeStyle";
                    break;

                case LocationMode.TYPE.CURRENT_LOCATION_MOBILE:
                    MenuItemModeMobile.IsChecked =
                        true;
                    styleKey = "ButtonModeIconMobileStyle";
                    break;

                case LocationMode.TYPE.CURRENT_LOCATION_TRAVELING:
                    MenuItemModeTraveling.IsChecked =
                        true;
                    styleKey = "ButtonModeIconTravelingStyle";
                    break;

                // Any value outside the four known locations is shown as Office, with the Office
                // icon style.
                default:
                    MenuItemModeOffice.IsChecked =
                        true;
                    styleKey = "ButtonModeIconOfficeStyle";
                    break;
            }

            // SetResourceReference looks the style up as a dynamic resource by key, so the button
            // picks up a style defined or replaced later in the resource tree.
            ButtonMode.SetResourceReference(Control.StyleProperty, styleKey);
        }

        /// <summary>
        /// Opens the button's context menu on a plain click, anchored to the button and shown
        /// directly below it; WPF would otherwise open it only on a right click.
        /// </summary>
        private void ButtonMode_Click(object sender, RoutedEventArgs e)
        {
            ButtonMode.ContextMenu.PlacementTarget = ButtonMode;
            ButtonMode.ContextMenu.Placement =
                PlacementMode.Bottom;

            /* set the placement for the context menu */
            System.Windows.Controls.ContextMenuService.SetPlacement(
                ButtonMode,
                PlacementMode.Bottom);
            ButtonMode.ContextMenu.IsOpen = true;
        }
    }
}
