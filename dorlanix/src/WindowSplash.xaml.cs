/*
 * Shows the splash window, which can be created only once while it is open. Create makes the
 * window and sets its owner only when no instance exists, and otherwise returns the existing one.
 * Window_Closed clears the instance so that a later Create builds a fresh window. On load the
 * window can show a custom logo from the custom folder, but only when AllowRebrand is true.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using dorlanix.Log;


namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowSplash.xaml
    /// </summary>
    public partial class WindowSplash : Window
    {
        private bool allowRebrand = false;

        private static WindowSplash instance = null;

        public bool AllowRebrand { get { return allowRebrand; } }

        public static WindowSplash GetInstance()
        {
            return instance;
        }
        public static WindowSplash Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowSplash();
                instance.Owner = owner;
            }
            return instance;
        }

        private WindowSplash()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A closed WPF window cannot be shown again, so the reference is cleared and the next
            // Create builds a new window.
            instance = null;
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (AllowRebrand)
            {
                try
                {
                    // The file name is appended directly to the folder path, so that path must
                    // already end with a separator.
                    String customPath = Utility.GetCustomFolderPath() + "splashlogo.png";
                    if (customPath != "" && File.Exists(customPath))
                    {
                        BitmapImage bitMap;
                        bitMap = new BitmapImage();
                        bitMap.BeginInit();
                        bitMap.UriSource = new Uri(customPath);
                        // Only the width is set, so the image decodes 275 pixels wide with its
                        // height scaled to keep the aspect ratio.
                        bitMap.DecodePixelWidth = 275;
                        bitMap.EndInit();
                        ImageLogo.Source = bitMap;

                        GridLogo.Visibility = Visibility.Visible;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while loading is logged, and the splash continues without the
                    // custom logo.
                    DorlaNixLogger.LoggerInstance.LogException(ex);
                }
            }
        }


    }
}
