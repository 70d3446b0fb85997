/*
 * Tests for the URI handler provider, which is found through a MEF catalog and sends call, video,
 * message and conference requests to a client listening on a named pipe. The first test starts the
 * client on a thread running a Windows Forms message loop and waits for its pipe to open. It then
 * drives each provider interface taken from the container and reads the requests back from a
 * blocking queue in order, checking both the text and the thread. The second test builds a
 * provider with no client pipe and checks its availability and argument exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.ServiceProvider.UriHandler;
using Galdevia.UCA.URIHandler;
using VALTETIA.Common;
using Xunit;

namespace Collaboration.Tests
{
    public class UriHandlerTests
    {
        /// <summary>
        /// The provider probes the client's pipe, then writes each link on a connection of its
        /// own; the client's listener, started on a thread with a window's message loop as the
        /// main window starts it, raises each request on that thread.
        /// </summary>
        [Fact]
        public void LinksWrittenToTheClientsPipeReachItsHandlerOnTheThreadThatStartedIt()
        {
            // The catalog holds only the provider's assembly, so the one export checked below
            // comes from it; Single throws if there is none or more than one.
            var container = new CompositionContainer(new AssemblyCatalog(typeof(UriHandlerProvider).Assembly));
            var provider = container.GetExports<ICollaborationServiceProvider, IDictionary<string, object>>().Single();
            Assert.Equal("UriHandler", provider.Metadata["ProviderName"]);
            provider.Value.Initialize();

            // Each request as it arrived, and the thread it arrived on.
            var requests = new BlockingCollection<Tuple<string, int>>();
            var client = new URIHandler();
            // Recording the thread id lets the assertion below check that each event ran on the
            // window thread and not on any other.
            client.CallRequestFromURI += (s, e) => requests.Add(Tuple.Create(e.CallingMode + " " + e.Uri, Thread.CurrentThread.ManagedThreadId));
            client.MessageRequestFromURI += (s, e) => requests.Add(Tuple.Create("Message " + string.Join(" ", e.Participants), Thread.CurrentThread.ManagedThreadId));
            SynchronizationContext loop = null;
            var started = new ManualResetEventSlim();
            var window = new Thread(() =>
            {
                // The context is installed before Start, as the main window's thread has it; the
                // assertions below expect every event on this thread.
                loop = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(loop);
                client.Start(new[] { URIHandlerVerbType.Unknown, URIHandlerVerbType.MakeCall, URIHandlerVerbType.Message }, false);
                started.Set();
                // Run keeps the message loop pumping until ExitThread is posted in the finally
                // block.
                Application.Run();
            });
            window.Start();
            try
            {
                Assert.True(started.Wait(TimeSpan.FromSeconds(5)));
                // Polls up to 50 times at 100 ms, about five seconds, for the listener's pipe; if
                // it never opens, the loop ends and the calls below go ahead anyway.
                for (int tries = 0; !PipeIO.IsPipeOpen(URIHandler.URIHandlerName) && tries < 50; tries++)
                {
                    Thread.Sleep(100);
                }

                container.GetExportedValue<ICallProvider>().MakeCall("(555) 123-4567");
                container.GetExportedValue<IVideoCallProvider>().MakeVideoCall("ann@example.com");
                container.GetExportedValue<IInstantMessageProvider>().SendInstantMessage(new List<string> { "ann@example.com", "+44 20 7946 0000" }, "hello");
                container.GetExportedValue<IConferenceCallProvider>().MakeConferenceCall("+1 555 010 0100", "1234 #");

                // Expected forms: the phone number is reduced to its digits, so "(555) 123-4567"
                // becomes 5551234567; a leading plus is kept; an email is unchanged; and the
                // conference passcode follows a comma with its space removed.
                var expected = new[] { "Audio 5551234567", "Video ann@example.com", "Message ann@example.com +442079460000", "Audio +15550100100,1234#" };
                foreach (string request in expected)
                {
                    Tuple<string, int> arrived;
                    // Each take waits up to 5000 ms, and because the loop follows the array, the
                    // requests must arrive in the order they were sent.
                    Assert.True(requests.TryTake(out arrived, 5000), "not arrived: " + request);
                    Assert.Equal(Tuple.Create(request, window.ManagedThreadId), arrived);
                }
            }
            finally
            {
                client.ShutDown();
                // loop stays null if the thread never ran; Post runs ExitThread on the window
                // thread, which ends Run so that Join can return.
                loop?.Post(state => Application.ExitThread(), null);
                window.Join(5000);
            }
        }

        [Fact]
        public void WithoutAClientPipeTheOperationIsNotAvailable()
        {
            var provider = new UriHandlerProvider();

            // No client pipe is open here, so a valid number raises
            // OperationNotAvailableException, while a blank number, an empty participant or a null
            // passcode raises ArgumentNullException.
            Assert.Throws<OperationNotAvailableException>(() => provider.MakeCall("+44 20 7946 0000"));
            Assert.Throws<ArgumentNullException>(() => provider.MakeCall(" "));
            Assert.Throws<ArgumentNullException>(() => provider.SendInstantMessage(new List<string> { "ann@example.com", "" }, "hi"));
            Assert.Throws<ArgumentNullException>(() => provider.MakeConferenceCall("+1 555 010 0100", null));
        }
    }
}
