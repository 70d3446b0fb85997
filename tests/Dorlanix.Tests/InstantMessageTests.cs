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
            Assert.Equal(InstantMessageSessionState.TYPE.INITIATED, conversation.LocalState);

            BlockingCollection<InstantMessageEventArgs> delivered = new BlockingCollection<InstantMessageEventArgs>();
            conversation.InstantMessageDelivered += (session, e) => delivered.Add(e);
            conversation.SendMessage(new InstantMessage { Content = "lunch at one?" });
            InstantMessageEventArgs sent = ClientSession.Next(delivered);
            Assert.Equal("lunch at one?", sent.Message.Content);
            Assert.False(sent.Message.IsIncoming);
            Assert.Equal(InstantMessageSessionState.TYPE.ACTIVE, conversation.LocalState);

            conversation.EndSession();
            Assert.Same(conversation, ClientSession.Next(ended));
            Assert.Equal(InstantMessageSessionState.TYPE.ENDED, conversation.LocalState);
        }
    }
}
