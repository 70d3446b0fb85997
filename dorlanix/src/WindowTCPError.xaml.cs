/*
 * Error dialog centred on its owner window. Its button moves the general settings window to the
 * outgoing-calls page and closes the dialog with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorlanix
{
    public partial class WindowTCPError : System.Windows.Window
    {
        public WindowTCPError(Window window)
        {
            InitializeComponent();

            this.Owner = window;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        private void ButtonChooseAnotherPhone_Click(object sender, RoutedEventArgs e)
        {
            WindowSettingsGeneral windowSettingsGeneral = WindowSettingsGeneral.GetInstance();
            // The settings window is a single instance, so this selects the page in the existing
            // window.
            windowSettingsGeneral.ListBoxSettings.SelectedItem = windowSettingsGeneral.ListBoxItemOutgoingCalls;

            DialogResult = true;
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by dragging it with the left mouse button.
            this.DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the first render, once the content has been laid out and measured.
            WindowUtility.AdjustContentSize(this);
        }       
    }
}
