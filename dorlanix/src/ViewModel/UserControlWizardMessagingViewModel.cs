/*
 * Holds the voicemail settings shown in the messaging wizard: server, display name, mailbox,
 * subscriber URL and password. Only one instance may exist at a time. Create builds it and throws
 * if one already exists, and GetInstance returns it and throws if Create was never called. When
 * the manager is available, the constructor subscribes to its resource-changed event. The handler
 * URL-decodes the incoming fields and writes them through the property setters, so bound views are
 * notified. SaveSettings sends the current values back to the manager.
 */
using System;
using System.Web;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Singleton class
    /// </summary>
    public class UserControlWizardMessagingViewModel : ViewModelBase
    {

        #region Data

        /// <summary>
        /// Every field starts as an empty string, so the first Equals comparison in a setter has a
        /// non-null receiver.
        /// </summary>
        private string displayName = string.Empty;
        private string serverName = string.Empty;
        private string mailBox = string.Empty;
        private string subscriberURL = string.Empty;
        private string password = string.Empty;

        #endregion
        private static UserControlWizardMessagingViewModel instance;

        private UserControlWizardMessagingViewModel()
        {
            // If GetInstance returns null, no subscription is made and the fields keep their
            // values until set some other way.
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
            if (oneXpsManager != null)
            {
                oneXpsManager.VMMResourceChangedEventReceived += new OneXpsManager.VMMResourceChangedEventHandler(oneXpsManager_VMMResourceChangedEventReceived);
            }

        }

        /// <summary>
        /// Create the single instance of the VM.
        /// </summary>
        public static UserControlWizardMessagingViewModel Create()
        {
            // Calling Create a second time throws rather than replacing the live instance.
            if (instance != null)
            {
                throw new Exception("Singleton class UserControlWizardMessagingViewModel does not have an instance. You must first call Create().");
            }

            instance = new UserControlWizardMessagingViewModel();
            return instance;
        }

        public static UserControlWizardMessagingViewModel GetInstance()
        {
            if (instance == null)
            {
                throw new Exception("Singleton class UserControlWizardMessagingViewModel does not have an instance. You must first call Create().");
            }
            return instance;
        }

        /// <summary>
        /// The name of the Server.
        /// </summary>
        public string ServerName
        {
            get { return serverName; }
            set
            {
                // Unlike the other setters, this one has no equality check, so it raises a change
                // notification on every assignment.
                serverName = value;
                OnPropertyChanged("ServerName");
            }
        }


        /// <summary>
        /// The name of the DisplayName.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                // The notification is raised only when the value actually differs. Setting the
                // same text again does nothing.
                if (!displayName.Equals(value))
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// The name of the Mailbox.
        /// </summary>
        public string MailBox
        {
            get { return mailBox; }
            set
            {
                if (!mailBox.Equals(value))
                {
                    mailBox = value;
                    OnPropertyChanged("MailBox");
                }
            }
        }

        /// <summary>
        /// The name of the SubscriberURL.
        /// </summary>
        public string SubscriberURL
        {
            get { return subscriberURL; }
            set
            {
                if (!subscriberURL.Equals(value))
                {
                    subscriberURL = value;
                    OnPropertyChanged("SubscriberURL");
                }
            }
        }

        /// <summary>
        /// The name of the Password.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                if (!password.Equals(value))
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Save the voicemail settings for the current user.
        /// </summary>
        public void SaveSettings(string password, string notifyMeValue)
        {
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
            if (oneXpsManager != null)
            {
                // The password comes from the parameter, not from the Password property, and it is
                // trimmed first, so a null argument throws a NullReferenceException. The other
                // values come from the current properties.
                oneXpsManager.SaveVoicemailSettings(DisplayName, MailBox, password.Trim(), notifyMeValue, SubscriberURL);
            }

        }

        /// <summary>
        /// destroy the current instance of the VM.
        /// </summary>
        static private void Destroy()
        {
            instance = null;
        }

        private void oneXpsManager_VMMResourceChangedEventReceived(VMMResourceChangeEvent evt)
        {
            // Each field is URL-decoded before assignment, so for example "%20" becomes a space
            // and "+" also becomes a space.
            ServerName = HttpUtility.UrlDecode(evt.serverName);
            DisplayName = HttpUtility.UrlDecode(evt.displayName);
            MailBox = HttpUtility.UrlDecode(evt.mailbox);
            Password = HttpUtility.UrlDecode(evt.password);
            SubscriberURL = HttpUtility.UrlDecode(evt.webUrl);
        }

    }
}
