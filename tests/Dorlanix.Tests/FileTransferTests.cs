/*
 * Checks sending a file in an instant messaging conversation and how the file panel lists a
 * publication's transfers. The first test starts a conversation and publishes a file it writes,
 * together with a path that does not exist. It follows the one publication offered until its
 * transfer finishes and ending the conversation cancels it. The second test feeds transfers to a
 * FilePublication directly and reads the panel's views.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
            // The tests here need the messaging service signed in, not only the endpoint logged
            // in.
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
            // Only the existing file is offered: one publication is taken below, and the queue
            // must be empty afterwards.
            conversation.PublishFile(new[] { minutes, Path.Combine(client.Home, "missing.txt") });

            FilePublication file = ClientSession.Next(offered);
            Assert.True(file.IsOutgoing);
            Assert.Equal("minutes.txt", file.FileName);
            // Waits for exactly one transfer, in the finished state, whose byte count must then
            // equal the file's length.
            ClientSession.Wait(() => file.fileTransfers.Count == 1 && file.fileTransfers[0].State == FileTransferState.TYPE.FT_FINISHED, "file sent");
            Assert.Equal(new FileInfo(minutes).Length, file.fileTransfers[0].BytesTransferred);
            Assert.Empty(offered);

            // The conversation ended, the file is no longer offered.
            conversation.EndSession();
            // Ending the conversation must move the publication to Cancelled.
            ClientSession.Wait(() => file.State == FilePublicationState.Cancelled, "file withdrawn");
        }

        [Fact]
        public void TheFilePanelKeepsEveryRecipientWhenAPlaceholderCameBetweenTheirTransfers()
        {
            FilePublication file = new FilePublication(System.Guid.NewGuid());
            // The panel is created before any transfer is added, so it must follow transfers added
            // afterwards.
            dorlanix.ViewModel.UserControlIMFilePanelViewModel panel = new dorlanix.ViewModel.UserControlIMFilePanelViewModel(file);
            System.Net.IPEndPoint bob = new System.Net.IPEndPoint(System.Net.IPAddress.Parse("10.0.0.2"), 5000);
            System.Net.IPEndPoint carol = new System.Net.IPEndPoint(System.Net.IPAddress.Parse("10.0.0.3"), 5000);

            // The transfers come in this order: Bob with id 1, a placeholder with id -1 and the
            // directory error, Carol with id 2, then Bob with id 1 again. The panel must end with
            // Bob and Carol in that order, with no view for the placeholder and no second view for
            // Bob.
            file.AddFileTransfer(new FileTransfer(1, file, bob));
            // The directory connection was lost: the file manager's placeholder transfer.
            file.AddFileTransfer(new FileTransfer(-1, file, new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0)) { Error = FileTransferError.TYPE.FILE_TRANSFER_ERROR_SERVICE_DIRECTORY_DISCONNECTION });
            file.AddFileTransfer(new FileTransfer(2, file, carol));
            file.AddFileTransfer(new FileTransfer(1, file, bob));

            Assert.Equal(new[] { bob, carol }, panel.TransferViews.Select(v => v.Transfer.EndPoint));
        }
    }
}
