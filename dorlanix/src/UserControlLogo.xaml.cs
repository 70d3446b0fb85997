/*
 * WPF logo control that, on Loaded and while AllowRebrand is true, swaps its default image for
 * logo.png from the custom folder if that file exists, logging any error instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace dorlanix
{
	/// <summary>
	/// Interaction logic for UserControlLogo.xaml
	/// </summary>
	public partial class UserControlLogo : UserControl
	{
        /// <summary>
        /// Defaults to true; it is read only in the Loaded handler and the change callback does
        /// nothing, so a value set after loading does not change the shown logo.
        /// </summary>
        public static readonly DependencyProperty AllowRebrandProperty =
            DependencyProperty.Register("AllowRebrand", typeof(bool), typeof(UserControlLogo),
                new FrameworkPropertyMetadata(true, OnAllowRebrandChanged));

        public bool AllowRebrand
        {
            get { return (bool)GetValue(AllowRebrandProperty); } 
            set { SetValue(AllowRebrandProperty, value); }
        }
        
        public UserControlLogo()
		{
			this.InitializeComponent();
		}

        // Execute when the user control is loaded.
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AllowRebrand)
            {
                try
                {
                    // Plain concatenation, so the returned folder path must already end with a
                    // separator.
                    string imagePath = Utility.GetCustomFolderPath() + "logo.png";
                    if (imagePath != "" && System.IO.File.Exists(imagePath))
                    {
                        var logo = new BitmapImage();
                        logo.BeginInit();
                        logo.UriSource = new Uri(imagePath);
                        // Setting only the width decodes at 127 pixels and keeps the aspect ratio,
                        // saving memory.
                        logo.DecodePixelWidth = 127;
                        logo.EndInit();
                        ImageLogo.Source = logo;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure leaves the XAML default logo in place.
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
                }
            }
        }

        private static void OnAllowRebrandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
        }
	}
}
