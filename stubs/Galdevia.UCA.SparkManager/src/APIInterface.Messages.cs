// Engine stand-in: the calls that ring in, in the call history, and the user's voice mailbox.
// A call that rings here is an incoming call of the history once answered, and a missed one when
// it ends unanswered (declined, or its caller hangs up). The mailbox is a folder beside the
// engine's settings file ("Mailbox"): each file put there is a message left for the user, named
// by who left it ("5550100 Carol Jones.wav": the number, then the name); the messages read are
// kept in its "Read" folder, and a message played is fetched into a folder of its own under
// "Messages" beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        /// <summary>
        /// The calls ringing here, by their connection.
        /// </summary>
        private readonly Dictionary<int, CallSessionInformation> ringing = new Dictionary<int, CallSessionInformation>();

        private readonly object mailboxLock = new object();

        /// <summary>
        /// The call stops ringing: answered, it is an incoming call of the history, else a missed
        /// one.
        /// </summary>
        private void StopRinging(int connectionId, bool answered)
        {
            CallSessionInformation call;
            lock (stateLock)
            {
                if (!ringing.TryGetValue(connectionId, out call))
                {
                    return;
                }
                ringing.Remove(connectionId);
            }
            AddHistory(call, !answered);
        }

        private static string MailboxFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(Configuration.Instance.FilePath), "Mailbox"); }
        }

        private static string ReadFolder
        {
            get { return Path.Combine(MailboxFolder, "Read"); }
        }

        /// <summary>
        /// Where the message is fetched to when played, ending with the separator as the client
        /// joins it to the part's name.
        /// </summary>
        private static string PartsFolder(string messageId)
        {
            return Path.Combine(Path.GetDirectoryName(Configuration.Instance.FilePath), "Messages", messageId) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Message waiting while a message is unread.
        /// </summary>
        public void RequestMessageWaitingIndicatorState()
        {
            Post(new GetMessageWaitingIndicationResponse { statusCode = ReturnCode.SUCCESS });
            PostMessageWaiting();
        }

        private void PostMessageWaiting()
        {
            Post(new MessageWaitingIndicationEvent { IsPrimaryMWIaddress = 1, messagewaiting = MailboxFiles(false).Length > 0 });
        }

        /// <summary>
        /// The messages of the mailbox, as the engine lists them once the user is logged in.
        /// </summary>
        private void PostMailbox()
        {
            lock (mailboxLock)
            {
                Post(new VMMMessageListResponse { statusCode = ReturnCode.SUCCESS, list = MailboxFiles(false).Concat(MailboxFiles(true)).Select(Header).ToArray() });
            }
        }

        /// <summary>
        /// The message is fetched to be played: its file is copied among the messages fetched, and
        /// its header tells it is there.
        /// </summary>
        public void RequestMessageFile(string messageId)
        {
            lock (mailboxLock)
            {
                string file = MessageFile(messageId);
                if (file != null)
                {
                    Directory.CreateDirectory(PartsFolder(messageId));
                    File.Copy(file, PartName(Header(file)), true);
                    VMMMessageHeader header = Header(file);
                    Post(new VMMMessageFileResponse { statusCode = ReturnCode.SUCCESS, reason = messageId });
                    Post(new VMMMessageEvent { header = header });
                    return;
                }
            }
            Post(new VMMMessageFileResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = messageId });
        }

        /// <summary>
        /// A message marked read moves to the messages read, one marked unread back.
        /// </summary>
        public void RequestSetMessageFlag(string messageId, VMMMessageFlagType.TYPE flag, bool set)
        {
            lock (mailboxLock)
            {
                string file = MessageFile(messageId);
                if (file != null && flag == VMMMessageFlagType.TYPE.READ)
                {
                    string moved = Path.Combine(set ? ReadFolder : MailboxFolder, Path.GetFileName(file));
                    if (moved != file)
                    {
                        Directory.CreateDirectory(ReadFolder);
                        File.Move(file, moved);
                    }
                    Post(new VMMMessageSetFlagResponse { statusCode = ReturnCode.SUCCESS, reason = messageId });
                    Post(new VMMMessageEvent { header = Header(moved) });
                    PostMessageWaiting();
                    return;
                }
            }
            Post(new VMMMessageSetFlagResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = messageId });
        }

        public void RequestDeleteMessage(string messageId)
        {
            lock (mailboxLock)
            {
                string file = MessageFile(messageId);
                if (file != null)
                {
                    if (Directory.Exists(PartsFolder(messageId)))
                    {
                        Directory.Delete(PartsFolder(messageId), true);
                    }
                    File.Delete(file);
                    Post(new VMMDeleteMessageResponse { statusCode = ReturnCode.SUCCESS, reason = messageId });
                    Post(new VMMMessageDeletedEvent { VMMMessageId = new[] { messageId } });
                    PostMessageWaiting();
                    return;
                }
            }
            Post(new VMMDeleteMessageResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = messageId });
        }

        private static string[] MailboxFiles(bool read)
        {
            string folder = read ? ReadFolder : MailboxFolder;
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(File.GetLastWriteTime).ToArray() : new string[0];
        }

        /// <summary>
        /// The file of the message with that id (its file name), read or unread; null when there
        /// is none.
        /// </summary>
        private static string MessageFile(string messageId)
        {
            if (string.IsNullOrEmpty(messageId) || messageId != Path.GetFileName(messageId))
            {
                return null;
            }
            return new[] { Path.Combine(MailboxFolder, messageId), Path.Combine(ReadFolder, messageId) }.FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// The message as the file tells it: who left it (the number, then the name), when (the
        /// file's time), read or not (its folder), a text message for a ".txt" file (its part the
        /// body) and a voice message otherwise, with its one part fetched or not.
        /// </summary>
        private static VMMMessageHeader Header(string file)
        {
            string[] caller = Path.GetFileNameWithoutExtension(file).Split(new[] { ' ' }, 2);
            bool text = string.Equals(Path.GetExtension(file), ".txt", StringComparison.OrdinalIgnoreCase);
            MessagePart part = new MessagePart { level = 1, offset = 0, filename = text ? "body.txt" : Path.GetFileName(file) };
            VMMMessageHeader header = new VMMMessageHeader
            {
                uid = Path.GetFileName(file),
                fromAddress = caller[0],
                from = caller.Length > 1 ? caller[1] : caller[0],
                date = File.GetLastWriteTime(file),
                read = Path.GetDirectoryName(file) == ReadFolder,
                textMessage = text,
                messagePartsList = new MessagePartsList { location = PartsFolder(Path.GetFileName(file)), messageParts = new[] { part } }
            };
            part.downloaded = File.Exists(PartName(header));
            return header;
        }

        /// <summary>
        /// A part fetched is named as the client looks for it: "{level}_{offset}_{file name}" in
        /// the message's folder.
        /// </summary>
        private static string PartName(VMMMessageHeader header)
        {
            MessagePart part = header.messagePartsList.messageParts[0];
            return header.messagePartsList.location + string.Format("{0}_{1}_", part.level, part.offset) + part.filename;
        }
    }
}
