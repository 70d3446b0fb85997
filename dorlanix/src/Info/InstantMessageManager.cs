using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info.Contacts;
using dorlanix.Info.Presence;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.Info
{
    public delegate void InstantMessageSessionCreatedEvent(InstantMessageSession session);
    public delegate void InstantMessageSessionEndedEvent(InstantMessageSession session);
    public delegate void InstantMessageLoginEvent(string userName);
    public delegate void InstantMessageErrorEvent(InstantMessageErrorEventArgs args);
    public delegate void InstantMessagePasswordRequiredEvent(string userName);

    /// <summary>
    /// The user's instant messaging through the engine: its sign-in to the messaging service, the
    /// conversations opened by the user or the other party, the messages sent on them and reported
    /// delivered and those received, the files they share, and the conversations ended. The engine's messages arrive on its own thread, and the
    /// events are raised there.
    /// </summary>
    public class InstantMessageManager
    {
        private const string FileProtocolPrefix = "{{__file__}}";

        private readonly IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        private readonly FileManager fileManager = new FileManager();
        private readonly ConcurrentDictionary<string, InstantMessageSession> sessions = new ConcurrentDictionary<string, InstantMessageSession>();
        private IContactsManager contactsManager;

        public static event InstantMessageLoginEvent InstantMessageLogin;
        public static event InstantMessageErrorEvent InstantMessageError;
        public static event InstantMessagePasswordRequiredEvent InstantMessagePasswordRequired;

        public event InstantMessageSessionCreatedEvent InstantMessageSessionCreated;
        public event InstantMessageSessionEndedEvent InstantMessageSessionEnded;

        /// <summary>
        /// The user's address at the messaging service; empty until signed in.
        /// </summary>
        public string CurrentUser { get; private set; }

        public bool IsLoggedIn { get; private set; }

        public bool InstantMessagingEnabled
        {
            get { return Configuration.Instance.InstantMsgEnabled; }
        }

        public InstantMessageManager()
        {
            CurrentUser = string.Empty;
        }

        public void Initialize(IContactsManager contactsManager, IPresenceManager presenceManager)
        {
            this.contactsManager = contactsManager;
            fileManager.FilePublished += (sender, e) => e.FilePublication.Session.OnFilePublished(e);
            engine.MessageReceived += Engine_MessageReceived;
        }

        /// <summary>
        /// Opens a conversation with each participant that is an instant messaging address; the
        /// others are handed back.
        /// </summary>
        public IList<string> StartInstantMessageSession(List<string> participants)
        {
            List<string> unknownAddresses = new List<string>();
            foreach (string participant in participants)
            {
                string address = Utility.GetXMPPBaseUserId(participant);
                int at = address.IndexOf('@');
                if (at <= 0 || at == address.Length - 1)
                {
                    unknownAddresses.Add(participant);
                }
                else
                {
                    engine.RequestCreateInstantMessageSession(address, HandleSubtype.TYPE.XMPP);
                }
            }
            return unknownAddresses;
        }

        /// <summary>
        /// The password the user gave for the messaging service: kept in the settings, and the
        /// sign-in tried again with it.
        /// </summary>
        public void SetInstantMessagePassword(string userName, string password)
        {
            Configuration.Instance.InstantMsgPassword = password;
            engine.RequestInstantMessagingLogin(userName, password);
        }

        private void Engine_MessageReceived(object sender, ReceivedEventArgs e)
        {
            if (e.msg is InstantMessagingLoginEvent)
            {
                ProcessLogin((InstantMessagingLoginEvent)e.msg);
            }
            else if (e.msg is CreateInstantMessageSessionResponse)
            {
                ProcessSessionCreated((CreateInstantMessageSessionResponse)e.msg);
            }
            else if (e.msg is InstantMessageReceivedEvent)
            {
                ProcessMessageReceived((InstantMessageReceivedEvent)e.msg);
            }
            else if (e.msg is InstantMessageDeliveredEvent)
            {
                InstantMessageDeliveredEvent msg = (InstantMessageDeliveredEvent)e.msg;
                InstantMessageSession session;
                if (msg.sessionId != null && sessions.TryGetValue(msg.sessionId, out session))
                {
                    InstantMessage message = new InstantMessage { Content = msg.content, From = CurrentUser, SessionId = msg.sessionId, Time = DateTime.Now };
                    session.AddMessage(message, msg.content.StartsWith(FileProtocolPrefix));
                }
            }
            else
            {
                fileManager.HandleInternalMessage(e.msg);
            }
        }

        private void ProcessLogin(InstantMessagingLoginEvent msg)
        {
            IsLoggedIn = msg.loggedIn;
            CurrentUser = msg.loggedIn ? msg.userName : string.Empty;
            if (msg.loggedIn)
            {
                InstantMessageLogin?.Invoke(msg.userName);
            }
            else if (msg.statusCode == ReturnCode.AUTHENTICATION_NEEDED)
            {
                InstantMessagePasswordRequired?.Invoke(msg.userName);
            }
            else if (msg.statusCode != ReturnCode.SUCCESS)
            {
                InstantMessageError?.Invoke(new InstantMessageErrorEventArgs(Info.InstantMessageError.LoginFailed, (int)msg.statusCode));
            }
        }

        /// <summary>
        /// The conversation asked for is open: matched to the contact it was started from, or else
        /// to the contact with that address.
        /// </summary>
        private void ProcessSessionCreated(CreateInstantMessageSessionResponse msg)
        {
            if (msg.statusCode != ReturnCode.SUCCESS)
            {
                InstantMessageError?.Invoke(new InstantMessageErrorEventArgs(Info.InstantMessageError.CreateSessionFailed, (int)msg.statusCode));
                return;
            }

            InstantMessageSession session = new InstantMessageSession(CurrentUser, msg.remoteAddress, msg.sessionId, false);
            AddSession(session, contactsManager.GetContactByImSessionRequestId(msg.requestId), InstantMessageSessionState.TYPE.INITIATED);
        }

        /// <summary>
        /// A message from the other party goes to its conversation; a conversation the engine
        /// names first here was opened by the other party, and is added as an incoming one. File
        /// offers and transfer commands go to the file manager instead.
        /// </summary>
        private void ProcessMessageReceived(InstantMessageReceivedEvent msg)
        {
            InstantMessageSession session;
            if (!sessions.TryGetValue(msg.sessionId, out session))
            {
                session = new InstantMessageSession(CurrentUser, msg.from, msg.sessionId, true);
                AddSession(session, null, InstantMessageSessionState.TYPE.INCOMING);
            }

            InstantMessage message = new InstantMessage { Content = msg.content, From = msg.from, SessionId = msg.sessionId, Time = DateTime.Now, IsIncoming = true };
            bool alertNeeded;
            if (!fileManager.HandleInstantMessage(message, session, out alertNeeded))
            {
                session.AddMessage(message);
            }
        }

        /// <summary>
        /// The conversation is matched to the contact given, or else to the contact with its
        /// address, and kept until it ends.
        /// </summary>
        private void AddSession(InstantMessageSession session, Contact contact, InstantMessageSessionState.TYPE state)
        {
            contact = contact ?? contactsManager.Contacts.GetByImHandle(session.RemoteUser);
            if (contact != null)
            {
                session.Contact = contact;
            }
            session.LocalState = state;
            session.InstantMessageSent += Session_InstantMessageSent;
            session.SessionEnded += Session_SessionEnded;
            session.FilePublishing += Session_FilePublishing;
            sessions[session.SessionId] = session;

            InstantMessageSessionCreated?.Invoke(session);
        }

        private void Session_InstantMessageSent(InstantMessageSession session, InstantMessageEventArgs args)
        {
            engine.RequestSendInstantMessage(session.SessionId, args.Message.Content);
        }

        private void Session_SessionEnded(SessionStateChangedEventArgs args)
        {
            InstantMessageSession session = args.Session;
            InstantMessageSession ended;
            if (sessions.TryRemove(session.SessionId, out ended))
            {
                fileManager.CancelAll(session);
                engine.RequestEndInstantMessageSession(session.SessionId);
                InstantMessageSessionEnded?.Invoke(session);
            }
        }

        private void Session_FilePublishing(object sender, FilePublishingEventArgs e)
        {
            foreach (string path in e.FilePaths)
            {
                fileManager.PublishFile(Path.GetFileName(path), path, (InstantMessageSession)sender);
            }
        }
    }
}
