/*
 * Shows a toast window that stacks one call control per session, keyed by connection id. Sessions
 * are added, updated through their connection id, and removed, and removing the last one closes
 * the window. On closing, focus goes to a full-screen video window if there is one, otherwise back
 * to the owner. Return answers the first stacked call and Escape is passed to a full-screen video
 * window.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using dorlanix.Session;
using dorlanix.Controls;

namespace dorlanix
{
    public partial class WindowCallToast : WindowToast
    {
        public WindowCallToast() : base()
        {
            InitializeComponent();
        }

        public void AddCallAppearance(CallSessionData sessionData)
        {
            // Nothing checks for duplicates, so adding the same connection id twice creates two
            // controls, and update and remove then reach only the first of them.
            UserControlCallToast uc = new UserControlCallToast(sessionData);
            StackPanelCallToast.Children.Add(uc);
        }

        public void UpdateCallSession(CallSessionData sessionData)
        {
            UserControlCallToast uc = GetCallToast(sessionData.connectionId);
            // An unknown connection id is ignored.
            if (uc != null)
            {
                uc.UpdateSession(sessionData);
            }
        }

        public void RemoveCallAppearance(int connectionId)
        {
            UserControlCallToast uc = GetCallToast(connectionId);
            if (uc != null)
            {
                StackPanelCallToast.Children.Remove(uc);
            }
            // The count is checked even when nothing was removed, so removing from an already
            // empty stack also closes the window.
            if (StackPanelCallToast.Children.Count == 0)
            {
                Close();
            }
        }

        private UserControlCallToast GetCallToast(int connectionId)
        {
            // A linear scan returns the first match, and the foreach cast assumes every child is a
            // call control.
            foreach (UserControlCallToast uc in StackPanelCallToast.Children)
            {
                if (uc.ConnectionId == connectionId)
                {
                    return uc;
                }
            }
            return null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            WindowVideo video = WindowVideo.GetInstance();
            // A full-screen video window takes focus instead of the owner, and the close still
            // goes ahead.
            if ((video != null) && (video.FullScreen == true))
            {
                video.Activate();
                return;
            }

            if (Owner != null)
            {
                Utility.ActivateOwner(this);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Only the first stacked call is answered.
                UserControlCallToast uc = StackPanelCallToast.Children[0] as UserControlCallToast;
                if (uc != null)
                {
                    uc.AnswerCall();
                }
            }
            else if (e.Key == Key.Escape)
            {
                WindowVideo video = WindowVideo.GetInstance();
                if (( video != null) && (video.FullScreen == true))
                {
                    // When call toast has focus. Clicking ESC key does not trigger ESC key pressed event.
                    // The ESC key stroke is passed on to the video window so it can leave full screen mode.
                    video.ProcessEscapeKeyStroke();
                }
            }
        }
        /// <summary>
        /// The empty override means that leaving the window with the mouse triggers nothing here.
        /// </summary>
        protected override void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
    }
}
