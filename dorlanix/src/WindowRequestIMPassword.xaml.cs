using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowRequestIMPassword.xaml
    /// </summary>
    public partial class WindowRequestIMPassword : Window
    {
        // The owner of the IM service
        private string userName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userName">The owner of the IM service for whom we need a password</param>
        public WindowRequestIMPassword(string userName)
        {
            InitializeComponent();
            this.userName = userName;
            // OK stays disabled until a non-empty password is typed, so an empty password is never
            // submitted.
            this.ButtonOK.IsEnabled = false;
        }

        private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        /// <summary>
        /// When the OK button is clicked, we save the provided password
        /// for the user.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Stores the password for the user passed in, then closes without asking for
            // confirmation.
            WindowLaunchPad.InstantMessageManager.SetInstantMessagePassword(this.userName, PasswordBoxIMPassword.Password);
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            string caption = this.FindResource("String_LabelIMService").ToString();
            string messageText = this.FindResource("String_LabelConfirmIMPasswordCancel").ToString();
            // Cancel closes only after the user confirms; if the user declines, the dialog stays
            // open and no password is stored.
            bool confirmed = WindowMessageBox.Show(this,
                                                   caption,
                                                   messageText,
                                                   WindowMessageBox.MessageType.CONFIRMATION);
            if (confirmed)
            {
                this.Close();
            }
        }

        private void PasswordBoxIMPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Null and empty both count as no password.
            if (!string.IsNullOrEmpty(PasswordBoxIMPassword.Password))
            {
                this.ButtonOK.IsEnabled = true;
            }
            else
            {
                this.ButtonOK.IsEnabled = false;
            }
        }

        /// <summary>
        /// Adjust the content size and the window location
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //adjust content size
            WindowUtility.AdjustContentSize(this);
            //adjust window location
            WindowUtility.ValidateWindowPosition(this);
        }

        /// <summary>
        /// Lets the user drag the window by pressing anywhere in it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
