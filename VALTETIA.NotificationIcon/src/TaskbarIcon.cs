using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;

namespace VALTETIA.NotificationIcon
{
    /// <summary>
    /// An icon in the notification area. The shell icon is a Windows Forms NotifyIcon; a right
    /// click opens this element's ContextMenu, and custom balloons are WPF elements shown in a popup
    /// above the notification area, which learn their icon through GetParentTaskbarIcon.
    /// </summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        /// <summary>
        /// Raised on a balloon once its popup is open.
        /// </summary>
        public static readonly RoutedEvent BalloonShowingEvent = EventManager.RegisterRoutedEvent("BalloonShowing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        /// <summary>
        /// Raised on a balloon that is to close. A balloon that marks it handled closes its popup
        /// itself, e.g. after fading out; otherwise the popup closes at once.
        /// </summary>
        public static readonly RoutedEvent BalloonClosingEvent = EventManager.RegisterRoutedEvent("BalloonClosing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public static readonly DependencyProperty ParentTaskbarIconProperty = DependencyProperty.RegisterAttached("ParentTaskbarIcon", typeof(TaskbarIcon), typeof(TaskbarIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private readonly System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();
        private readonly DispatcherTimer balloonCloseTimer = new DispatcherTimer();
        private Popup balloonPopup;

        public TaskbarIcon()
        {
            notifyIcon.MouseUp += OnNotifyIconMouseUp;
            balloonCloseTimer.Tick += (sender, e) => CloseBalloon();
        }

        public System.Drawing.Icon Icon
        {
            get { return notifyIcon.Icon; }
            set
            {
                notifyIcon.Icon = value;
                notifyIcon.Visible = value != null;
            }
        }

        /// <summary>
        /// The icon's tool tip; the shell shows at most 63 characters.
        /// </summary>
        public string ToolTipText
        {
            get { return notifyIcon.Text; }
            set { notifyIcon.Text = value == null || value.Length < 64 ? value : value.Substring(0, 63); }
        }

        public static void AddBalloonClosingHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((UIElement)element).AddHandler(BalloonClosingEvent, handler);
        }

        /// <summary>
        /// The icon showing the balloon that element is, or is in; null outside a balloon.
        /// </summary>
        public static TaskbarIcon GetParentTaskbarIcon(DependencyObject element)
        {
            return (TaskbarIcon)element.GetValue(ParentTaskbarIconProperty);
        }

        /// <summary>
        /// Shows balloon above the notification area, closing any balloon shown before; after
        /// timeout milliseconds, when given, the balloon closes.
        /// </summary>
        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            CloseBalloon();
            balloon.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect workArea = SystemParameters.WorkArea;
            balloon.SetValue(ParentTaskbarIconProperty, this);
            balloonPopup = new Popup
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = workArea.Right - balloon.DesiredSize.Width,
                VerticalOffset = workArea.Bottom - balloon.DesiredSize.Height,
                StaysOpen = true
            };
            balloonPopup.IsOpen = true;
            balloon.RaiseEvent(new RoutedEventArgs(BalloonShowingEvent));
            if (timeout.HasValue)
            {
                balloonCloseTimer.Interval = TimeSpan.FromMilliseconds(timeout.Value);
                balloonCloseTimer.Start();
            }
        }

        public void CloseBalloon()
        {
            balloonCloseTimer.Stop();
            Popup popup = balloonPopup;
            balloonPopup = null;
            if (popup == null)
            {
                return;
            }

            var closing = new RoutedEventArgs(BalloonClosingEvent);
            popup.Child.RaiseEvent(closing);
            if (!closing.Handled)
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Starts the balloon's timeout again, e.g. while the mouse is over it.
        /// </summary>
        public void ResetBalloonCloseTimer()
        {
            if (balloonCloseTimer.IsEnabled)
            {
                balloonCloseTimer.Stop();
                balloonCloseTimer.Start();
            }
        }

        public void Dispose()
        {
            CloseBalloon();
            notifyIcon.Dispose();
        }

        private void OnNotifyIconMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Right || ContextMenu == null)
            {
                return;
            }

            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
            // The menu closes on a click elsewhere only when its window is in the foreground.
            var source = PresentationSource.FromVisual(ContextMenu) as HwndSource;
            if (source != null)
            {
                SetForegroundWindow(source.Handle);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr window);
    }
}
