/*
 * Shows a contact's display name and its devices, plus an optional details button, all driven by
 * the Contact and ShowDetailsButton dependency properties. Property callbacks and the Loaded event
 * all funnel into UpdateContact or UpdateShowDetailsButton. Both do nothing until the control is
 * loaded, so values set earlier are applied by the Loaded handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using dorlanix.Info.Contacts;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlContact.xaml
    /// </summary>
    public partial class UserControlContact : UserControl
    {
        /// <summary>
        /// The default Contact instance in metadata is created once and shared by every control
        /// that has not set its own.
        /// </summary>
        public static readonly DependencyProperty ContactProperty = DependencyProperty.Register("Contact", typeof(Contact), typeof(UserControlContact), new FrameworkPropertyMetadata(new Contact(), OnContactChanged));
        public static readonly DependencyProperty ShowDetailsButtonProperty = DependencyProperty.Register("ShowDetailsButton", typeof(bool), typeof(UserControlContact), new FrameworkPropertyMetadata(true, OnShowDetailsButtonChanged));

        public Contact Contact
        {
            get { return (Contact)GetValue(ContactProperty); }
            set { SetValue(ContactProperty, value); }
        }

        public bool ShowDetailsButton
        {
            get { return (bool)GetValue(ShowDetailsButtonProperty); }
            set { SetValue(ShowDetailsButtonProperty, value); }
        }
        
        public UserControlContact()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies any property values that arrived before loading, which the update methods
        /// skipped.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateContact();
        }

        private static void OnContactChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlContact view = (UserControlContact)obj;
            view.UpdateContact();
        }

        private static void OnShowDetailsButtonChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UserControlContact view = (UserControlContact)obj;
            view.UpdateShowDetailsButton();
        }

        /// <summary>
        /// The name falls back to the unknown label when Contact is null or has an empty display
        /// name. The same contact is then passed to the details button and the device list.
        /// </summary>
        private void UpdateContact()
        {
            if (IsLoaded)
            {
                String text = FindResource("String_LabelUnknown").ToString();
                if (Contact != null && !String.IsNullOrEmpty(Contact.DisplayName))
                {
                    text = Contact.DisplayName;
                }
                TextBlockName.Text = text;
                UpdateShowDetailsButton();
                ContactDevices.Contact = Contact;
            }
        }

        private void UpdateShowDetailsButton()
        {
            if (IsLoaded)
            {
                // The button is collapsed while ShowDetailsButton is false and shown again
                // when it returns to true.
                if (ShowDetailsButton)
                {
                    // Clearing the contact makes setting it again rerun the button's own visibility rule.
                    if (ButtonContactDetails.Visibility == Visibility.Collapsed)
                    {
                        ButtonContactDetails.ClearValue(UserControlButtonContact.ContactProperty);
                    }
                    ButtonContactDetails.Contact = Contact;
                }
                else
                {
                    // Collapsed, so the hidden button takes no layout space.
                    ButtonContactDetails.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
