namespace dorlanix
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Helper methods for window sizing and placement.
    /// </summary>
    internal static class WindowUtility
    {
        /// <summary>
        /// Temporarily set SizeToContent if necessary to retrigger
        /// auto-size if a dynamically-generated control has changed
        /// the content size. The flip of SizeToContent has to be
        /// deferred to idle to allow layout to update for the first setting.
        /// </summary>
        /// <param name="window">window to update</param>
        public static void AdjustContentSize(Window window)
        {
            // Switching to Manual and back forces WPF to measure the content again.
            if (window.SizeToContent != SizeToContent.Manual)
            {
                SizeToContent restoreStc = window.SizeToContent;
                window.SizeToContent = SizeToContent.Manual;
                // Invoke blocks until the Loaded-priority work item runs, so layout for the Manual
                // setting completes before the original mode is restored.
                window.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        window.SizeToContent = restoreStc;
                    }));
            }
        }

        /// <summary>
        /// Make sure the window is actually displayed on-screen.
        /// Repositions windows that are out of the virtual screen
        /// to be within the virtual screen's bounds.
        /// </summary>
        /// <param name="window">Window to verify position of</param>
        public static void ValidateWindowPosition(Window window)
        {
            // Maximized and minimized windows are skipped, because their Top and Left do not
            // describe where they are shown.
            if (window.WindowState == WindowState.Normal)
            {
                if (!IsWindowInScreenBounds(window))
                {
                    PlaceWindowInScreenBounds(window);
                }
            }
        }

        /// <summary>
        /// Tests if the specified window is within the given screen bounds.
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private static bool IsWindowInScreenBounds(Window window)
        {
            // The virtual screen is the bounding rectangle of all monitors, so a window in a gap
            // between monitors of unequal size still passes.
            System.Windows.Rect wa = new System.Windows.Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);

            if (window.Top < wa.Top)
            {
                return false;
            }

            if (window.Top + window.ActualHeight > wa.Bottom)
            {
                return false;
            }

            if (window.Left < wa.Left)
            {
                return false;
            }
                        
            if (window.Left + window.ActualWidth > wa.Right)
            {
                return false;
            }            

            return true;                        
        }


        /// <summary>
        /// Places the window in the screen bounds.
        /// </summary>
        /// <param name="window"></param>
        private static void PlaceWindowInScreenBounds(Window window)
        {            
            System.Windows.Rect wa = new System.Windows.Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);


            // Top is checked first. A window taller than the screen ends up aligned to the top
            // edge and overflows at the bottom.
            if (window.Top < wa.Top)
            {
                window.Top += wa.Top - window.Top;
            }
            else if (window.Top + window.ActualHeight > wa.Bottom)
            {
                // Example: with Bottom at 1080, Top at 900 and height 300, Top moves up by 120 to
                // 780.
                window.Top -= (window.Top + window.ActualHeight) - wa.Bottom;
            }

            if (window.Left < wa.Left)
            {
                window.Left += wa.Left - window.Left;
            }            
            else if (window.Left + window.ActualWidth > wa.Right)
            {
                window.Left -= (window.Left + window.ActualWidth) - wa.Right;
            }
        }
    }
}
