/*
 * Plain holder for a messaging account's display name, password, mailbox, subscriber URL and SMS
 * notification choice, with a field-by-field copy from another instance.
 */
using System;
using System.Xml.Serialization;

namespace dorlanix.Info
{
    internal class AccountMessagingSettings
    {
        #region Properties

        public string DisplayName { get; set; }
        public string Password { get; set; }
        public string MailBox { get; set; }
        public string SubscriberURL { get; set; }
        public string SelectedSMSNotificationOption { get; set; }

        #endregion

        /// <summary>
        /// Every property starts as an empty string, so a fresh instance never returns null.
        /// </summary>
        public AccountMessagingSettings()
        {
            this.DisplayName = String.Empty;
            this.Password = String.Empty;
            this.MailBox = String.Empty;
            this.SubscriberURL = String.Empty;
            this.SelectedSMSNotificationOption = String.Empty;
        }

        /// <summary>
        /// Overwrites all five properties from the argument, which must not be null.
        /// </summary>
        public void Copy(AccountMessagingSettings settings)
        {
            this.DisplayName = settings.DisplayName;
            this.Password = settings.Password;
            this.MailBox = settings.MailBox;
            this.SubscriberURL = settings.SubscriberURL;
            this.SelectedSMSNotificationOption = settings.SelectedSMSNotificationOption;
        }
    }
}
