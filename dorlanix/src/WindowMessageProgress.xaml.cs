/*
 * Code-behind for the message window. It binds to the view model, closes when the view model
 * raises Close, can be dragged by its body, and adjusts its size and position after the first
 * render.
 */
using System;
using System.Windows;
using dorlanix.ViewModel;

namespace dorlanix
{
    public partial class WindowMessageProgress : Window
    {
        private WindowMessageProgressViewModel viewModel;
        public WindowMessageProgress(WindowMessageProgressViewModel vModel)
        {
            InitializeComponent();

            viewModel = vModel;
            // The subscription has to exist before the user can click; the view model's button
            // command raises Close.
            viewModel.Close += (sr, e) => { OnClose(); };

            DataContext = viewModel;
        }

        private void OnClose()
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A left-button press anywhere on the window starts a drag.
            DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs once content is laid out, so the size is adjusted before the position is
            // checked.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }
    }
}
