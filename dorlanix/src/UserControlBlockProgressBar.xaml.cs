/*
 * Animates one block stepping across grid columns while InProgress is true. An 800 ms timer runs
 * on a thread-pool thread and marshals each tick to the dispatcher, which moves blueBlock one
 * column along and wraps from 10 back to 1. Both InProgress changes and the Loaded event go
 * through UpdateInProgress, which starts or stops the timer only once the control is loaded.
 * Unloaded detaches, stops and disposes the timer.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    public partial class UserControlBlockProgressBar
    {
        public bool InProgress
        {
            get { return (bool)GetValue(InProgressProperty); }
            set { SetValue(InProgressProperty, value); }
        }
           
        public static readonly DependencyProperty InProgressProperty =
            DependencyProperty.Register("InProgress", typeof(bool), typeof(UserControlBlockProgressBar),
                new FrameworkPropertyMetadata(false, OnInProgressChanged));

        /// <summary>
        /// System.Timers.Timer raises Elapsed off the UI thread, so its handler must not touch
        /// elements directly.
        /// </summary>
        private readonly Timer progressTimer = new Timer(800);

        public UserControlBlockProgressBar()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            progressTimer.Elapsed += progressTimer_Elapsed;
            // UpdateInProgress ignores InProgress changes made before loading, so the current
            // value is applied here.
            UpdateInProgress();
        }

        private void progressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(displayProgress));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            progressTimer.Elapsed -= progressTimer_Elapsed;
            progressTimer.Stop();
            progressTimer.Dispose();
        }

        private void displayProgress()
        {
            var column = (int)blueBlock.GetValue(Grid.ColumnProperty);
            // Example: column 10 wraps to 1, and column 3 becomes 4.
            if (column == 10)
            {
                blueBlock.SetValue(Grid.ColumnProperty, 1);
            }
            else
            {
                blueBlock.SetValue(Grid.ColumnProperty, ++column);
            }
        }

        private void UpdateInProgress()
        {
            if (IsLoaded)
            {
                if (InProgress)
                {
                    blueBlock.Visibility = Visibility.Visible;
                    progressTimer.Start();                    
                }
                else
                {
                    progressTimer.Stop();
                    blueBlock.Visibility = Visibility.Hidden;
                    // Resetting to the first column makes the next run start from the left.
                    blueBlock.SetValue(Grid.ColumnProperty, 1);
                }
            }
        }

        #region DependencyPropertyChangedCallback

        private static void OnInProgressChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = (UserControlBlockProgressBar)obj;
            control.UpdateInProgress();
        }
       
        #endregion
    }
}
