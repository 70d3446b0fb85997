/*
 * Positions a see-through overlay window over a dock surface and tests whether a screen point
 * falls on one of its left, right or bottom dock buttons. SetPostion should run before the window
 * is shown, because it both sizes the window and dims buttons whose dock area is already occupied.
 * IsMouseOverDockButton then maps the button bounds to screen space on each call.
 */
using System.Windows;

using dorlanix.Log;

namespace dorlanix.Docking
{
    /// <summary>
    /// Interaction logic for WindowOverlay.xaml
    /// </summary>
    public partial class WindowOverlay : Window
    {
        private DockManager dockManager;

        public WindowOverlay(DockManager dockManager)
        {
            this.dockManager = dockManager;
            InitializeComponent();
        }

        public void SetPostion(Rect dockSurface)
        {
            // Each button is fully opaque when its dock area in the DockManager is empty and drops
            // to 0.30 when that area already holds content.
            RectangleDockLeft.Opacity = dockManager.DockAreas.Left.IsEmpty ? 1.0 : 0.30;
            RectangleDockRight.Opacity = dockManager.DockAreas.Right.IsEmpty ? 1.0 : 0.30;
            RectangleDockBottom.Opacity = dockManager.DockAreas.Bottom.IsEmpty ? 1.0 : 0.30;
            // The window takes the surface rectangle as is, so the overlay covers exactly that
            // area.
            Top = dockSurface.Top;
            Left = dockSurface.Left;
            Height = dockSurface.Height;
            Width = dockSurface.Width;
        }

        /// <summary>
        /// mouseLocation must be in screen coordinates, because the bounds come from PointToScreen.
        /// Buttons are tested left, then right, then bottom, and the first hit wins. A dimmed
        /// button still counts as a hit. On false, position keeps its incoming value.
        /// </summary>
        public bool IsMouseOverDockButton(Point mouseLocation, ref DockPosition position)
        {
            // The check guards PointToScreen, which throws when the visual is not attached to a
            // presentation source, as with a window that has not been shown.
            if (IsVisible)
            {
                Point upperLeft = RectangleDockLeft.PointToScreen(new Point(0, 0));
                Rect leftBounds = new Rect(upperLeft, RectangleDockLeft.RenderSize);
                upperLeft = RectangleDockRight.PointToScreen(new Point(0, 0));
                Rect rightBounds = new Rect(upperLeft, RectangleDockRight.RenderSize);
                upperLeft = RectangleDockBottom.PointToScreen(new Point(0, 0));
                Rect bottomBounds = new Rect(upperLeft, RectangleDockBottom.RenderSize);

                if (leftBounds.Contains(mouseLocation))
                {
                    position = DockPosition.LEFT;
                    return true;
                }
                if (rightBounds.Contains(mouseLocation))
                {
                    position = DockPosition.RIGHT;
                    return true;
                }
                if (bottomBounds.Contains(mouseLocation))
                {
                    position = DockPosition.BOTTOM;
                    return true;
                }
            }
            return false;
        }
    }
}
