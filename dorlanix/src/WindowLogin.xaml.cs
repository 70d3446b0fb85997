/*
 * Drives the login window, of which only one exists at a time, and relays between its controls and
 * a WindowLoginViewModel passed to Create. The constructor subscribes four view-model events, and
 * Window_Closed removes them and clears the static instance. Login reads the user name and
 * password from the controls and passes them to the view model unless a restart is required. The
 * view-model event handlers may be called off the UI thread. Each one re-posts itself through the
 * Dispatcher before touching the UI. Three message-box fields each track at most one open box of a
 * kind, and their Closed handlers reset them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.ViewModel;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Help;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowLogin.xaml
    /// </summary>
    public partial class WindowLogin : Window
    {
        #region Singleton
        /// <summary>
        /// Set by Create and cleared in Window_Closed, so GetInstance returns null once the window
        /// has closed.
        /// </summary>
        private static WindowLogin instance = null;
        public static WindowLogin GetInstance()
        {
            return instance;
        }
        #endregion

        #region Property
        /// <summary>
        /// Assigned once in the constructor, where null is rejected, so handlers can use it without
        /// checks.
        /// </summary>
        private ViewModel.WindowLoginViewModel viewModel = null;

        /// <summary>
        /// Each of these three fields is non-null only while its message box is open, which stops a
        /// second box of the same kind from being shown.
        /// </summary>
        private WindowMessageBox windowMessageBoxLoginError = null;
        private WindowMessageBox windowMessageBoxActiveCall = null;
        private WindowMessageBox windowMessageBoxUnexpectedLogoff = null;
        #endregion
        
        #region Constructor
        /// <summary>
        /// When a window already exists, the owner and viewModel arguments are ignored and the
        /// existing window is returned.
        /// </summary>
        public static WindowLogin Create(Window owner, ViewModel.WindowLoginViewModel viewModel)
        {
            if (instance == null)
            {
                instance = new WindowLogin(viewModel);
                instance.Owner = owner;
            }
            // Runs on every call, so an existing window is also repositioned from the saved main
            // window position; CenterScreen is passed as the alternative startup location.
            Utility.GetStartupPosition(instance, UserConfigManager.Display.MainWindowPosition, WindowStartupLocation.CenterScreen);
            return instance;
        }

        /// <summary>
        /// The constructor is private, so windows can only be made through Create, which keeps the
        /// single static instance.
        /// </summary>
        private WindowLogin(ViewModel.WindowLoginViewModel viewModel)
        {
            if (viewModel == null)
            {
                // The argument is checked before any event is subscribed, so a failed construction
                // leaves no handlers attached.
                throw new ArgumentNullException("viewModel");
            }

            this.viewModel = viewModel;
            this.DataContext = viewModel;
            InitializeComponent();

            // register for event
            this.viewModel.LoginStarted += new WindowLoginViewModel.LoginStartedEventHandler(viewModel_LoginStarted);
            // Window_Closed removes these same four handlers; any handler added here must also be
            // removed there, or the view model keeps a reference to the closed window.
            this.viewModel.LoginFailed += new WindowLoginViewModel.LoginFailedEventHandler(viewModel_LoginFailed);
            this.viewModel.PasswordChanged += new WindowLoginViewModel.PasswordChangedEventHandler(viewModel_PasswordChanged);
            this.viewModel.OneXCESEmptyTelephonyCredentials += new WindowLoginViewModel.OneXCESEmptyTelephonyCredentialsEventHandler(viewModel_OneXCESEmptyTelephonyCredentials);
        }
        #endregion

        #region Functions
        private void Login()
        { 
            // Need to notify user to restart if a crash report hasn't been sent
            if (this.viewModel.IsRestartRequired)
            {
                // When a restart is required, the dialog is modal and no login is attempted after
                // it closes.
                WindowMessageBox windowMessageBox = WindowLoginViewModel.CreateRestartRequiredMessage(this);
                windowMessageBox.ShowDialog();
            }
            else
            {
                // The launch pad call log is cleared before a new login, and only if a launch pad
                // window currently exists.
                if (WindowLaunchPad.GetInstance() != null)
                    (WindowLaunchPad.GetInstance()).CallLog.ClearData();

                // Login info OK, then connect
                viewModel.Login(TextBoxUser.Text, PasswordBoxUser.Password);
            }
        }
        #endregion

        #region GUI Events
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        // Show login button menu
        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            WindowLoginViewModel.ShowButtonMenu(ButtonMenu);
        }
        // Show settings
        private void MenuItemSettingsGeneral_Click(object sender, RoutedEventArgs e)
        {
            WindowLoginViewModel.ShowSettings(this);
        }
        // Show About window
        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            WindowLoginViewModel.ShowAboutWindow(this);
        }
        // Validate login data
        private void TextBoxUser_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Changes raised before the window has loaded are ignored, so initial setup does not
            // trigger validation.
            if (this.IsLoaded == true) 
            {
                TextBox textBox = (TextBox)e.Source;
                viewModel.ValidateLoginData(textBox.Text, PasswordBoxUser.Password);                
            }
        }
        // Validate login data
        private void PasswordBoxUser_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded == true)
            {
                PasswordBox passwordBox = (PasswordBox)e.Source;
                // Only the password is passed here, unlike the user-name handler, which passes
                // both values.
                viewModel.ValidateLoginData(passwordBox.Password);
            }            
        }

        /// <summary>
        /// Handle window load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be data-bound, so the stored password is copied into the
            // control by hand.
            PasswordBoxUser.Password = viewModel.Password;
            // Focus goes to the first empty field; for example, with a user name saved and no
            // password, the password box gets focus.
            if (String.IsNullOrEmpty(viewModel.Username))
            {
                TextBoxUser.Focus();
            }
            else if (string.IsNullOrEmpty(viewModel.Password))
            {
                PasswordBoxUser.Focus();
            }
            else
            {
                ButtonLogOn.Focus();
            }

            // The check runs after the fields are filled and focus is set, so an automatic login
            // starts from the restored values.
            viewModel.AutoLoginCheck();
        }

        /// <summary>
        /// Handle window content rendering
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            // The position is checked after the size is adjusted, so the final size is what must
            // fit on screen.
            WindowLoginViewModel.ValidateWindowPosition(this);

            // Use ContentRendered because this window is not yet visible
            if (this.viewModel.HasUnexpectedLogoffOccurred)
            { 
                // Inform the user about the dangers of a unexpected logoff
                if (this.windowMessageBoxUnexpectedLogoff == null)
                {
                    // The factory may return null; in that case no box is shown, but the error is
                    // still cleared below.
                    this.windowMessageBoxUnexpectedLogoff = WindowLoginViewModel.CreateUnexpectedLogoffMessage(this, this.viewModel.UnexpectedLogoffError);
                    if (this.windowMessageBoxUnexpectedLogoff != null)
                    {
                        // The Closed handler clears the field and may reopen the login window.
                        this.windowMessageBoxUnexpectedLogoff.Closed += new EventHandler(windowMessageBoxUnexpectedLogoff_Closed);
                        this.windowMessageBoxUnexpectedLogoff.Show();
                    }
                }

                // Reset
                this.viewModel.ClearUnexpectedLogoffError();
            }

        }

        /// <summary>
        /// Remove event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Deregister for event
            this.viewModel.LoginStarted -= new WindowLoginViewModel.LoginStartedEventHandler(viewModel_LoginStarted);
            this.viewModel.LoginFailed -= new WindowLoginViewModel.LoginFailedEventHandler(viewModel_LoginFailed);
            this.viewModel.PasswordChanged -= new WindowLoginViewModel.PasswordChangedEventHandler(viewModel_PasswordChanged);
            this.viewModel.OneXCESEmptyTelephonyCredentials -= new WindowLoginViewModel.OneXCESEmptyTelephonyCredentialsEventHandler(viewModel_OneXCESEmptyTelephonyCredentials);

            // Instance is no longer needed
            instance = null;
        }

        /// <summary>
        /// Perform required actions before closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
            // The current position is saved to user settings and passed to the launch pad, so both
            // windows reopen at the same place.
            Position position = Utility.CreateStartupPosition(this);
            UserConfigManager.Display.MainWindowPosition = position;
            UserConfigManager.Save();
            WindowLaunchPad.GetInstance().UpdateWindowPosition(position);
        }
        #endregion

        #region Event handling
        
        /// <summary>
        /// Start to connect
        /// </summary>
        /// <param name="source"></param>
        private void viewModel_LoginStarted(object source)
        {
            // Off the UI thread, the same handler is queued on the Dispatcher with the same
            // arguments and this call returns; the queued call then passes the check and runs
            // below.
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new WindowLoginViewModel.LoginStartedEventHandler(this.viewModel_LoginStarted), source);
                return;
            }

            // Close login window error message that might be present
            if (this.windowMessageBoxUnexpectedLogoff != null)
            {
                // Closing the box raises its Closed handler, which clears the field.
                this.windowMessageBoxUnexpectedLogoff.Close();
            }

            // Display VoIP active call
            if (this.viewModel.UnexpectedLogoffDuringVoipCallOccurred)
            {
                // Reset
                this.viewModel.UnexpectedLogoffDuringVoipCallOccurred = false;

                // Inform the user that he was in a VoIP call which probably is still active
                if (this.windowMessageBoxActiveCall == null)
                {
                    this.windowMessageBoxActiveCall = WindowLoginViewModel.CreateActiveCallRecoveryMessage(this);
                    // OK ends the recovered call through the view model; Closed clears the field
                    // whichever way the box is dismissed.
                    this.windowMessageBoxActiveCall.ClickOkEvent += new WindowMessageBox.ClickedEventManager(windowMessageBoxActiveCall_ClickOkEvent);
                    this.windowMessageBoxActiveCall.Closed += new EventHandler(windowMessageBoxActiveCall_Closed);
                    this.windowMessageBoxActiveCall.Show();
                }
            }
        }
        /// <summary>
        /// Failed to login
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void viewModel_LoginFailed(object source, LoginFailedEventArgs e)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new WindowLoginViewModel.LoginFailedEventHandler(this.viewModel_LoginFailed), source, e);
                return;
            }

            // Close login window error message that might be present
            if (this.windowMessageBoxActiveCall != null)
            {
                this.windowMessageBoxActiveCall.Close();
            }
            if (this.windowMessageBoxUnexpectedLogoff != null)
            {
                this.windowMessageBoxUnexpectedLogoff.Close();
            }
            // Any earlier boxes are closed first, so only the new error message is visible.
            if (this.windowMessageBoxLoginError != null)
            {
                this.windowMessageBoxLoginError.Close();
            }

            // create and show login error message
            windowMessageBoxLoginError = WindowLoginViewModel.CreateLoginErrorMessage(this, e.Title, e.Message, e.ConfirmLogin);
            // ShowDialog blocks until the box closes and returns true, false or null.
            Boolean? result = windowMessageBoxLoginError.ShowDialog();
            if (e.ConfirmLogin)
            {
                // Only true confirms the login; false or null counts as declined. When
                // ConfirmLogin is false, the result is not used.
                if (result.HasValue && result.Value)
                {
                    this.viewModel.LoginConfirmed();
                }
                else
                {
                    this.viewModel.LoginNotConfirmed();
                }
            }

            // Cleared after the modal box returns, so the next failure creates a fresh box.
            windowMessageBoxLoginError = null;
        }
        /// <summary>
        /// Password is changed
        /// </summary>
        /// <param name="source"></param>
        private void viewModel_PasswordChanged(object source)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new WindowLoginViewModel.PasswordChangedEventHandler(this.viewModel_PasswordChanged), source);
                return;
            }

            // Before the window loads, Window_Loaded copies the password instead, so only later
            // changes are written here.
            if (this.IsLoaded == true)
            {
                PasswordBoxUser.Password = viewModel.Password;
            }
        }
        /// <summary>
        /// End active call on login recovery
        /// </summary>
        private void windowMessageBoxActiveCall_ClickOkEvent()
        {
            this.viewModel.EndActiveCallOnRecovery();
        }
        /// <summary>
        /// Clear message box reference
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowMessageBoxActiveCall_Closed(object sender, EventArgs e)
        {
            this.windowMessageBoxActiveCall = null;
        }
        /// <summary>
        /// Clear message box reference
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void windowMessageBoxUnexpectedLogoff_Closed(object sender, EventArgs e)
        {
            this.windowMessageBoxUnexpectedLogoff = null;

            // An unexpected logof is detected and the login window is not visible, then show the login window
            if (WindowLogin.instance == null && this.viewModel != null)
            {
                this.viewModel.ValidateLoginCredentials();
                WindowLogin.Create(WindowLogin.instance, this.viewModel).Show();
            }
        }
        /// <summary>
        /// Usred using Other Phone mode but had empty OneX credentials
        /// </summary>
        /// <param name="source"></param>
        private void viewModel_OneXCESEmptyTelephonyCredentials(object source)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new WindowLoginViewModel.OneXCESEmptyTelephonyCredentialsEventHandler(this.viewModel_OneXCESEmptyTelephonyCredentials), source);
                return;
            }

            // The in-progress and allow flags are reset, so the user can retry after correcting
            // the settings.
            this.viewModel.IsLoginInProgress = false;
            this.viewModel.AllowLogin = true;

            // Create and show dialog
            WindowMessageBox message = WindowLoginViewModel.CreateEmptyTelephonyCredentialsMessage(this);
            // The message is modal, so the settings window opens only after the user dismisses it.
            message.ShowDialog();

            // Show settings dialog
            WindowLoginViewModel.ShowSettings(this);
        }
        #endregion

        private void ButtonLogOn_Click(object sender, RoutedEventArgs e)
        {
            Login();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.F1)
            {
                // Show Help Window
                WindowLoginViewModel.ShowHelpWindow();
            }
            else if ((e.SystemKey == Key.F4) && (Keyboard.Modifiers == ModifierKeys.Alt))
            {
                e.Handled = true;
                WindowLoginViewModel.ExitApplication();
            }
            else if (e.Key == Key.Return && viewModel.AllowLogin && !viewModel.IsLoginInProgress)
            {
                this.Login();
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton sourceButton = (System.Windows.Controls.Primitives.ToggleButton)sender;
            Utility.ShowButtonMenu(sourceButton);
        }

        private void MenuItemOtherPhone_Click(object sender, RoutedEventArgs args)
        {
            System.Windows.Controls.MenuItem sourceMenuItem = (System.Windows.Controls.MenuItem)args.OriginalSource;
            // The cast expects the clicked menu item's DataContext to be a PhoneNumber; any other
            // type throws an InvalidCastException.
            PhoneNumber phoneNumber = (PhoneNumber)sourceMenuItem.DataContext;
            viewModel.SelectOtherPhone(phoneNumber);            
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This is necessary because we can't check hithertofore this point
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                viewModel.UserControlVisible();
                viewModel.SetAllowBlockCallsOption();
            }
            else
            {
                viewModel.UserControlHidden();
            }
        }
    }
}
