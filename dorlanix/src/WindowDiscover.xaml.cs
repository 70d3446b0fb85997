/*
 * Hosts a discovery view model. The model is required and is set as the data context before the
 * XAML is built. It is started when the window loads and stopped when the window closes. Closing
 * also shows the login window again if one exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galdevia.UCA.Logger;
using dorlanix.Config;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    public partial class WindowDiscover : Window
    {
        private WindowDiscoverViewModel windowDiscoverViewModel;

        public WindowDiscover(WindowDiscoverViewModel windowDiscoverViewModel)
        {
            // A null model is logged and rejected before any UI is created.
            if (windowDiscoverViewModel == null)
            {
                DorlaNixLogger.LoggerInstance.LogError("Unexpected null windowDiscoverViewModel object.");
                throw new ArgumentNullException("windowDiscoverViewModel");
            }

            this.windowDiscoverViewModel = windowDiscoverViewModel;
            this.DataContext = windowDiscoverViewModel;
            // The data context is set first, so bindings resolve against the model as soon as the
            // elements exist.
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            windowDiscoverViewModel.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (WindowLogin.GetInstance() != null)
            {
                WindowLogin.GetInstance().Show();
            }
            windowDiscoverViewModel.Stop();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Size and position are corrected only after first render, once the content has been
            // measured.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
