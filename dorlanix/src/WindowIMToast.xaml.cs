using System;
using System.Windows;
using System.Windows.Input;

using dorlanix.Info;
using dorlanix.ViewModel;
using dorlanix.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowIMToast.xaml
    /// </summary>
    public partial class WindowIMToast : WindowToast
    {
        /// <summary>
        /// A pop-up notice for a new chat message. Clicking it brings up the chat window, and it
        /// closes itself when that window is activated or closed.
        /// </summary>
        private readonly WindowIMToastViewModel viewModel;
        private WindowInstantMessage imWindow;
        public bool IsLoadingFailed = false;

        public WindowIMToast()
        {
            InitializeComponent();
            
            viewModel = new WindowIMToastViewModel();
            this.DataContext = viewModel;
        }

        public void Update(WindowInstantMessage window, InstantMessageSession session, InstantMessage message, FilePublication file)
        {
            // set parent window first in case the window needs to be activated because of viewmodel or other function calls
            if (window != null)
            {
                imWindow = window;
                imWindow.Activated -= new EventHandler(IMWindow_Activated);
                imWindow.Closed -= new EventHandler(IMWindow_Closed);
                imWindow.Activated += new EventHandler(IMWindow_Activated);
                imWindow.Closed += new EventHandler(IMWindow_Closed);
            }

            viewModel.Update(session, message, file);

            // A new message restarts the fade-out, so the notice stays up for the full period
            // after the latest message.
            RestartFadeOutTimer();
        }

        public InstantMessageSession GetSession()
        {
            return viewModel.Session;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            CloseToastWindow();
        }

        /// <summary>
        /// Open the IM window if the toast is clicked
        /// </summary>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the close button also bubble up to this handler. They are ignored here so
            // the button's own click alone closes the notice.
            if (sender != this.ButtonClose)
            {
                if (imWindow != null)
                {
                    // restore to the original size first if it has been maximized, in case e.g.
                    // the meeting window screen sharing is currently in viewing mode (in full screen)
                    imWindow.WindowState = WindowState.Normal;
                    imWindow.Activate();
                }
                else
                {
                    // With no chat window to open, clicking simply dismisses the notice.
                    CloseToastWindow();
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (imWindow != null)
            {
                // Detaching the handlers stops the chat window from keeping this closed notice
                // alive and calling Close on it again.
                imWindow.Activated -= new EventHandler(IMWindow_Activated);
                imWindow.Closed -= new EventHandler(IMWindow_Closed);
            }
        }

        private void IMWindow_Activated(object sender, EventArgs e)
        {
            CloseToastWindow();
        }

        private void IMWindow_Closed(object sender, EventArgs e)
        {
            CloseToastWindow();
        }

        public void CloseToastWindow()
        {
            // When loading failed, Close is suppressed, so all of these paths leave the window
            // open.
            if (!IsLoadingFailed)
            {
                Close();
            }
        }
    }
}
