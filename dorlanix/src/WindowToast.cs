/*
 * Shows a window that slides down to a target position and closes itself after seven seconds
 * unless the pointer is over it. Callers set the public FromTop, ToLeft and ToTop fields before
 * calling Move. The animation's Completed handler and the non-animated branch both copy ToTop into
 * FromTop. A System.Timers timer triggers the close, and its tick is passed to the window's
 * dispatcher before Close runs.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Timers;
using System.Windows.Threading;

namespace dorlanix
{
    public class WindowToast : Window
    {
        private Timer fadeOutTimer;
        private DoubleAnimation moveAnimation;
        //Animation Properties
        public Double FromTop;
        public Double ToLeft;
        public Double ToTop;
        public Boolean IsContentRendered;

        public WindowToast()
        {
            this.FromTop = 0;
            this.ToLeft = 0;
            this.ToTop = 0;
            this.IsContentRendered = false;

            this.Left = 0;
            // Starts at Top -500; Move raises Top to FromTop before animating, so the slide begins
            // at FromTop.
            this.Top = -500;

            this.moveAnimation = new DoubleAnimation();
            this.moveAnimation.Completed += new EventHandler(this.moveAnimation_Completed);

            this.fadeOutTimer = new Timer();
            this.fadeOutTimer.Interval = 7000;
            this.fadeOutTimer.Elapsed += new ElapsedEventHandler(this.fadeOutTimer_Elapsed);
        }

        public void RestartFadeOutTimer()
        {
            // Stopping and then starting resets the full 7000 ms countdown, and no countdown
            // starts while the pointer is over the window.
            if (!this.IsMouseOver)
            {
                this.StopFadeOutTimer();
                this.fadeOutTimer.Start();
            }
        }

        public void StopFadeOutTimer()
        {
            if (this.fadeOutTimer.Enabled)
            {
                this.fadeOutTimer.Stop();
            }
        }

        public void Move(bool animate)
        {
            // Removing any running Top animation makes Top read its base value rather than the
            // animated one.
            this.BeginAnimation(Window.TopProperty, null);

            this.Left = ToLeft;
            if (animate && this.Top < this.ToTop)
            {
                // Example: Top -500, FromTop 0, ToTop 100 sets Top to 0 and animates from 0 to 100
                // over half a second.
                if (this.Top < this.FromTop)
                {
                    this.Top = FromTop;
                }

                if (this.FromTop != this.ToTop)
                {
                    if (this.Top > this.FromTop)
                    {
                        this.moveAnimation.From = this.Top;
                    }
                    else
                    {
                        this.moveAnimation.From = this.FromTop;
                    }
                    this.moveAnimation.To = this.ToTop;
                    this.moveAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));

                    this.BeginAnimation(Window.TopProperty, this.moveAnimation);
                }
            }
            else
            {
                this.BeginAnimation(Window.TopProperty, null);
                this.Top = this.ToTop;
                this.FromTop = this.ToTop;
            }
        }

        private void moveAnimation_Completed(object sender, EventArgs args)
        {
            this.FromTop = this.ToTop;
        }

        private void fadeOutTimer_Elapsed(object sender, ElapsedEventArgs args)
        {
            // Elapsed fires on a thread-pool thread, so the handler queues itself on the
            // dispatcher before touching the window.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ElapsedEventHandler(this.fadeOutTimer_Elapsed), sender, args);
                return;
            }
            // Checking Enabled again skips the close if the mouse entered after the tick was
            // queued.
            if (this.fadeOutTimer.Enabled)
            {
                this.fadeOutTimer.Stop();
                this.Close();
            }
        }

        protected void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            this.fadeOutTimer.Stop();
        }

        protected virtual void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            this.RestartFadeOutTimer();
        }
    }
}
