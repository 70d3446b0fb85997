using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.ServiceProvider.UriHandler;
using Xunit;

namespace Collaboration.Tests
{
    public class UriHandlerTests
    {
        /// <summary>
        /// The client's end of the pipe: two instances take one connection after another, so a
        /// link written right after the provider's probe finds one listening, and keep the lines.
        /// </summary>
        private sealed class PipeListener : IDisposable
        {
            private readonly string name;
            private readonly Thread[] threads;
            private readonly SemaphoreSlim listening = new SemaphoreSlim(0);
            private volatile bool stopped;
            public readonly List<string> Lines = new List<string>();

            public PipeListener(string name)
            {
                this.name = name;
                threads = new[] { new Thread(Listen) { IsBackground = true }, new Thread(Listen) { IsBackground = true } };
                Array.ForEach(threads, thread => thread.Start());
            }

            private void Listen()
            {
                while (!stopped)
                {
                    using (var server = new NamedPipeServerStream(name, PipeDirection.In, 2))
                    {
                        listening.Release();
                        server.WaitForConnection();
                        string line = new StreamReader(server).ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            lock (Lines) { Lines.Add(line); }
                        }
                    }
                }
            }

            public void WaitUntilListening()
            {
                Assert.True(listening.Wait(TimeSpan.FromSeconds(5)));
            }

            public void Dispose()
            {
                stopped = true;
                foreach (Thread thread in threads)
                {
                    // A listener that saw the stop after its last connection has ended already.
                    if (thread.IsAlive)
                    {
                        try
                        {
                            using (var client = new NamedPipeClientStream(".", name, PipeDirection.Out)) { client.Connect(1000); }
                        }
                        catch (TimeoutException)
                        {
                        }
                    }
                }

                Array.ForEach(threads, thread => thread.Join(5000));
            }
        }

        [Fact]
        public void WritesCallVideoMessageAndConferenceLinksToTheClientsPipe()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(UriHandlerProvider).Assembly));
            var provider = container.GetExports<ICollaborationServiceProvider, IDictionary<string, object>>().Single();
            Assert.Equal("UriHandler", provider.Metadata["ProviderName"]);
            provider.Value.Initialize();

            using (var client = new PipeListener("galdevia.urlhandler." + Environment.UserName))
            {
                var calls = new Action[]
                {
                    () => container.GetExportedValue<ICallProvider>().MakeCall("(555) 123-4567"),
                    () => container.GetExportedValue<IVideoCallProvider>().MakeVideoCall("ann@example.com"),
                    () => container.GetExportedValue<IInstantMessageProvider>().SendInstantMessage(new List<string> { "ann@example.com", "+44 20 7946 0000" }, "hello"),
                    () => container.GetExportedValue<IConferenceCallProvider>().MakeConferenceCall("+1 555 010 0100", "1234 #"),
                };
                client.WaitUntilListening();
                client.WaitUntilListening();
                foreach (Action call in calls)
                {
                    call();
                    // The probe and the link each free an instance, which listens again.
                    client.WaitUntilListening();
                    client.WaitUntilListening();
                }

                Assert.Equal(new[]
                {
                    "galdevia-flare:call?tel:5551234567",
                    "galdevia-flare:video?sip:ann@example.com",
                    "galdevia-flare:message?sip:ann@example.com,tel:+442079460000",
                    "galdevia-flare:call?tel:+15550100100,1234#",
                }, client.Lines);
            }
        }

        [Fact]
        public void WithoutAClientPipeTheOperationIsNotAvailable()
        {
            var provider = new UriHandlerProvider();

            Assert.Throws<OperationNotAvailableException>(() => provider.MakeCall("+44 20 7946 0000"));
            Assert.Throws<ArgumentNullException>(() => provider.MakeCall(" "));
            Assert.Throws<ArgumentNullException>(() => provider.SendInstantMessage(new List<string> { "ann@example.com", "" }, "hi"));
            Assert.Throws<ArgumentNullException>(() => provider.MakeConferenceCall("+1 555 010 0100", null));
        }
    }
}
