/*
 * WPF icon control that shows one of three images according to its Type dependency property.
 * Setting Type, directly or through a binding, runs OnTypeChanged, which passes the new value to
 * UpdateType. The constructor also calls UpdateType once, so the image for the default OUTGOING
 * type shows before any change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using dorlanix.Info;

namespace dorlanix
{
    public partial class UserControlCallLogEntryIcon : UserControl
    {
        /// <summary>
        /// The default is OUTGOING. The change callback runs only when the value actually changes,
        /// which is why the constructor makes its own UpdateType call.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register(
            "Type",
            typeof(CallLogEntry.TYPE),
            typeof(UserControlCallLogEntryIcon),
            new FrameworkPropertyMetadata(
                CallLogEntry.TYPE.OUTGOING,
                new PropertyChangedCallback(OnTypeChanged)));

        public CallLogEntry.TYPE Type
        {
            get
            {
                return (CallLogEntry.TYPE)GetValue(TypeProperty);
            }

            set
            {
                SetValue(TypeProperty, value);
            }
        }

        public UserControlCallLogEntryIcon()
        {
            InitializeComponent();

            UpdateType(Type);
        }

        // Occurs when Type property is changed.
        private static void OnTypeChanged
            (DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The callback is static, so the owning instance is recovered by casting the sender.
            UserControlCallLogEntryIcon iCallLogEntryIcon = (UserControlCallLogEntryIcon)obj;
            CallLogEntry.TYPE type = (CallLogEntry.TYPE)args.NewValue;

            iCallLogEntryIcon.UpdateType(type);
        }

        // Update the "Type" of this control.
        private void UpdateType(CallLogEntry.TYPE type)
        {
            // All three images are collapsed first, so at most one is visible. A type outside the
            // three cases leaves no image shown.
            ImageIncoming.Visibility = Visibility.Collapsed;
            ImageOutgoing.Visibility = Visibility.Collapsed;
            ImageMissed.Visibility = Visibility.Collapsed;

            switch (type)
            {
                case CallLogEntry.TYPE.INCOMING:
                    ImageIncoming.Visibility = Visibility.Visible;
                    return;

                case CallLogEntry.TYPE.OUTGOING:
                    ImageOutgoing.Visibility = Visibility.Visible;
                    return;

                case CallLogEntry.TYPE.MISSED:
                    ImageMissed.Visibility = Visibility.Visible;
                    return;
                
                default:

                    return;
            }
        }
    }
}
