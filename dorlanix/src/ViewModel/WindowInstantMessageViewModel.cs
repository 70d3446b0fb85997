using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using dorlanix.Info.Presence;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// One instant message conversation: the messages exchanged, the message being written and
    /// its typing state, the participants and the files offered. The session is the instant
    /// message manager's; this view model reads and writes through it.
    /// </summary>
    public class WindowInstantMessageViewModel : ViewModelBase, IContactCriteriaProvider
    {
        public delegate void AddContactCommandExecutedEvent();

        /// <summary>
        /// Raised when the user asks to add people to the conversation; the window lets them pick.
        /// </summary>
        public event AddContactCommandExecutedEvent AddContactCommandExecuted;

        private readonly InstantMessageSession session;
        private readonly FlowDocument conversationDocument = new FlowDocument();
        private readonly FlowDocument messageDocument = new FlowDocument();
        private readonly ObservableCollection<string> participants = new ObservableCollection<string>();
        private readonly List<FilePublication> publications = new List<FilePublication>();

        private bool participantsUpdated;
        private ICommand sendMessageCommand;
        private ICommand addContactCommand;

        public WindowInstantMessageViewModel(InstantMessageSession session, IPresenceManager presenceManager)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (presenceManager == null)
            {
                throw new ArgumentNullException("presenceManager");
            }

            this.session = session;

            session.InstantMessageReceived += new InstantMessageSession.InstantMessageEvent(session_InstantMessage);
            session.InstantMessageSent += new InstantMessageSession.InstantMessageEvent(session_InstantMessage);
            session.ParticipantsUpdated += new InstantMessageSession.ParticipantsUpdatedEvent(session_ParticipantsUpdated);
            session.FilePublished += new EventHandler<FilePublishedEventArgs>(session_FilePublished);

            UpdateParticipants(session.ContactMap);
        }

        /// <summary>
        /// The address of the person at the other end.
        /// </summary>
        public string RemoteUser
        {
            get { return session.RemoteUser; }
        }

        public string SessionId
        {
            get { return session.SessionId; }
        }

        public FlowDocument ConversationDocument
        {
            get { return conversationDocument; }
        }

        public FlowDocument MessageDocument
        {
            get { return messageDocument; }
        }

        /// <summary>
        /// The names of the people in a conversation of more than two.
        /// </summary>
        public ObservableCollection<string> Participants
        {
            get { return participants; }
        }

        /// <summary>
        /// Set when the participant list changed; the window clears it once it has resized for it.
        /// </summary>
        public bool ParticipantsUpdated
        {
            get { return participantsUpdated; }
            set { participantsUpdated = value; OnPropertyChanged("ParticipantsUpdated"); }
        }

        public InstantMessageSessionState.TYPE LocalState
        {
            get { return session.LocalState; }
            set { session.LocalState = value; OnPropertyChanged("LocalState"); }
        }

        public ICommand SendMessageCommand
        {
            get { return sendMessageCommand ?? (sendMessageCommand = new RelayCommand(p => session.IsActive, p => SendMessage())); }
        }

        public ICommand AddContactCommand
        {
            get
            {
                return addContactCommand ?? (addContactCommand = new RelayCommand(p => session.IsActive, p =>
                {
                    AddContactCommandExecutedEvent handler = AddContactCommandExecuted;
                    if (handler != null)
                    {
                        handler();
                    }
                }));
            }
        }

        /// <summary>
        /// The text being written, without its end-of-document line break.
        /// </summary>
        public string MessageText
        {
            get { return new TextRange(messageDocument.ContentStart, messageDocument.ContentEnd).Text.Trim(); }
        }

        /// <summary>
        /// Sends the text written, if any, and empties the entry box.
        /// </summary>
        public void SendMessage()
        {
            string text = MessageText;
            if (text.Length == 0)
            {
                return;
            }

            session.SendMessage(new InstantMessage
            {
                Content = text,
                From = session.CurrentUser,
                IsIncoming = false,
                SessionId = session.SessionId,
                Time = DateTime.Now
            });
            messageDocument.Blocks.Clear();
        }

        /// <summary>
        /// Composing while there is text to send, active otherwise.
        /// </summary>
        public void UpdateLocalState()
        {
            LocalState = MessageText.Length > 0 ? InstantMessageSessionState.TYPE.COMPOSING : InstantMessageSessionState.TYPE.ACTIVE;
        }

        public void AddNewLine()
        {
            messageDocument.Blocks.Add(new Paragraph());
        }

        /// <summary>
        /// Pasted text is entered as it is: there are no text patterns shown as pictures, so this
        /// returns false and the window appends the text itself.
        /// </summary>
        public bool ReplacePattern(string text)
        {
            return false;
        }

        /// <summary>
        /// The selected text as it is typed.
        /// </summary>
        public string GetPatternFromEmoticon(TextSelection selection)
        {
            return selection.Text;
        }

        /// <summary>
        /// Only files, no folders, can be dropped to be sent.
        /// </summary>
        public bool ValidateDrop(IDataObject data)
        {
            string[] paths = data.GetData(DataFormats.FileDrop) as string[];
            return paths != null && paths.Length > 0 && paths.All(File.Exists);
        }

        public void SendFiles(string[] filePaths)
        {
            session.PublishFile(filePaths.Where(File.Exists).ToArray());
        }

        /// <summary>
        /// True while a file offered in this conversation is still waiting or being sent.
        /// </summary>
        public bool CheckActiveTransfers()
        {
            return publications.Any(IsActive);
        }

        /// <summary>
        /// Withdraws the files still waiting or being sent, with their running transfers.
        /// </summary>
        public void CancelActiveTransfers()
        {
            foreach (FilePublication publication in publications.Where(IsActive).ToList())
            {
                publication.Cancel(false);
                foreach (FileTransfer transfer in publication.fileTransfers.Where(t => t.State == FileTransferState.TYPE.FT_ACTIVE).ToList())
                {
                    transfer.Cancel();
                }
            }
        }

        private static bool IsActive(FilePublication publication)
        {
            return publication.State == FilePublicationState.Active || publication.State == FilePublicationState.Pending;
        }

        /// <summary>
        /// Opens a conversation with each chosen contact, by their instant message addresses: the
        /// engine offers conversations with one person at a time.
        /// </summary>
        public void AddContactsToSession(List<Contact> contacts)
        {
            if (contacts == null || WindowLaunchPad.InstantMessageManager == null)
            {
                return;
            }

            WindowLaunchPad.InstantMessageManager.StartInstantMessageSession(contacts.Where(CanSelectContact).Select(c => c.IMAddress).ToList());
        }

        /// <summary>
        /// A contact can be added when it has an instant message address and is not in the
        /// conversation yet.
        /// </summary>
        public bool CanSelectContact(Contact contact)
        {
            if (contact == null || String.IsNullOrEmpty(contact.IMAddress))
            {
                return false;
            }

            string address = Utility.GetXMPPBaseUserId(contact.IMAddress);
            return address != session.RemoteUser && !session.ContactMap.ContainsKey(address);
        }

        public void EndSession()
        {
            session.EndSession();
        }

        /// <summary>
        /// Detaches from the session so it stops calling into this view model.
        /// </summary>
        public void Terminate()
        {
            session.InstantMessageReceived -= new InstantMessageSession.InstantMessageEvent(session_InstantMessage);
            session.InstantMessageSent -= new InstantMessageSession.InstantMessageEvent(session_InstantMessage);
            session.ParticipantsUpdated -= new InstantMessageSession.ParticipantsUpdatedEvent(session_ParticipantsUpdated);
            session.FilePublished -= new EventHandler<FilePublishedEventArgs>(session_FilePublished);
        }

        /// <summary>
        /// The sender's contact name when the sender is a known participant, the address
        /// otherwise, and "me" for the user's own messages.
        /// </summary>
        private string GetSenderName(InstantMessage message)
        {
            if (!message.IsIncoming)
            {
                return "me";
            }

            string address = Utility.GetXMPPBaseUserId(message.From ?? "");
            Contact contact;
            if (session.ContactMap.TryGetValue(address, out contact) && contact != null)
            {
                return contact.DisplayName;
            }
            return address;
        }

        private void session_InstantMessage(InstantMessageSession sender, InstantMessageEventArgs args)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new InstantMessageSession.InstantMessageEvent(session_InstantMessage), sender, args);
                return;
            }

            InstantMessage message = args.Message;
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(new Run(String.Format("[{0:t}] {1}: ", message.Time, GetSenderName(message))));
            paragraph.Inlines.Add(new Run(message.Content ?? ""));
            conversationDocument.Blocks.Add(paragraph);
        }

        private void session_ParticipantsUpdated(Dictionary<string, Contact> updated, IEnumerable<string> added)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new InstantMessageSession.ParticipantsUpdatedEvent(session_ParticipantsUpdated), updated, added);
                return;
            }

            UpdateParticipants(updated);
            ParticipantsUpdated = true;
        }

        private void UpdateParticipants(Dictionary<string, Contact> map)
        {
            participants.Clear();
            if (map != null && session.IsMultiUser)
            {
                foreach (KeyValuePair<string, Contact> participant in map)
                {
                    participants.Add(participant.Value != null ? participant.Value.DisplayName : participant.Key);
                }
            }
        }

        /// <summary>
        /// Each file offer is shown in the conversation with its transfers.
        /// </summary>
        private void session_FilePublished(object sender, FilePublishedEventArgs e)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new EventHandler<FilePublishedEventArgs>(session_FilePublished), sender, e);
                return;
            }

            if (e.FilePublication != null)
            {
                publications.Add(e.FilePublication);
                conversationDocument.Blocks.Add(new BlockUIContainer(new UserControlIMFilePanel(e.FilePublication)));
            }
        }
    }
}
