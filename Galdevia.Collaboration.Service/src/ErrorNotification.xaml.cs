/*
 * Code-behind for a balloon control that a taskbar icon shows for an ErrorNotificationItem, which
 * becomes its data source. When the icon reports that the balloon is closing, the handler marks
 * the event handled and sets isClosing. Before that point, moving the mouse over the grid restarts
 * the icon's close timer. When the fade-out finishes, the hosting Popup is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VALTETIA.NotificationIcon;


namespace Galdevia.Collaboration.Service
{
    public partial class ErrorNotification : UserControl
    {
        /// <summary>
        /// Set once by OnBalloonClosing and never cleared, so hovering no longer delays a balloon
        /// that has already started closing.
        /// </summary>
        private bool isClosing = false;

        public ErrorNotification(ErrorNotificationItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            InitializeComponent();
            TaskbarIcon.AddBalloonClosingHandler(this, this.OnBalloonClosing);
            DataContext = item;
        }

        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            isClosing = true;
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }

        private void OnGridMouseEnter(object sender, MouseEventArgs e)
        {
            if (!isClosing)
            {
                var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
                taskbarIcon.ResetBalloonCloseTimer();
            }
        }

        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            // Parent is cast directly, so the control must be hosted in a Popup; any other parent
            // throws InvalidCastException here.
            var popup = (Popup)Parent;
            popup.IsOpen = false;
        }
    }
}
