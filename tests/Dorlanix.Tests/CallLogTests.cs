/*
 * Tests, run on the one logged-in session the client collection shares, that calls placed and
 * ended through the engine show up in a CallLog. Each test places its calls, asks the engine for
 * its call log data, and loads the response's history list into the log. It then checks the log's
 * Outgoing, All and Missed lists. One test also deletes an entry through the engine and removes it
 * from the log by the id the deletion event reports.
 */
using System.Linq;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class CallLogTests
    {
        private readonly ClientSession client;

        /// <summary>
        /// xUnit passes the same collection-wide session to each new instance; LogIn first drains
        /// queued engine messages, then logs in only if the endpoint is not logged in already.
        /// </summary>
        public CallLogTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
        }

        [Fact]
        public void ACallPlacedAndEndedIsInTheLoadedCallLogUntilItIsDeleted()
        {
            CallLog callLog = new CallLog(client.Contacts);

            // Dialled as the launch pad places a call, then ended.
            client.Engine.CreateAudioSession("5550100", new CreateSessionParameters { applyDialingRules = false, remoteUserDisplayName = "Carol" });
            // Expect passes over other message types, so this order matches the engine's reports:
            // the session is created, then established, then ended.
            SessionCreatedEvent created = client.Expect<SessionCreatedEvent>();
            Assert.Equal("5550100", created.remoteAddress);
            client.Expect<EstablishedEvent>();
            client.Engine.RequestEndSession(created.connectionId);
            Assert.Equal(created.connectionId, client.Expect<SessionEndedEvent>().connectionId);

            client.Engine.RequestCallLogData();
            callLog.Load(client.Expect<GetCallHistoryEntriesResponse>().callHistoryList);
            CallLogEntry entry = callLog.Outgoing.Single(e => e.Number == "5550100");
            Assert.Equal("Carol", entry.Name);
            Assert.Contains(entry, callLog.All);
            Assert.DoesNotContain(entry, callLog.Missed);

            client.Engine.RequestDeleteCallLogEntry(entry.Id);
            // The removal uses the id the engine reports as deleted, so afterwards GetEntry
            // returns null and the entry has left Outgoing.
            callLog.RemoveEntry(client.Expect<CallHistoryEntriesDeletedEvent>().historyId);
            Assert.Null(callLog.GetEntry(entry.Id));
            Assert.DoesNotContain(entry, callLog.Outgoing);
        }

        [Fact]
        public void ACallToTheUsersOwnNumberIsAnOutgoingCallOfTheLog()
        {
            CallLog callLog = new CallLog(client.Contacts);
            // Calling 3001, the logged-in extension, rings back as an incoming session, yet the
            // log lists the call as outgoing under its connection id.
            client.Engine.CreateAudioSession("3001", new CreateSessionParameters());
            SessionCreatedEvent created = client.Expect<SessionCreatedEvent>();
            client.Expect<IncomingSessionEvent>();
            client.Engine.RequestEndSession(created.connectionId);

            client.Engine.RequestCallLogData();
            callLog.Load(client.Expect<GetCallHistoryEntriesResponse>().callHistoryList);
            Assert.Equal("3001", callLog.Outgoing.Single(e => e.Id == created.connectionId).Number);
        }

        [Fact]
        public void TheOutgoingListAViewShowsReceivesEveryOutgoingCallLoaded()
        {
            CallLog callLog = new CallLog(client.Contacts);
            // Bound by the call log view before the history arrives.
            CallLogList shown = callLog.Outgoing;
            // Both calls are placed and ended before any history is requested, so a single Load
            // brings in both.
            foreach (string number in new[] { "5550101", "5550102" })
            {
                client.Engine.CreateAudioSession(number, new CreateSessionParameters { applyDialingRules = false });
                SessionCreatedEvent created = client.Expect<SessionCreatedEvent>();
                client.Expect<EstablishedEvent>();
                client.Engine.RequestEndSession(created.connectionId);
                client.Expect<SessionEndedEvent>();
            }

            client.Engine.RequestCallLogData();
            callLog.Load(client.Expect<GetCallHistoryEntriesResponse>().callHistoryList);
            // The list taken before Load must be the same object that receives the entries; a list
            // replaced during Load would fail these checks.
            Assert.Contains(shown, e => e.Number == "5550101");
            Assert.Contains(shown, e => e.Number == "5550102");
        }
    }
}
