/*
 * A modal dialog that edits a controller address, transport and port through bindings to a view
 * model. The OK button is enabled only while the whole address text passes the view model's check.
 * Keystrokes in the address and port boxes are filtered one by one. Choosing a transport fills in
 * a default port. Edited values reach the view model only when OK calls UpdateSource on each
 * binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using dorlanix.ViewModel;

namespace dorlanix
{
    public partial class WindowController : Window
    {
        public WindowController(WindowControllerViewModel viewModel)
        {
            // A null view model is rejected before any binding is created.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        private void VerifyOkAllowed() 
        {
            // Before the window has loaded, the check is skipped. Window_Loaded runs it once
            // loading has finished.
            if (this.IsLoaded)
            {
                ButtonOk.IsEnabled = WindowControllerViewModel.IsAddressValid(TextBoxAddress.Text);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextBoxAddress.Focus();
            this.VerifyOkAllowed();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.DragMove();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            // The bindings are pushed in order: address, transport index, then port.
            BindingExpression expression = this.TextBoxAddress.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();

            expression = this.ComboBoxTransport.GetBindingExpression(Selector.SelectedIndexProperty);
            expression.UpdateSource();

            expression = this.TextBoxPort.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();

            this.Close();
        }

        private void TextBoxAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.VerifyOkAllowed();
        }

        private void TextBoxPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the newly typed fragment is checked, not the resulting text. Marking the event
            // handled drops the keystroke.
            if (!WindowControllerViewModel.IsPortValid(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxAddress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed fragment must pass the address check on its own, for example a single
            // character.
            if (!WindowControllerViewModel.IsAddressValid(e.Text))
            {
                e.Handled = true;
            }
        }

        private void ComboBoxTransport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)ComboBoxTransport.SelectedItem;
            UserControlSettingsOutgoingCallsViewModel outgoingCallSetting = UserControlSettingsOutgoingCallsViewModel.GetInstance();

            // This guard skips changes raised while the window is still being initialized.
            if (this.IsInitialized)
            {
                if (null != outgoingCallSetting && item == this.ComboboxItemTCP)
                {
                    // In desk phone mode, TCP is refused. An error window is shown, and setting
                    // DialogResult to false ends the modal dialog, so none of the edits are
                    // pushed.
                    if (dorlanix.Info.CallModeType.DeskPhone == outgoingCallSetting.CallMode)
                    {
                        WindowTCPError tcpErrorWindow = new WindowTCPError(this);
                        tcpErrorWindow.ShowDialog();
                        this.DialogResult = false;
                        return;
                    }
                    else
                    {
                        // The alert is parented to the general settings window, not to this
                        // dialog.
                        WindowMessageBox.Show(WindowSettingsGeneral.GetInstance(), "", Utility.GetResourceString("String_MessageDeskphoneIMNotAvailableAlert"), WindowMessageBox.MessageType.ALERT);
                        this.TextBoxPort.Text = "5060";
                    }
                }
                else if (item == this.ComboboxItemTLS)
                {
                    
                    // 5060 and 5061 are the standard SIP ports for unencrypted and TLS transport.
                    this.TextBoxPort.Text = "5061";
                }
                else if (item == this.ComboboxItemUDP)
                {
                    this.TextBoxPort.Text = "5060";
                }
            }
        }
    }
}
