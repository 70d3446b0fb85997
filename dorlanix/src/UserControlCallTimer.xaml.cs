using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace dorlanix
{
    /// <summary>
    /// Shows the time passed since a start time, refreshed every second.
    /// </summary>
    public partial class UserControlCallTimer : UserControl
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly DispatcherTimer timer = new DispatcherTimer();
        private DateTime startTime;

        public UserControlCallTimer()
        {
            InitializeComponent();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += new EventHandler(Timer_Tick);
        }

        /// <summary>
        /// Starts counting from the given time in seconds since 1970 (UTC), as the engine reports
        /// it; 0, an unknown time, counts from now.
        /// </summary>
        public void Start(ulong secondsSinceEpoch)
        {
            startTime = secondsSinceEpoch == 0 ? DateTime.UtcNow : Epoch.AddSeconds(secondsSinceEpoch);
            UpdateText();
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        /// <summary>
        /// Elapsed time as h:mm:ss, or mm:ss under an hour; a start time ahead of this clock
        /// shows 00:00.
        /// </summary>
        public static string FormatElapsed(TimeSpan elapsed)
        {
            if (elapsed < TimeSpan.Zero)
            {
                elapsed = TimeSpan.Zero;
            }
            return elapsed.TotalHours >= 1
                ? String.Format("{0}:{1:00}:{2:00}", (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds)
                : String.Format("{0:00}:{1:00}", elapsed.Minutes, elapsed.Seconds);
        }

        private void UpdateText()
        {
            TextBlockTime.Text = FormatElapsed(DateTime.UtcNow - startTime);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateText();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
        }
    }
}
