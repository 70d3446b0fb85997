using System;
using System.ComponentModel;

using Galdevia.UCA.SparkManager;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.Info
{
    /// <summary>
    /// One message of the user's voicemail inbox, as the voicemail server's header describes it: who
    /// left it and when, whether it is read or urgent, a voice or a text message, and the parts that
    /// are downloaded to listen to or read.
    /// </summary>
    public class Message : INotifyPropertyChanged
    {
        public enum TYPE { VOICE, TEXT };

        private Contact contact;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; private set; }

        public TYPE Type { get; private set; }

        public string Name { get; private set; }

        public string Number { get; private set; }

        public DateTime Time { get; private set; }

        public bool Read { get; private set; }

        /// <summary>
        /// Urgent messages sort before the others.
        /// </summary>
        public int Priority { get; private set; }

        public MessagePartsList MessagePartsList { get; private set; }

        /// <summary>
        /// True once every part of the message is on this computer.
        /// </summary>
        public bool Downloaded
        {
            get
            {
                return MessagePartsList != null && MessagePartsList.messageParts != null &&
                    Array.TrueForAll(MessagePartsList.messageParts, part => part.downloaded);
            }
        }

        /// <summary>
        /// The contact whose number left the message; null when none matches.
        /// </summary>
        public Contact Contact
        {
            get { return contact; }
            set
            {
                contact = value;
                if (contact != null)
                {
                    Name = contact.DisplayName;
                }
                OnPropertyChanged("Contact");
                OnPropertyChanged("Name");
            }
        }

        public Message(VMMMessageHeader header)
        {
            Id = header.uid;
            Update(header);
        }

        public void Update(VMMMessageHeader header)
        {
            Type = header.textMessage ? TYPE.TEXT : TYPE.VOICE;
            Name = contact != null ? contact.DisplayName : header.from;
            Number = header.fromAddress;
            Time = header.date;
            Read = header.read;
            Priority = header.urgent ? 1 : 0;
            MessagePartsList = header.messagePartsList;
            OnPropertyChanged(null);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
