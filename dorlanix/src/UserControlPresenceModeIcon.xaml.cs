/*
 * Shows an icon for a presence location value, or hides itself. The constructor and the Location
 * change callback both call UpdateModeImage with the current value. That method collapses the
 * control for OFFLINE or UNKOWN and otherwise makes it visible. For the four listed locations it
 * then attaches a named style to the ImageLocation element. Any other value makes the control
 * visible and keeps whatever style the image already had.
 */
namespace dorlanix
{
    using System.Windows;
    using System.Windows.Controls;
    using Galdevia.UCA.SparkManager;
    /// <summary>
    /// Interaction logic for UserControlPresenceModeIcon.xaml
    /// </summary>
    public partial class UserControlPresenceModeIcon : UserControl
    {
        #region Location Property
        public LocationMode.TYPE Location
        {
            get { return (LocationMode.TYPE)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        /// <summary>
        /// The default of OFFLINE means a new control starts collapsed. WPF calls OnLocationChanged
        /// only when the value actually changes, not for the default.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register("Location",
            typeof(LocationMode.TYPE),
            typeof(UserControlPresenceModeIcon),
            new FrameworkPropertyMetadata(LocationMode.TYPE.OFFLINE, new PropertyChangedCallback(OnLocationChanged)));

        #endregion
        #region Initializers
        public UserControlPresenceModeIcon()
        {
            InitializeComponent();
            // Location still holds its default OFFLINE here, so this collapses the control. A
            // value set later, from XAML or a binding, goes through OnLocationChanged instead.
            UpdateModeImage(this.Location);
        }

        private static void OnLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The cast holds because the property is registered with this class as its owner type.
            UserControlPresenceModeIcon uCPresence = (UserControlPresenceModeIcon)obj;
            uCPresence.UpdateModeImage((LocationMode.TYPE)args.NewValue);

        }

        #endregion
        #region private
        private void UpdateModeImage(LocationMode.TYPE location)
        {
            if ((location == LocationMode.TYPE.OFFLINE) || (location == LocationMode.TYPE.UNKOWN))
            {
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }

            // SetResourceReference keeps a live resource lookup, so replacing a style with that
            // key in resources later also restyles the image. OFFLINE and UNKOWN fall to default
            // and keep the earlier style while collapsed.
            switch (location)
            {
                case LocationMode.TYPE.OFFICE:
                    ImageLocation.SetResourceReference(StyleProperty, "LocationImageOfficeStyle");
                    break;
                case LocationMode.TYPE.HOME:
                    ImageLocation.SetResourceReference(StyleProperty, "LocationImageHomeStyle");
                    break;
                case LocationMode.TYPE.MOBILE:
                    ImageLocation.SetResourceReference(StyleProperty, "LocationImageMobileStyle");
                    break;
                case LocationMode.TYPE.TRAVELING:
                    ImageLocation.SetResourceReference(StyleProperty, "LocationImageTravelingStyle");
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
