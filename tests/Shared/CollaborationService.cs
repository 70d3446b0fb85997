/*
 * Hosts an in-process WCF service for the collaboration contract, so client code under test makes
 * real SOAP calls to it. The static constructor claims a free loopback port and writes it into the
 * shared configuration before Start builds the host from that same configuration. Running hosts
 * one instance lazily for the whole process. Each supported operation appends a text line to Calls
 * under a lock, signals Called, and then returns either a fixed reply or whatever the test's
 * answer delegate yields. Tests read that record back through CallCount and CallAfter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Contract = Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration;

namespace Shared.Tests
{
    /// <summary>
    /// The local collaboration service as 001's contract states it, hosted at the address the
    /// configuration gives the client, with its SOAP endpoint under "/ws/" as the collaboration WCF
    /// server has it. Each test sets the answers it needs and reads the calls it was asked.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CollaborationService : Contract
    {
        /// <summary>
        /// Start runs on the first read of Running, not at type load, so the port below is already
        /// stored when the address is read. Lazy's default thread-safe mode hosts only once even if
        /// several threads read Running at the same moment.
        /// </summary>
        private static readonly Lazy<CollaborationService> running = new Lazy<CollaborationService>(Start);

        private ServiceHost host;

        /// <summary>
        /// A free port of this machine becomes the service port of this process's configuration, as
        /// the WCF server makes its port the service port at start. The user's record of the port is
        /// left alone: other programs, and test runs beside this one, read their own.
        /// </summary>
        static CollaborationService()
        {
            // Binding to port 0 lets the operating system pick an unused port. The listener is
            // stopped at once so the service host can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The configuration holds the port as text, and the invariant culture keeps that text
            // independent of the thread's culture.
            ApplicationConfigurationManager.Instance.Configuration.ServicePort = Port.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the static constructor sets this, so every instance hosted in this process uses
        /// this port.
        /// </summary>
        public static int Port { get; private set; }

        /// <summary>
        /// The service hosted once for the test run.
        /// </summary>
        public static CollaborationService Running => running.Value;

        /// <summary>
        /// UrlData records the call first and then invokes this delegate, so a test must set it
        /// before the client calls UrlData.
        /// </summary>
        public Func<string, UrlDataResponse> UrlDataAnswer { get; set; }

        /// <summary>
        /// Receives the number of status polls so far, this one included, so a test can vary the
        /// answer per poll. For example, it can return one status for polls 1 and 2 and another
        /// from poll 3 on.
        /// </summary>
        public Func<int, BrowserSettingsPanelStatus> PanelStatusAnswer { get; set; }

        public Func<string, ContactResponse> ContactAnswer { get; set; }

        /// <summary>
        /// Each call as "Operation arg1 arg2 ...", in order.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();

        /// <summary>
        /// Set after each recorded call. As an AutoResetEvent, each Set releases at most one
        /// waiting thread and then resets.
        /// </summary>
        public AutoResetEvent Called { get; } = new AutoResetEvent(false);

        /// <summary>
        /// Hosts a new service until it is closed.
        /// </summary>
        public static CollaborationService Start()
        {
            // The single-instance mode in the attribute is what lets this instance be handed to
            // ServiceHost. Multiple concurrency lets operations run on several threads at once,
            // which is why Calls is locked.
            var service = new CollaborationService();
            string address = ApplicationConfigurationManager.Instance.WCFServerLocalURL;
            service.host = new ServiceHost(service, new Uri(address));
            // Security is off, so the client needs no credentials. The contract's endpoint is the
            // base address with "/ws/" appended.
            service.host.AddServiceEndpoint(typeof(Contract), new WSHttpBinding(SecurityMode.None), address + "/ws/");
            service.host.Open();
            return service;
        }

        public void Close()
        {
            // Running's Lazy keeps its first value, so once this closes, that instance is not
            // hosted again in this process.
            this.host.Close();
        }

        public int CallCount(string operation)
        {
            lock (this.Calls)
            {
                // Made enumerates the list, so it runs under the same lock that Record takes to
                // add entries.
                return this.Made(operation).Count;
            }
        }

        /// <summary>Waits up to ten seconds for the call of the operation made after `before` of them.</summary>
        public string CallAfter(string operation, int before)
        {
            // 100 rounds with a 100 ms sleep give the ten seconds. The list is checked before each
            // sleep, so a call already made returns at once.
            for (int i = 0; i < 100; i++)
            {
                lock (this.Calls)
                {
                    List<string> made = this.Made(operation);
                    // before is the number of earlier calls of this operation to skip. With before
                    // = 0 the first call is returned, and with before = 2 the third, once three
                    // exist.
                    if (made.Count > before)
                    {
                        return made[before];
                    }
                }

                // Sleeping outside the lock lets service threads record calls in the meantime.
                Thread.Sleep(100);
            }

            // null means fewer than before + 1 calls of the operation arrived within the ten
            // seconds.
            return null;
        }

        private List<string> Made(string operation)
        {
            // The caller must hold the lock on Calls. Matching on the name plus a space keeps
            // "UrlData" from matching a longer name that begins with it. FindAll returns a new
            // list, which stays usable after the lock is released.
            return this.Calls.FindAll(c => c.StartsWith(operation + " ", StringComparison.Ordinal));
        }

        private void Record(string operation, params object[] args)
        {
            lock (this.Calls)
            {
                // The arguments follow the name, separated by single spaces. For example,
                // Record("UrlData", "x") stores "UrlData x".
                this.Calls.Add(operation + " " + string.Join(" ", args));
            }

            // The signal comes after the entry is in the list, so a woken waiter finds it.
            this.Called.Set();
        }

        public ServerResponse ServerInfo() { return new ServerResponse { Status = ResponseCode.Success }; }
        /// <summary>
        /// Returns the live configuration object, which carries the port the static constructor
        /// stored.
        /// </summary>
        public ConfigurationResponse Configuration() { return new ConfigurationResponse { ApplicationConfiguration = ApplicationConfigurationManager.Instance.Configuration }; }
        public void MakeCall(string uri) { this.Record("MakeCall", uri); }
        public ContactResponse GetContactData(string email) { this.Record("GetContactData", email); return this.ContactAnswer(email); }
        public UrlDataResponse UrlData(string url) { this.Record("UrlData", url); return this.UrlDataAnswer(url); }
        /// <summary>
        /// Only uri, client and originalNumber are recorded; the position, size and text direction
        /// are not.
        /// </summary>
        public void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber) { this.Record("ShowContactCard", uri, client, originalNumber); }
        public void HideContactCard(string uri) { this.Record("HideContactCard", uri); }
        /// <summary>
        /// The count is taken after this call is recorded, so the first call returns "panel-1" and
        /// the second "panel-2".
        /// </summary>
        public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client) { this.Record("ShowBrowserSettingsPanel", url, client); return "panel-" + this.CallCount("ShowBrowserSettingsPanel"); }
        /// <summary>
        /// The poll number includes this poll, so the first status call passes 1 to
        /// PanelStatusAnswer.
        /// </summary>
        public SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID) { this.Record("GetBrowserSettingsPanelStatus", pollingID); return new SettingsPanelResponse { Result = this.PanelStatusAnswer(this.CallCount("GetBrowserSettingsPanelStatus")) }; }

        /// <summary>
        /// These Begin/End pairs, and the other operations down to the end, throw
        /// NotSupportedException when reached. A test whose client code calls one of them fails
        /// with that exception.
        /// </summary>
        public IAsyncResult BeginConfiguration(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ConfigurationResponse EndConfiguration(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginUrlData(string url, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public UrlDataResponse EndUrlData(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndShowContactCard(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginHideContactCard(string uri, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndHideContactCard(IAsyncResult result) { throw new NotSupportedException(); }
        public void HideAllContactCards(string client) { throw new NotSupportedException(); }
        public IAsyncResult BeginHideAllContactCards(string client, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndHideAllContactCards(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginMakeCall(string uri, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndMakeCall(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginServerInfo(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ServerResponse EndServerInfo(IAsyncResult result) { throw new NotSupportedException(); }
        public void ReportError(string title, string error) { throw new NotSupportedException(); }
        public IAsyncResult BeginReportError(string title, string error, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndReportError(IAsyncResult result) { throw new NotSupportedException(); }
        public Stream GetResource(string path, string nocache) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetResource(string path, string nocache, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public Stream EndGetResource(IAsyncResult result) { throw new NotSupportedException(); }
        public Stream GetChromeUpdateManifest(string path) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetChromeUpdateManifest(string path, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public Stream EndGetChromeUpdateManifest(IAsyncResult result) { throw new NotSupportedException(); }
        public ResourceRootsResponse ResourceRoots() { throw new NotSupportedException(); }
        public IAsyncResult BeginResourceRoots(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ResourceRootsResponse EndResourceRoots(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public string EndShowBrowserSettingsPanel(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public SettingsPanelResponse EndGetBrowserSettingsPanelStatus(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetContactData(string email, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ContactResponse EndGetContactData(IAsyncResult result) { throw new NotSupportedException(); }
    }
}
