/*
 * Drives URIHandler with links of the form scheme, verb, "?" and target, and checks the call,
 * message and log events that it raises. Each test starts the handler with every verb and shuts it
 * down in finally. The last test sends arguments over the named pipe, as a second instance of the
 * client does, and waits for the resulting call event.
 */
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using Galdevia.UCA.URIHandler;
using Xunit;

namespace Engine.Tests
{
    public class URIHandlerTests
    {
        /// <summary>
        /// Every verb is enabled, so fax stands out below as unknown.
        /// </summary>
        private static readonly URIHandlerVerbType[] AllVerbs = { URIHandlerVerbType.Unknown, URIHandlerVerbType.MakeCall, URIHandlerVerbType.Message };

        [Fact]
        public void CallLinksGiveTheNumberAndTheMode()
        {
            URIHandler handler = new URIHandler();
            URIHandlerCallEventArgs call = null;
            handler.CallRequestFromURI += (s, e) => call = e;
            // Only this test passes true, and only this test expects SuppressPrompt.
            handler.Start(AllVerbs, true);
            try
            {
                // The call verb gives audio, and the "tel:" prefix is not part of the Uri.
                handler.HandleURI("galdevia-flare:call?tel:5551234567");
                Assert.Equal("5551234567", call.Uri);
                Assert.Equal(URIHandlerCallingMode.Audio, call.CallingMode);
                Assert.True(call.SuppressPrompt);

                // The video verb gives video mode, and "sip:" is removed the same way.
                handler.HandleURI("galdevia-flare:video?sip:anna@example.org");
                Assert.Equal("anna@example.org", call.Uri);
                Assert.Equal(URIHandlerCallingMode.Video, call.CallingMode);
            }
            finally
            {
                // In finally, so that a failed assertion still shuts the handler down before the
                // next test starts one.
                handler.ShutDown();
            }
        }

        [Fact]
        public void MessageLinksGiveEveryParticipantAndUnknownVerbsAreOnlyLogged()
        {
            URIHandler handler = new URIHandler();
            URIHandlerMessageEventArgs message = null;
            URIHandlerLogEventArgs log = null;
            handler.MessageRequestFromURI += (s, e) => message = e;
            handler.LogRequestFromURIHandler += (s, e) => log = e;
            handler.Start(AllVerbs, false);
            try
            {
                // The comma-separated targets become one participant each, each without "sip:".
                handler.HandleURI("galdevia-flare:message?sip:anna@example.org,sip:bo@example.org");
                Assert.Equal(new[] { "anna@example.org", "bo@example.org" }, message.Participants);

                // fax is not a known verb, so only a warning is logged.
                handler.HandleURI("galdevia-flare:fax?5551234");
                Assert.Equal(URIHandlerLogMessageType.Warning, log.LogType);
                // A switch argument is not taken as a URI.
                Assert.False(URIHandler.IsHandledURI("/minimized"));
            }
            finally
            {
                handler.ShutDown();
            }
        }

        [Fact]
        public void ASecondInstancesArgumentsArriveOverThePipe()
        {
            URIHandler handler = new URIHandler();
            BlockingCollection<string> calls = new BlockingCollection<string>();
            handler.CallRequestFromURI += (s, e) => calls.Add(e.Uri);
            handler.Start(AllVerbs, false);
            try
            {
                // As the client's second instance does: connect, then write each argument as a line.
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", URIHandler.URIHandlerName, PipeDirection.InOut))
                {
                    // Waits up to 5000 ms for the handler's pipe.
                    client.Connect(5000);
                    StreamWriter writer = new StreamWriter(client) { AutoFlush = true };
                    // The switch line is sent as well, but only the link yields a call.
                    writer.WriteLine("/minimized");
                    writer.WriteLine("galdevia-flare:call?tel:5550100");
                    writer.Close();
                }
                string uri;
                // The call may be raised after Close returns, so the test waits up to five seconds
                // for it.
                Assert.True(calls.TryTake(out uri, 5000));
                Assert.Equal("5550100", uri);
            }
            finally
            {
                handler.ShutDown();
            }
        }
    }
}
