/*
 * Calls the service's client operations through its WCF proxy over an unsecured WS binding at the
 * configured local URL: contact card windows, error reports, and files served from the install
 * folder. The service's windows live in a WPF Application started once on its own thread, and the
 * tests poll its window count until it reaches the number they expect.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.BusinessLogic;
using Galdevia.Collaboration.ClientProxy.CollaborationProxy;
using VALTETIA.ChromeAddin;
using VALTETIA.Common;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// The operations the service offers its clients, called through 001's proxy.
    /// </summary>
    public partial class ServerTests
    {
        /// <summary>
        /// The service's application, whose thread shows the service's windows, running for the
        /// rest of the tests.
        /// </summary>
        private static readonly Lazy<Application> application = new Lazy<Application>(() =>
        {
            // The Application is made on the new thread so that thread owns it and its dispatcher;
            // the event holds the caller until the reference is set.
            Application running = null;
            var started = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                running = new Application();
                started.Set();
                Dispatcher.Run();
            });
            // A background thread does not keep the test process alive, and WPF requires STA.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.WaitOne();
            return running;
        });

        private static CollaborationClient Client()
        {
            string address = ApplicationConfigurationManager.Instance.WCFServerLocalURL + "/ws/";
            return new CollaborationClient(new WSHttpBinding(SecurityMode.None), new EndpointAddress(address));
        }

        /// <summary>
        /// The number of the application's windows once it is the number expected, or ten seconds on.
        /// </summary>
        private static int Windows(int expected)
        {
            // 100 polls 100 ms apart give ten seconds; the count returned may still differ, which
            // the caller's assertion then reports.
            for (int i = 0; i < 100 && application.Value.Windows.Count != expected; i++)
            {
                Thread.Sleep(100);
            }

            return application.Value.Windows.Count;
        }

        [Fact]
        public void HidingAllContactCardsOfAClientClosesItsCardsAndNoOthers()
        {
            // Starting with no windows open means the counts below come only from this test.
            Assert.Equal(0, Windows(0));
            CollaborationClient client = Client();
            client.ShowContactCard("500", "300", "200", "20", "90", "tel:+442079460000", "IE", "020 7946 0000");
            client.ShowContactCard("500", "400", "200", "20", "90", "tel:+15550100100", "Firefox", "+1 555 0100 100");
            Assert.Equal(2, Windows(2));

            // Cards are matched to the client name given when they were shown, so hiding IE's
            // leaves Firefox's card open and visible.
            client.HideAllContactCards("IE");
            Assert.Equal(1, Windows(1));
            Window left = application.Value.Windows[0];
            Assert.Equal("Firefox", left.Tag);
            Assert.True(left.IsVisible);

            client.HideAllContactCards("Firefox");
            Assert.Equal(0, Windows(0));
        }

        [Fact]
        public void AnErrorAClientReportsIsShownAsTheServicesOwn()
        {
            // A blocking collection lets the test wait up to 15 seconds for the report to arrive.
            var reported = new BlockingCollection<string>();
            Action<string, string> report = (title, message) => reported.Add(title + ": " + message);
            CollaborationService.ErrorReported += report;
            try
            {
                Client().ReportError("Browser add-in", "The page could not be marked.");
                string error;
                Assert.True(reported.TryTake(out error, 15000));
                Assert.Equal("Browser add-in: The page could not be marked.", error);
            }
            finally
            {
                // The static handler is removed so later tests do not feed this collection.
                CollaborationService.ErrorReported -= report;
            }
        }

        [Fact]
        public void ResourcesAndTheChromeUpdateManifestAreTheInstallFoldersFiles()
        {
            CollaborationClient client = Client();
            string root = Assert.Single(client.ResourceRoots().Roots);
            Assert.Equal(ApplicationData.InstallDirectory, root);

            using (var read = new MemoryStream())
            {
                client.GetResource(ApplicationConfigurationManager.ConfigurationFileName, "1").CopyTo(read);
                // The file served must match the one on disk byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(root, ApplicationConfigurationManager.ConfigurationFileName)), read.ToArray());
            }

            UpdateManifest.SetCodeBaseAndVersion(root, "1.2.3.4");
            XDocument manifest = XDocument.Load(client.GetChromeUpdateManifest(string.Empty));
            // The element is matched by local name so the manifest's XML namespace does not
            // matter.
            Assert.Equal("1.2.3.4", manifest.Descendants().Single(e => e.Name.LocalName == "updatecheck").Attribute("version").Value);

            // The test project's file lies outside the install folder.
            Assert.True(File.Exists(Path.Combine(root, "../../Service.Tests.csproj")));
            // The relative path leads out of the install folder, so it must fault even though the
            // file exists.
            Assert.ThrowsAny<FaultException>(() => client.GetResource("../../Service.Tests.csproj", "1"));
        }
    }
}
