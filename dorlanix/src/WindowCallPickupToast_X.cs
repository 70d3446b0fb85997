/*
 * Shows a call pickup toast whose stack panel AddCallPickupAppearance keeps to one pickup control,
 * created for the first feature and updated in place for later ones. Enter answers through that
 * control; the close button or RemoveCallPickupAppearance closes the window.
 */
using System.Windows;
using System.Windows.Input;

using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public partial class WindowCallPickupToast
    {
        public WindowCallPickupToast()
        {
            InitializeComponent();
        }

        public void AddCallPickupAppearance(ASTFeature feature)
        {
            UserControlCallPickupToast ucat = null;

            // A repeat feature refreshes the existing first child instead of stacking a second
            // toast.
            if (StackPanelCallPickupToast.Children.Count == 0)
            {
                ucat = new UserControlCallPickupToast(feature);
                StackPanelCallPickupToast.Children.Add(ucat);
            }
            else
            {
                ucat = StackPanelCallPickupToast.Children[0] as UserControlCallPickupToast;
                ucat.Update(feature);
            }
        }

        public void RemoveCallPickupAppearance()
        {
            Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UserControlCallPickupToast ucat = StackPanelCallPickupToast.Children[0] as UserControlCallPickupToast;
                if (ucat != null)
                {
                    ucat.AnswerCall();
                }
            }
        }

        /// <summary>
        /// The empty override keeps the base class's mouse-leave handling from running for this
        /// window.
        /// </summary>
        protected override void Window_MouseLeave(object sender, MouseEventArgs e)
        {
        }
    }
}
