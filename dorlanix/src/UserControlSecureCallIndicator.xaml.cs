using System.Windows.Controls;
using System.Windows;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSecureCallIndicator.xaml
    /// </summary>
    public partial class UserControlSecureCallIndicator : UserControl
    {
        public UserControlSecureCallIndicator()
        {
            InitializeComponent();

            //Setting skin style for wpf image
            ImageSecureIndicator.SetResourceReference(StyleProperty, "SecureCallImageStyle");
        }

        /// <summary>
        /// Updates the image
        /// </summary>
        /// <param name="isSecureCall">Secure Call if true and not secure call if false</param>
        public void UpdateImage(bool? isSecureCall)
        {
            // Null leaves the indicator as it is. Hidden keeps the image's layout space, so the
            // layout does not shift.
            if (isSecureCall.HasValue)
            {
                if (isSecureCall.Value == true)
                {
                    ImageSecureIndicator.Visibility = Visibility.Visible;
                }
                else
                {
                    ImageSecureIndicator.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
