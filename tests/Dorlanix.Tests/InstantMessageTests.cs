/*
 * Checks conversations through the client's instant messaging service. It starts one from a list
 * of addresses, follows the states it passes through as a message is sent and it ends, and shows
 * how a message to the user's own address arrives on a new incoming conversation. Session events
 * are queued into blocking collections and taken in order with ClientSession.Next.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class InstantMessageTests
    {
        private readonly ClientSession client;

        public InstantMessageTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
            ClientSession.Wait(() => client.InstantMessages.IsLoggedIn, "signed in to instant messaging");
        }

        [Fact]
        public void AConversationStartedWithAnAddressCarriesMessagesUntilItEnds()
        {
            BlockingCollection<InstantMessageSession> created = new BlockingCollection<InstantMessageSession>();
            BlockingCollection<InstantMessageSession> ended = new BlockingCollection<InstantMessageSession>();
            // Handlers are attached before the session is started so its events are not missed.
            client.InstantMessages.InstantMessageSessionCreated += session => created.Add(session);
            client.InstantMessages.InstantMessageSessionEnded += session => ended.Add(session);

            // A participant that is no messaging address is handed back; the other gets a
            // conversation.
            IList<string> unknown = client.InstantMessages.StartInstantMessageSession(new List<string> { "Bob@Example.com/desk", "bob" });
            Assert.Equal(new[] { "bob" }, unknown);
            InstantMessageSession conversation = ClientSession.Next(created);
            Assert.Equal("bob@example.com", conversation.RemoteUser);
            Assert.Equal("3001@example.com", conversation.CurrentUser);
            Assert.False(conversation.Incoming);
            // A new outgoing conversation is INITIATED until a message is delivered, which makes
            // it ACTIVE.
            Assert.Equal(InstantMessageSessionState.TYPE.INITIATED, conversation.LocalState);

            BlockingCollection<InstantMessageEventArgs> delivered = new BlockingCollection<InstantMessageEventArgs>();
            conversation.InstantMessageDelivered += (session, e) => delivered.Add(e);
            conversation.SendMessage(new InstantMessage { Content = "lunch at one?" });
            InstantMessageEventArgs sent = ClientSession.Next(delivered);
            Assert.Equal("lunch at one?", sent.Message.Content);
            Assert.False(sent.Message.IsIncoming);
            Assert.Equal(InstantMessageSessionState.TYPE.ACTIVE, conversation.LocalState);

            conversation.EndSession();
            // The ended event carries the same instance, now in the ENDED state.
            Assert.Same(conversation, ClientSession.Next(ended));
            Assert.Equal(InstantMessageSessionState.TYPE.ENDED, conversation.LocalState);
        }

        [Fact]
        public void AMessageReceivedReachesItsConversation()
        {
            BlockingCollection<InstantMessageSession> created = new BlockingCollection<InstantMessageSession>();
            BlockingCollection<InstantMessageEventArgs> received = new BlockingCollection<InstantMessageEventArgs>();
            // Each new session gets its received handler before it is queued, so a message
            // arriving at once is still captured; messages of both conversations land in the same
            // queue.
            client.InstantMessages.InstantMessageSessionCreated += session =>
            {
                session.InstantMessageReceived += (s, e) => received.Add(e);
                created.Add(session);
            };

            // A message to the user's own address comes back from that address, on an incoming
            // conversation of its own.
            client.InstantMessages.StartInstantMessageSession(new List<string> { "3001@example.com" });
            InstantMessageSession outgoing = ClientSession.Next(created);
            outgoing.SendMessage(new InstantMessage { Content = "note to self" });
            // The second session created is the incoming side of the message sent to oneself.
            InstantMessageSession incoming = ClientSession.Next(created);
            Assert.True(incoming.Incoming);
            Assert.Equal("3001@example.com", incoming.RemoteUser);
            Assert.Equal(InstantMessageSessionState.TYPE.INCOMING, incoming.LocalState);
            InstantMessageEventArgs message = ClientSession.Next(received);
            Assert.True(message.Message.IsIncoming);
            Assert.Equal("note to self", message.Message.Content);
            // The message carries the id of the incoming conversation it arrived on.
            Assert.Equal(incoming.SessionId, message.Message.SessionId);

            // A reply on the incoming conversation reaches the one it came from.
            incoming.SendMessage(new InstantMessage { Content = "noted" });
            // The reply arrives on the outgoing conversation, and no third session is created for
            // it.
            Assert.Equal(outgoing.SessionId, ClientSession.Next(received).Message.SessionId);
            Assert.Empty(created);
            outgoing.EndSession();
            incoming.EndSession();
        }
    }
}
