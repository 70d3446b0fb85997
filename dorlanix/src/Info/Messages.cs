using System.Collections.ObjectModel;
using System.Linq;

using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.Info
{
    /// <summary>
    /// The user's voicemail inbox: all messages, and the read and unread ones, each message matched
    /// to the contact whose number left it.
    /// </summary>
    public class Messages
    {
        private readonly IContactsManager contactsManager;

        private readonly ObservableCollection<Message> all = new ObservableCollection<Message>();
        private readonly ObservableCollection<Message> read = new ObservableCollection<Message>();
        private readonly ObservableCollection<Message> unread = new ObservableCollection<Message>();

        public ObservableCollection<Message> All { get { return all; } }

        public ObservableCollection<Message> Read { get { return read; } }

        public ObservableCollection<Message> Unread { get { return unread; } }

        public Messages()
        {
        }

        public Messages(IContactsManager contactsManager)
        {
            this.contactsManager = contactsManager;
        }

        /// <summary>
        /// The server's whole list replaces the messages held.
        /// </summary>
        public void Load(VMMMessageHeader[] list)
        {
            Clear();
            if (list != null)
            {
                foreach (VMMMessageHeader header in list)
                {
                    AddEntry(header);
                }
            }
        }

        public void Clear()
        {
            all.Clear();
            read.Clear();
            unread.Clear();
        }

        public Message GetEntry(string id)
        {
            return all.FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// A message already held is left as it is.
        /// </summary>
        public void AddEntry(VMMMessageHeader header)
        {
            if (header != null && GetEntry(header.uid) == null)
            {
                Message message = new Message(header);
                UpdateContactMatching(message);
                all.Add(message);
                (message.Read ? read : unread).Add(message);
            }
        }

        /// <summary>
        /// Updates the message of the header's id, moving it between read and unread; false when
        /// no such message is held.
        /// </summary>
        public bool UpdateEntry(VMMMessageHeader header)
        {
            Message message = header != null ? GetEntry(header.uid) : null;
            if (message == null)
            {
                return false;
            }

            message.Update(header);
            read.Remove(message);
            unread.Remove(message);
            (message.Read ? read : unread).Add(message);
            return true;
        }

        public void RemoveEntry(string id)
        {
            Message message = GetEntry(id);
            if (message != null)
            {
                all.Remove(message);
                read.Remove(message);
                unread.Remove(message);
            }
        }

        /// <summary>
        /// Matches the message to the contact with the number that left it, as the contacts stand
        /// now.
        /// </summary>
        public void UpdateContactMatching(Message message)
        {
            if (contactsManager == null || string.IsNullOrEmpty(message.Number))
            {
                return;
            }

            string number = Utility.CleanNumber(message.Number);
            Contact contact = contactsManager.Contacts.FirstOrDefault(
                c => c.Numbers.Any(n => Utility.CleanNumber(n.data) == number));
            if (contact != null)
            {
                message.Contact = contact;
            }
        }
    }
}
