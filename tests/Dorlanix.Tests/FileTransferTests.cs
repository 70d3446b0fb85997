using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

using Galdevia.UCA.SparkManager;
using Xunit;

using dorlanix.Info;

namespace Dorlanix.Tests
{
    [Collection("client")]
    public class FileTransferTests
    {
        private readonly ClientSession client;

        public FileTransferTests(ClientSession client)
        {
            this.client = client;
            client.LogIn();
            ClientSession.Wait(() => client.InstantMessages.IsLoggedIn, "signed in to instant messaging");
        }

        [Fact]
        public void AFileChosenInAConversationIsOfferedAndSent()
        {
            BlockingCollection<InstantMessageSession> created = new BlockingCollection<InstantMessageSession>();
            client.InstantMessages.InstantMessageSessionCreated += session => created.Add(session);
            client.InstantMessages.StartInstantMessageSession(new List<string> { "bob@example.com" });
            InstantMessageSession conversation = ClientSession.Next(created);
            BlockingCollection<FilePublication> offered = new BlockingCollection<FilePublication>();
            conversation.FilePublished += (sender, e) => offered.Add(e.FilePublication);

            // As the conversation window's view model hands on the files picked with its file
            // button (SendFiles).
            string minutes = Path.Combine(client.Home, "minutes.txt");
            File.WriteAllText(minutes, "minutes of the meeting");
            conversation.PublishFile(new[] { minutes, Path.Combine(client.Home, "missing.txt") });

            FilePublication file = ClientSession.Next(offered);
            Assert.True(file.IsOutgoing);
            Assert.Equal("minutes.txt", file.FileName);
            ClientSession.Wait(() => file.fileTransfers.Count == 1 && file.fileTransfers[0].State == FileTransferState.TYPE.FT_FINISHED, "file sent");
            Assert.Equal(new FileInfo(minutes).Length, file.fileTransfers[0].BytesTransferred);
            Assert.Empty(offered);

            // The conversation ended, the file is no longer offered.
            conversation.EndSession();
            ClientSession.Wait(() => file.State == FilePublicationState.Cancelled, "file withdrawn");
        }
    }
}
