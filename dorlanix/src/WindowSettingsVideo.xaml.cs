/*
 * Runs a single-instance video settings dialog with General, Advanced and Administration pages,
 * chosen from a list box. All three view models edit the same shared configuration. A SparkConfig
 * transaction begins when the window loads. OK commits it and saves user settings, while Cancel
 * and the close button roll it back and set user settings up again. Unloading always rolls back,
 * so settings are kept only through the commit in OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.ViewModel;
using System.ComponentModel;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Log;
using dorlanix.Help;

namespace dorlanix
{
    public partial class WindowSettingsVideo : Window
    {
        /// <summary>
        /// The one open settings window; Create reuses it and Window_Closed clears it.
        /// </summary>
        static WindowSettingsVideo instance;

        VideoSettingsGeneralViewModel generalViewModel;
        VideoSettingsAdminViewModel adminViewModel;
        VideoSettingsAdvancedViewModel advancedViewModel;

        public static WindowSettingsVideo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Owner and centring are set only when a new window is built; later calls return the
        /// existing window unchanged.
        /// </summary>
        public static WindowSettingsVideo Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowSettingsVideo();
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return instance;
        }

        private WindowSettingsVideo()
        {
            this.InitializeComponent();

            // Each page gets its own view model, but all three work on the same Configuration and
            // UserConfigManager.Video objects, so OK and Cancel cover every page together.
            // Editing follows the launch pad's permission to change video settings.
            bool allowEditing = WindowLaunchPad.AllowVideoSettingChanges;
            // The General and Advanced view models receive an extra true argument that the Admin
            // view model's constructor does not take.
            generalViewModel = new VideoSettingsGeneralViewModel(Configuration.Instance, UserConfigManager.Video, allowEditing, true);
            SettingsVideoGeneral.DataContext = generalViewModel;

            adminViewModel = new VideoSettingsAdminViewModel(Configuration.Instance, UserConfigManager.Video, allowEditing);
            SettingsVideoAdmin.DataContext = adminViewModel;

            advancedViewModel = new VideoSettingsAdvancedViewModel(Configuration.Instance, UserConfigManager.Video, allowEditing, true);
            SettingsVideoAdvanced.DataContext = advancedViewModel;
        }

        ~WindowSettingsVideo()
        {
            
        }

        /// <summary>
        /// Discards pending SparkConfig edits, then calls UserConfigManager.Initialize instead of
        /// Save, so edits to user video settings are not written.
        /// </summary>
        private void ResetConfigChanges()
        {
            WindowLaunchPad.SparkConfig.RollBackTransaction();
            UserConfigManager.Initialize();
        }

        /// <summary>
        /// Commit comes before save and close; Window_Unloaded later rolls back, so only this
        /// commit keeps the changes.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad.SparkConfig.CommitTransaction();
            UserConfigManager.Save();
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ResetConfigChanges();
            Close();
        }

        /// <summary>
        /// The title-bar close button discards changes exactly as Cancel does.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            ResetConfigChanges();
            Close();
        }

        /// <summary>
        /// Clearing the instance lets the next Create build a fresh window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            WindowSettingsVideo.instance = null;
            DorlaNixLogger.LoggerInstance.LogDebug("Window Settings Video closed");                
        }

        /// <summary>
        /// Hands focus back to the owner window as this one closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

        private void ListBoxSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if it is called during InitializeComponent().
            if (SettingsVideoGeneral == null)
                return;

            // All pages are hidden first, so exactly one shows when a known item is selected and
            // none shows otherwise.
            SettingsVideoGeneral.Visibility = Visibility.Collapsed;
            SettingsVideoAdvanced.Visibility = Visibility.Collapsed;
            SettingsVideoAdmin.Visibility = Visibility.Collapsed;

            ListBoxItem selectedItem = (ListBoxItem)ListBoxSettings.SelectedItem;
            if (selectedItem != null)
            {
                if (selectedItem == GeneralLabel)
                {
                    SettingsVideoGeneral.Visibility = Visibility.Visible;
                }
                else if (selectedItem == AdvancedLabel)
                {
                    SettingsVideoAdvanced.Visibility = Visibility.Visible;
                }
                else if (selectedItem == AdminLabel)
                {
                    SettingsVideoAdmin.Visibility = Visibility.Visible;
                }
            }
        }

        private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Opens the transaction that OK commits and Cancel, Close or unload roll back.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad.SparkConfig.BeginTransaction();
        }

        /// <summary>
        /// Runs on every unload, whichever button closed the window.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            WindowLaunchPad.SparkConfig.RollBackTransaction();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenHelp();
        }

        /// <summary>
        /// Chooses the help topic for the visible page, falling back to the general video settings
        /// topic.
        /// </summary>
        private void OpenHelp()
        {
            ID id = ID.Window_VideoSettings;

            if (SettingsVideoGeneral.Visibility == Visibility.Visible)
            {
                id = ID.Window_VideoSettings_General;
            }
            else if (SettingsVideoAdvanced.Visibility == Visibility.Visible)
            {
                id = ID.Window_VideoSettings_Advanced;
            }
            else if (SettingsVideoAdmin.Visibility == Visibility.Visible)
            {
                id = ID.Window_VideoSettings_Administration;
            }

            Help.Content.Open(id);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                OpenHelp();
            }
        }

        /// <summary>
        /// Checks the window position only after rendering, once its size is known.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Utility.ValidateWindowPosition(this);
        }
    }
}
