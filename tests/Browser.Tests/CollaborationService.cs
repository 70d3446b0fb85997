using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Microsoft.Win32;
using Contract = Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration;

namespace Browser.Tests
{
    /// <summary>
    /// The local collaboration service as 001's contract states it, hosted once for the test run at
    /// the address the configuration gives the client. Each test sets the answers it needs and reads
    /// the calls the add-in made.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class CollaborationService : Contract
    {
        private static readonly Lazy<CollaborationService> instance = new Lazy<CollaborationService>(Start);

        public static CollaborationService Instance => instance.Value;

        public Func<string, UrlDataResponse> UrlDataAnswer { get; set; }

        public Func<int, BrowserSettingsPanelStatus> PanelStatusAnswer { get; set; }

        /// <summary>
        /// Each call as "Operation arg1 arg2 ...", in order.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();

        public AutoResetEvent Called { get; } = new AutoResetEvent(false);

        private static CollaborationService Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApplicationConfigurationManager.Instance.UpdateHttpServerPort(port);

            // The port stays in this process's configuration; its record is removed so that
            // programs started later read the configured port.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Galdevia\Collaboration", true))
            {
                key.DeleteValue("ServicePort", false);
            }

            var service = new CollaborationService();
            string address = ApplicationConfigurationManager.Instance.WCFServerLocalURL;
            var host = new ServiceHost(service, new Uri(address));
            host.AddServiceEndpoint(typeof(Contract), new WSHttpBinding(SecurityMode.None), address + "/ws/");
            host.Open();
            return service;
        }

        public int CallCount(string operation)
        {
            lock (this.Calls)
            {
                return this.Calls.FindAll(c => c.StartsWith(operation + " ", StringComparison.Ordinal)).Count;
            }
        }

        private void Record(string operation, params object[] args)
        {
            lock (this.Calls)
            {
                this.Calls.Add(operation + " " + string.Join(" ", args));
            }

            this.Called.Set();
        }

        public UrlDataResponse UrlData(string url) { this.Record("UrlData", url); return this.UrlDataAnswer(url); }
        public void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber) { this.Record("ShowContactCard", uri, client, originalNumber); }
        public void HideContactCard(string uri) { this.Record("HideContactCard", uri); }
        public ServerResponse ServerInfo() { return new ServerResponse { Status = ResponseCode.Success }; }
        public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client) { this.Record("ShowBrowserSettingsPanel", url, client); return "panel-" + this.CallCount("ShowBrowserSettingsPanel"); }
        public SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID) { this.Record("GetBrowserSettingsPanelStatus", pollingID); return new SettingsPanelResponse { Result = this.PanelStatusAnswer(this.CallCount("GetBrowserSettingsPanelStatus")) }; }

        public ConfigurationResponse Configuration() { throw new NotSupportedException(); }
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
        public void MakeCall(string uri) { throw new NotSupportedException(); }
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
        public ContactResponse GetContactData(string email) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetContactData(string email, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ContactResponse EndGetContactData(IAsyncResult result) { throw new NotSupportedException(); }
    }
}
