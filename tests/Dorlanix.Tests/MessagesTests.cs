/*
 * Checks call history and voice messages against a logged-in shared client session. The call test
 * rings the user's own account, hangs up before answering and follows the missed-call entry into
 * CallLog and then out through deletion. The message test drops a file into the mailbox folder,
 * logs in again and takes the listed message through playing, marking read and deleting, with the
 * Messages lists updated from each engine event. Each request is followed by an Expect for the
 * reply or event that the step depends on.
 */
using System.IO;
using System.Linq;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class MessagesTests
    {
        private readonly ClientSession client;

        public MessagesTests(ClientSession client)
        {
            this.client = client;
            // xUnit builds a new instance for each test, so each test starts logged in.
            client.LogIn();
        }

        [Fact]
        public void ACallThatRingsInAndIsNotAnsweredIsAMissedCallOfTheHistory()
        {
            CallLog callLog = new CallLog(client.Contacts);
            client.Engine.RequestCallLogData();
            // The log starts from the server's current history, so the new entry joins existing
            // ones.
            callLog.Load(client.Expect<GetCallHistoryEntriesResponse>().callHistoryList);

            // A call to the user's own account rings back; the caller hangs up before it is
            // answered.
            client.Engine.CreateAudioSession("3001", new CreateSessionParameters());
            // Calling the user's own account gives two sessions: the caller's and the incoming
            // ring.
            SessionCreatedEvent caller = client.Expect<SessionCreatedEvent>();
            IncomingSessionEvent ringing = client.Expect<IncomingSessionEvent>();
            client.Engine.RequestEndSession(caller.connectionId);
            // The caller's session ends first, then the ringing one.
            Assert.Equal(caller.connectionId, client.Expect<SessionEndedEvent>().connectionId);
            Assert.Equal(ringing.connectionId, client.Expect<SessionEndedEvent>().connectionId);

            // As the main window adds it, and counts it among the missed calls.
            CallHistoryData missed = client.Expect<CallHistoryEntryEvent>().callHistoryEntry;
            Assert.True(missed.missed);
            bool added;
            // Whether the entry was added is not checked; the entry is looked up in Missed
            // instead, by the ringing side's id.
            callLog.AddEntry(missed, out added);
            CallLogEntry entry = callLog.Missed.Single(e => e.Id == ringing.connectionId);
            Assert.Equal("3001", entry.Number);
            Assert.Equal(CallLogEntry.TYPE.MISSED, entry.Type);

            // An entry that is not there is not reported deleted.
            client.Engine.RequestDeleteCallLogEntry(-1);
            // -1 is an id that no entry has.
            Assert.NotEqual(ReturnCode.SUCCESS, client.Expect<DeleteCallHistoryEntriesResponse>().statusCode);
            client.Engine.RequestDeleteCallLogEntry(entry.Id);
            Assert.Equal(new[] { entry.Id }, client.Expect<CallHistoryEntriesDeletedEvent>().historyId);
        }

        [Fact]
        public void AVoiceMessageLeftIsListedPlayedMarkedReadAndDeleted()
        {
            // A message left in the mailbox is listed at the next login, and waits.
            client.LogOff();
            // The mailbox folder sits beside the configuration file; the file name carries the
            // number, a space and the name, as asserted below.
            string mailbox = Path.Combine(Path.GetDirectoryName(Configuration.Instance.FilePath), "Mailbox");
            Directory.CreateDirectory(mailbox);
            File.WriteAllBytes(Path.Combine(mailbox, "5550100 Carol Jones.wav"), new byte[] { 82, 73, 70, 70 });
            client.LogIn();
            Messages messages = new Messages(client.Contacts);
            messages.Load(client.Expect<VMMMessageListResponse>().list);
            Message message = messages.Unread.Single();
            Assert.Equal("Carol Jones", message.Name);
            Assert.Equal("5550100", message.Number);
            Assert.Equal(Message.TYPE.VOICE, message.Type);
            // The waiting indicator is checked through ClientSession.Wait rather than asserted at
            // once.
            ClientSession.Wait(() => client.Endpoint.IsMessageWaiting, "message waiting");

            // Played: fetched to where the message window looks for it.
            client.Engine.RequestMessageFile(message.Id);
            // The header from the event is merged into the listed message, and UpdateEntry is
            // expected to report true.
            Assert.True(messages.UpdateEntry(client.Expect<VMMMessageEvent>().header));
            Assert.True(message.Downloaded);
            MessagePart part = message.MessagePartsList.messageParts[0];
            // The stored file name is location, then level and offset each followed by an
            // underscore, then the part's file name; level 1 at offset 0 gives location + "1_0_" +
            // filename.
            Assert.True(File.Exists(message.MessagePartsList.location + string.Format("{0}_{1}_", part.level, part.offset) + part.filename));

            client.Engine.RequestSetMessageFlag(message.Id, VMMMessageFlagType.TYPE.READ, true);
            Assert.True(messages.UpdateEntry(client.Expect<VMMMessageEvent>().header));
            Assert.Contains(message, messages.Read);
            // Reading the only message clears the indicator.
            ClientSession.Wait(() => !client.Endpoint.IsMessageWaiting, "no message waiting");

            client.Engine.RequestDeleteMessage(message.Id);
            // The event carries a list of ids, and each one is removed locally.
            foreach (string id in client.Expect<VMMMessageDeletedEvent>().VMMMessageId)
            {
                messages.RemoveEntry(id);
            }
            Assert.Empty(messages.All);
            client.Engine.RequestDeleteMessage(message.Id);
            // Deleting the same id again fails.
            Assert.NotEqual(ReturnCode.SUCCESS, client.Expect<VMMDeleteMessageResponse>().statusCode);
        }
    }
}
