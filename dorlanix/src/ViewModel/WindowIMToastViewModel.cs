/*
 * Supplies the bound values for an instant-message toast window: title, plain message text and
 * attachment name. A null session marks an aggregated notification, which hides the message text
 * and attachment through the Has properties. Update sets the session first. With a session, it
 * fills the title from the sender's contact, extracts plain text from the message, and takes the
 * file name from the publication.
 */
using System;
using System.Xml;
using System.Linq;

using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    public class WindowIMToastViewModel : ViewModelBase
    {
        private InstantMessageSession session = null;
        public InstantMessageSession Session
        {
            get { return session; }
            // Sends change notices for the three computed properties, because each of them depends
            // on whether session is null.
            set
            {
                this.session = value;
                OnPropertyChanged("IsAggregatedNotification");
                OnPropertyChanged("HasMessageText");
                OnPropertyChanged("HasFileAttachment");
            }
        }


        private string windowTitle = string.Empty;
        public string WindowTitle
        {
            get { return windowTitle; }
            set
            {
                this.windowTitle = value;
                OnPropertyChanged("WindowTitle");
            }
        }


        private string messageText = string.Empty;
        public string MessageText
        {
            get { return messageText; }
            set
            {
                this.messageText = value;
                OnPropertyChanged("MessageText");
                OnPropertyChanged("HasMessageText");
            }
        }


        private string fileName = string.Empty;
        public string FileName
        {
            get { return fileName; }
            set
            {
                this.fileName = value;
                OnPropertyChanged("FileName");
                OnPropertyChanged("HasFileAttachment");
            }
        }


        public bool HasMessageText
        {
            get
            {
                // Stays false for an aggregated notification even when MessageText is still set
                // from an earlier update.
                return !IsAggregatedNotification && !string.IsNullOrEmpty(MessageText);
            }
        }


        public bool HasFileAttachment
        {
            get
            {
                return !IsAggregatedNotification && !string.IsNullOrEmpty(FileName);
            }
        }

        public bool IsAggregatedNotification
        {
            get
            {
                return session == null;
            }
        }


        public WindowIMToastViewModel()
        {
        }


        public void Update(InstantMessageSession session, InstantMessage message, FilePublication file)
        {
           this.Session = session;
           // With a null session, the title, text and file name are not cleared. They are only
           // hidden through the Has properties.
           if (session != null)
            {
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }
                this.WindowTitle = this.GetDisplayName(message.From, session);
                this.MessageText = this.GetMessagePlainText(message);
                this.FileName = this.GetFileName(file);
            }
        }


        private string GetDisplayName(string from, InstantMessageSession session)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            Contact contact = null;
            // Reduced to the base user id, which serves both as the key into ContactMap and as the
            // fallback title.
            from = Utility.GetXMPPBaseUserId(from);
            if (!session.IsMultiUser)
            {
                // In a one-to-one session, the session's contact is used whatever the sender value
                // is.
                contact = session.Contact;
            }
            else
            {
                // A sender missing from the map leaves contact null, so the base id is returned.
                session.ContactMap.TryGetValue(from, out contact);
            }
            if (contact != null && !string.IsNullOrWhiteSpace(contact.DisplayName))
            {
                return contact.DisplayName;
            }
            return from;
        }


        private string GetMessagePlainText(InstantMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            string text = string.Empty;
            if (!string.IsNullOrWhiteSpace(message.FormattedContent))
            {
                try
                {
                    XmlDocument formattedContent = new XmlDocument();
                    // A null resolver stops the XML parser from loading external entities or DTDs
                    // while it parses the message markup.
                    formattedContent.XmlResolver = null;
                    formattedContent.LoadXml(XHTMLUtility.ConvertToOriginalFormat(message.FormattedContent));
                    // InnerText drops the markup and joins the text nodes. For example, converted
                    // content of <p> Hi <b>there</b></p> gives " Hi there", which the final Trim
                    // turns into "Hi there".
                    text = formattedContent.InnerText;
                }
                catch(Exception ex)
                {
                   // A parse failure is logged and text stays empty, so the plain Content is used
                   // instead.
                   DorlaNixLogger.LoggerInstance.LogException(ex);
                }
            }
            if (string.IsNullOrWhiteSpace(text) && message.Content != null)
            {
                text = message.Content;
            }
            // Returns an empty string when neither form has text.
            return text.Trim();
        }


        private string GetFileName(FilePublication file)
        {
            if (file != null)
            {
                return file.FileName;
            }
            return string.Empty;
        }
    }
}
