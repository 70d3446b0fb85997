/*
 * Starts the service's components once for the whole ServerTests class through an xUnit class
 * fixture and talks to them through the client proxy. Calls placed through the proxy travel to a
 * named pipe that ClientPipe listens on, so each written link can be read back. Failures are
 * checked through the service's error event and the proxy's failure responses. Tests run one at a
 * time because they share the service, its pipe and its registry value.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.BusinessLogic;
using Galdevia.Collaboration.ClientProxy;
using Galdevia.Collaboration.Service;
using Microsoft.Win32;
using VALTETIA.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Service.Tests
{
    /// <summary>
    /// The service's components started as the App starts them, for every test of the class.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        public RunningService()
        {
            // The fixture is built once per class, so every test shares these started components.
            Components = new ServiceComponents();
            Components.Start();
        }

        public ServiceComponents Components { get; private set; }

        /// <summary>
        /// The port the server recorded is removed, so programs started later read the configured one.
        /// </summary>
        public void Dispose()
        {
            Components.Shutdown();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Galdevia\Collaboration", true))
            {
                // Passing false means a missing value is not an error.
                key.DeleteValue("ServicePort", false);
            }
        }
    }

    public partial class ServerTests : IClassFixture<RunningService>
    {
        /// <summary>
        /// The softphone client's end of the pipe the call provider writes its links to, with two
        /// instances, so the link written right after the provider's probe finds one listening.
        /// They listen until the tests end.
        /// </summary>
        private sealed class ClientPipe
        {
            /// <summary>
            /// The user name in the pipe name ties the pipe to the current user.
            /// </summary>
            private readonly string name = "galdevia.urlhandler." + Environment.UserName;

            public ClientPipe()
            {
                for (int i = 0; i < 2; i++)
                {
                    new Thread(Listen) { IsBackground = true }.Start();
                }

                // The constructor spins, without waiting, until the pipe answers a probe or 50
                // probes are spent.
                for (int probe = 0; probe < 50 && !PipeIO.IsPipeOpen(name); probe++)
                {
                }
            }

            public BlockingCollection<string> Links { get; } = new BlockingCollection<string>();

            private void Listen()
            {
                while (true)
                {
                    // Up to two server instances may exist at once, one per listening thread, and
                    // each connection gets a fresh instance.
                    using (var server = new NamedPipeServerStream(name, PipeDirection.In, 2))
                    {
                        server.WaitForConnection();
                        string line = new StreamReader(server).ReadLine();
                        // Connections that write no line, such as a probe, add no link.
                        if (!string.IsNullOrEmpty(line))
                        {
                            Links.Add(line);
                        }
                    }
                }
            }
        }

        private readonly RunningService service;

        public ServerTests(RunningService service)
        {
            this.service = service;
        }

        [Fact]
        public void TheServerAnswersTheClientProxyAtTheConfiguredPort()
        {
            Assert.True(Proxy.ServiceHeartbeat());
            Assert.Equal("51234", Proxy.Configuration.ApplicationConfiguration.ServicePort);

            UrlDataResponse page = Proxy.UrlData("http://example.com/contacts");
            // A page with no patterns or ranges still gets the machine's region code, a positive
            // parser timeout and no block.
            Assert.Equal(RegionInfo.CurrentRegion.TwoLetterISORegionName, page.CountryCode);
            Assert.Empty(page.Patterns);
            Assert.Empty(page.Ranges);
            Assert.True(page.ParserTimeout > 0);
            Assert.False(page.Blocked);

            // No directory is reachable from this machine.
            Assert.Equal(ApplicationState.noActiveDirectoryConnection, service.Components.State);
        }

        [Fact]
        public void CallsAndConferenceCallsReachTheClientThroughTheCallProvider()
        {
            var client = new ClientPipe();
            string link;
            Proxy.MakeCall("tel:+442079460000");
            // Each link may take up to 15 seconds to arrive through the pipe.
            Assert.True(client.Links.TryTake(out link, 15000));
            Assert.Equal("galdevia-flare:call?tel:+442079460000", link);

            // An extension after a comma passes into the link unchanged.
            Proxy.MakeCall("tel:+15550100100,1234");
            Assert.True(client.Links.TryTake(out link, 15000));
            Assert.Equal("galdevia-flare:call?tel:+15550100100,1234", link);
        }

        [Fact]
        public void RequestsThatCannotBeCarriedOutReadAsFailures()
        {
            var reported = new BlockingCollection<string>();
            Action<string, string> report = (title, message) => reported.Add(title);
            CollaborationService.ErrorReported += report;
            try
            {
                // An empty call target is reported through the error event with the internal-error
                // title, rather than thrown.
                Proxy.MakeCall(string.Empty);
                string title;
                Assert.True(reported.TryTake(out title, 15000));
                Assert.Equal(VALTETIA.Languages.Properties.Resources.msgTitleInternalError, title);
            }
            finally
            {
                CollaborationService.ErrorReported -= report;
            }

            ContactResponse contact = Proxy.GetContact("ann@example.com");
            // An unknown contact comes back as a Failure with no numbers, and an unknown panel
            // reads as dismissed.
            Assert.Equal(ResponseCode.Failure, contact.Status);
            Assert.Empty(contact.BusinessNumbers);
            Assert.Equal(BrowserSettingsPanelStatus.HasDismissed, Proxy.GetBrowserSettingsPanelStatus("no-such-panel").Result);
        }
    }
}
