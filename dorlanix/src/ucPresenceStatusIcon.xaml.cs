/*
 * Shows a presence icon whose look follows the Status dependency property. Each change runs
 * through OnStatusChanged into UpdateStatusImage, which hides the control for Unknown or SignedOut
 * and otherwise gives the inner image a style by resource key.
 */
using System.Windows;
using System.Windows.Controls;
using dorlanix.Info.Presence;

namespace dorlanix
{
    public partial class UserControlPresenceStatusIcon : UserControl
    {
        /// <summary>
        /// The default is Unknown, so a new control starts hidden once the constructor applies it.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(AvailabilityState), typeof(UserControlPresenceStatusIcon),
                new FrameworkPropertyMetadata(AvailabilityState.Unknown, OnStatusChanged));

        public AvailabilityState Status
        {
            set
            {
                SetValue(StatusProperty, value);
            }

            get
            {
                return (AvailabilityState)GetValue(StatusProperty);;
            }
        }
        
        public UserControlPresenceStatusIcon()
        {
            InitializeComponent();
            // The changed callback does not fire for the default value, so without this call the
            // control would stay visible with no status style.
            UpdateStatusImage(Status);
        }

        private static void OnStatusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlPresenceStatusIcon control = (UserControlPresenceStatusIcon)obj;
            // The property is registered on this type, so obj is this control.
            control.UpdateStatusImage((AvailabilityState) args.NewValue);
        }

        private void UpdateStatusImage(AvailabilityState status)
        {
            // Hidden keeps the icon's layout space, so neighbouring elements do not shift when the
            // status appears or disappears.
            Visibility = status == AvailabilityState.Unknown || status == AvailabilityState.SignedOut
                ? Visibility.Hidden
                : Visibility.Visible;

            // Statuses with no case keep the previous style; for Unknown and SignedOut that style
            // is unseen because the control is hidden.
            switch (status)
            {
                case AvailabilityState.Available:
                    // A resource reference is looked up through the element's resources at run
                    // time and updates if that resource is replaced.
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageAvailableStyle");
                    break;

                case AvailabilityState.Busy:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageBusyStyle");
                    break;

                case AvailabilityState.Away:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageAwayStyle");
                    break;

                case AvailabilityState.DoNotDisturb:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageDoNotDisturbStyle");
                    break;

                case AvailabilityState.Offline:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageOfflineStyle");
                    break;

                case AvailabilityState.OutOfOffice:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageOutOfOfficeStyle");
                    break;

                case AvailabilityState.OnPhoneCall:
                    ImageStatusIcon.SetResourceReference(StyleProperty, "PresenceStatusImageOnPhoneCallStyle");
                    break;
            }
        }
    }
}
