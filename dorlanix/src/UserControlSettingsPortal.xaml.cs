/*
 * Edits the portal settings held in WindowLaunchPad.SparkConfig through an enable checkbox and
 * URL, username and password fields. UpdateSettings copies the stored values into the controls,
 * and SaveSettings writes them back, reporting whether the enable flag or URL changed. Toggling
 * the checkbox enables or disables the settings grid and raises OneXpsEnabledOrDisabledEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace dorlanix
{
    public partial class UserControlSettingsPortal : UserControl, INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler OneXpsEnabledOrDisabledEvent;

        /// <summary>
        /// Treats an indeterminate (null) check state as disabled.
        /// </summary>
        public bool IsOneXpsEnabled
        {
            get
            {
                return (CheckBoxEnable.IsChecked == null) ? false : CheckBoxEnable.IsChecked.Value;
            }
        }
        private bool isWizardEnabled = true;
        public bool IsWizardEnabled
        {
            get
            {
                return isWizardEnabled;
            }
            set
            {
                isWizardEnabled = value;
                this.OnPropertyChanged("IsWizardEnabled");
            }
        }
        protected void OnPropertyChanged(string info)
        {
            // Copying the delegate to a local first keeps a handler removed between the null check
            // and the call from causing a null invocation.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        public UserControlSettingsPortal()
        {
            InitializeComponent();
            // Setting DataContext to the control itself lets bindings such as IsWizardEnabled
            // resolve against its own properties.
            this.DataContext = this;
            UpdateSettings();
        }

        public void UpdateSettings()
        {
            CheckBoxEnable.IsChecked = WindowLaunchPad.SparkConfig.UserEnableOneXPortal;
            // WPF raises Checked or Unchecked only when IsChecked actually changes, so the grid is
            // synced directly here.
            EnablePortal(WindowLaunchPad.SparkConfig.UserEnableOneXPortal);
            TextBoxUrl.Text = WindowLaunchPad.SparkConfig.OneXPortalURL;
            TextBoxUsername.Text = WindowLaunchPad.SparkConfig.OneXPortalUserName;
            TextBoxPassword.Password = WindowLaunchPad.SparkConfig.OneXPortalPassword;
        }

        public bool SaveSettings()
        {
            // Returns true only when the enable flag or URL differs from the stored value, so
            // changing just the username or password returns false.
            bool musicStop = false;

            if (WindowLaunchPad.SparkConfig.UserEnableOneXPortal != CheckBoxEnable.IsChecked.Value)
            {
                musicStop = true;
            }
            WindowLaunchPad.SparkConfig.UserEnableOneXPortal = CheckBoxEnable.IsChecked.Value;

            if (WindowLaunchPad.SparkConfig.OneXPortalURL != TextBoxUrl.Text)
            {
                musicStop = true;
            }
            WindowLaunchPad.SparkConfig.OneXPortalURL = TextBoxUrl.Text;

            WindowLaunchPad.SparkConfig.OneXPortalUserName = TextBoxUsername.Text;
            WindowLaunchPad.SparkConfig.OneXPortalPassword = TextBoxPassword.Password;

            return musicStop;
        }

        private void CheckBoxEnable_Checked(object sender, RoutedEventArgs e)
        {
            EnablePortal(true);
            // The grid is enabled or disabled before listeners run, so reading IsOneXpsEnabled in
            // a handler gives the new state.
            if (this.OneXpsEnabledOrDisabledEvent != null)
            {
                this.OneXpsEnabledOrDisabledEvent(this, EventArgs.Empty);
            }
        }

        private void CheckBoxEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            EnablePortal(false);
            if (this.OneXpsEnabledOrDisabledEvent != null)
            {
                this.OneXpsEnabledOrDisabledEvent(this, EventArgs.Empty);
            }
        }

        private void EnablePortal(bool enable)
        {
            GridPortalSettings.IsEnabled = enable;
        }

        private void TextBoxUrl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors the URL into the tooltip so a long address can be read in full.
            TextBoxUrl.ToolTip = TextBoxUrl.Text;
        }
    }
}
