/*
 * Displays a message icon whose style follows the Read and Type dependency properties. A change to
 * either property, and the Loaded event, run UpdateState. UpdateState swaps the image style by
 * resource reference, so theme changes to those keys also apply.
 */
using System.Windows;
using System.Windows.Controls;

using dorlanix.Info;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlMessageIcon.xaml
    /// </summary>
    public partial class UserControlMessageIcon : UserControl
    {
        /// <summary>
        /// Both properties share one change callback. Read defaults to false and Type to VOICE.
        /// </summary>
        public static readonly DependencyProperty ReadProperty = DependencyProperty.Register("Read", typeof(bool), typeof(UserControlMessageIcon), new FrameworkPropertyMetadata(false, OnStateChanged));
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(Message.TYPE), typeof(UserControlMessageIcon), new FrameworkPropertyMetadata(Message.TYPE.VOICE, OnStateChanged));
        public bool Read
        {
            get { return (bool)GetValue(ReadProperty); }
            set { SetValue(ReadProperty, value); }
        }
        public Message.TYPE Type
        {
            get { return (Message.TYPE)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public UserControlMessageIcon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Brings the style up to date when the control first loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateState();
        }

        private static void OnStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlMessageIcon view = (UserControlMessageIcon)obj;
            view.UpdateState();
        }

        /// <summary>
        /// The style depends on Read alone: the read voicemail style when true, the unread one when
        /// false. SetResourceReference looks the key up dynamically, so a missing key leaves the
        /// style unset instead of throwing.
        /// </summary>
        private void UpdateState()
        {
            if (Read)
            {
                ImageIcon.SetResourceReference(Control.StyleProperty, "CallTypeInboxImageVoicemailReadStyle");
            }
            else
            {
                ImageIcon.SetResourceReference(Control.StyleProperty, "CallTypeInboxImageVoicemailUnreadStyle");
            }
        }
    }
}
