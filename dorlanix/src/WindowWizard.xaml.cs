/*
 * Runs the setup wizard as a single window whose view model holds per-section skip flags and
 * checkbox states. The constructor opens a transaction on the shared launch pad configuration. The
 * finish handlers and the unload handler write the chosen sections, commit that transaction and
 * save the user configuration. Closing without finishing either returns to the login window or
 * turns the wizard off for later starts. The static instance is cleared when the window closes, so
 * the next Create builds a fresh window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;
using System.Threading;
using dorlanix.Log;
using dorlanix.Config;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowWizard.xaml
    /// </summary>
    public partial class WindowWizard : Window
    {
        private WindowWizardViewModel viewModel;

        #region Singleton Definition

        private static WindowWizard instance;

        /// <summary>
        /// Only the first call creates the window and sets its owner; later calls while it is open
        /// return the same window and ignore the owner passed in.
        /// </summary>
        public static WindowWizard Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowWizard();
                instance.Owner = owner;
            }

            return instance;
        }

        #endregion Singleton Definition

        private WindowWizard()
        {
            try
            {
                viewModel = WindowWizardViewModel.GetInstance();
                // Opens the configuration transaction that the finish handlers and Window_Unloaded
                // commit. If the view model lookup throws, this line is skipped and the exception
                // is only logged, but the window is still built.
                WindowLaunchPad.SparkConfig.BeginTransaction();
                DataContext = viewModel;
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            InitializeComponent();
            // Clear the static reference only while it still points at this window, leaving any
            // other instance alone; after that, Create makes a new window.
            Closed += delegate { if (instance == this) instance = null; };
        }

        public static WindowWizard GetInstance()
        {
            return instance;
        }

        void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Configuration config = Configuration.Instance;

            // Telephony settings are saved on every finish, with the password read straight from
            // the box and passed in.
            viewModel.SaveTelephonySettings(SettingsTelephony.TextBoxPassword.Password);

            // Each optional section is saved only when the view model does not skip it and its
            // checkbox is ticked; a null checkbox value counts as not ticked.
            if (!viewModel.skipIMPresence && (viewModel.IsIMPresenceChecked == true))
            {
                viewModel.SaveIMPresenceSettings();
                config.InstantMsgPassword = TextBoxPasswordIM.Password;
            }

            if (!viewModel.skipDirectory && (viewModel.IsDirectoryChecked == true))
            {
                SettingsDirectory.SaveSettings();
            }

            if (!viewModel.skipMiscellaneous && (viewModel.IsMiscellaneousChecked == true))
            {
                SettingsPreferences.SaveSettings();
            }

            if (!viewModel.skipDesktopIntegration && (viewModel.IsDesktopIntegrationChecked == true))
            {
                SettingsDesktopIntegration.SaveSettings();
            }

            if (!viewModel.skipOneXCES && (viewModel.IsACESChecked == true))
            {
                WindowLaunchPad.SparkConfig.UserEnableOneXPortal = true;
                WindowLaunchPad.SparkConfig.OneXPortalURL = TextBoxUrl.Text;
                WindowLaunchPad.SparkConfig.OneXPortalUserName = TextBoxUsername.Text;
                WindowLaunchPad.SparkConfig.OneXPortalPassword = TextBoxPassword.Password;
            }

            // Unlike the save step above, this ignores skipOneXCES. An explicitly unticked box
            // turns the wizard off for later starts, while a null value leaves the flag unchanged.
            if (viewModel.IsACESChecked == false)
            {
                UserConfigManager.AppData.RunOneXCESWizard = false;
            }

            // Commits the transaction opened in the constructor; Window_Unloaded commits again
            // when the window goes away.
            WindowLaunchPad.SparkConfig.CommitTransaction();
            UserConfigManager.Save();

            // When a launch pad exists, the wizard waits one second on the UI thread, hides, then
            // shows the launch pad and calls its Shutdown. Close still runs afterwards in both
            // cases.
            if (null != WindowLaunchPad.GetInstance())
            {
                Thread.Sleep(1000);
                this.Hide();
                WindowLaunchPad.GetInstance().Show();
                WindowLaunchPad.GetInstance().Shutdown();
            }

            this.Close();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            
        }
       
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // If a login window exists, closing returns to it; otherwise the wizard is turned off
            // for later starts and the change is saved.
            if (WindowLogin.GetInstance() != null)
            {
                // If the SignalProtocol NOT set in user.config file? Very first time usage!
                if (UserConfigManager.AppData.SignalProtocol == -1)
                {
                    // Store 0 and save at once, so this first-use check does not fire again.
                    UserConfigManager.AppData.SignalProtocol = 0;
                    UserConfigManager.Save();
                    
                }
                WindowLogin.GetInstance().Show();
            }
            else 
            {
                UserConfigManager.AppData.RunOneXCESWizard = false;
                UserConfigManager.Save();
            }

            this.Close(); 
        }

        private void ButtonLaunch_Click(object sender, RoutedEventArgs e)
        {
            // Launching always turns the wizard off for later starts; these sections are gated
            // only by their skip flags, with no checkbox test.
            UserConfigManager.AppData.RunOneXCESWizard = false;
            if (!viewModel.skipAddPhones)
            {
                SettingsTelephony.SavePhoneNumbers();
            }

            if (!viewModel.skipConferencing)
            {
                SettingsConferencing.SaveSettings();
            }

            if (!viewModel.skipMessaging)
            {
                // The messaging save takes the notify-me choice from the mobile section, so that
                // value is read before either section is saved.
                String autoCreateValue = SettingsMobile.GetNotifyMeSelectedValue();
                SettingsMessaging.SaveSettings(autoCreateValue);
            }

            if (!viewModel.skipMobile)
            {
                SettingsMobile.SaveSettings();
            }

            WindowLaunchPad.SparkConfig.CommitTransaction();

            UserConfigManager.Save();
            this.Close();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both embedded settings panels hide their own headers while shown inside the wizard.
            SettingsPreferences.viewModel.ShowHeader = false;
            SettingsDesktopIntegration.viewModel.ShowHeader = false;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Commits and saves again on unload, which also covers closes that do not go through
            // the finish buttons.
            WindowLaunchPad.SparkConfig.CommitTransaction();
            UserConfigManager.Save();
        }

        private void RadioButtonAutoDiscoverHandle_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.AutoDiscoverLoginInfo = true;
        }

        private void RadioButtonAutoDiscoverHandle_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.AutoDiscoverLoginInfo = false;
        } 
    }
}
