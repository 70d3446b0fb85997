using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Office.Tests
{
    /// <summary>
    /// The local collaboration service as 001's contract states it, hosted on this machine at the
    /// address the configuration gives; it records the calls it is asked to place.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CollaborationService : Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration
    {
        private static readonly Lazy<CollaborationService> running = new Lazy<CollaborationService>(Start);
        private readonly List<string> calls = new List<string>();

        public static CollaborationService Running
        {
            get { return running.Value; }
        }

        /// <summary>Waits up to ten seconds for the next call placed after `before` calls.</summary>
        public string CallAfter(int before)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (this.calls)
                {
                    if (this.calls.Count > before)
                    {
                        return this.calls[before];
                    }
                }

                Thread.Sleep(100);
            }

            return null;
        }

        public int CallCount
        {
            get { lock (this.calls) { return this.calls.Count; } }
        }

        private static CollaborationService Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApplicationConfigurationManager.Instance.UpdateHttpServerPort(port);
            string address = ApplicationConfigurationManager.Instance.WCFServerLocalURL;
            var service = new CollaborationService();
            var host = new ServiceHost(service, new Uri(address));
            host.AddServiceEndpoint(typeof(Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration), new WSHttpBinding(SecurityMode.None), address + "/ws/");
            host.Open();
            return service;
        }

        public void MakeCall(string uri) { lock (this.calls) { this.calls.Add(uri); } }
        public ServerResponse ServerInfo() { return new ServerResponse { Status = ResponseCode.Success }; }
        public ConfigurationResponse Configuration() { return new ConfigurationResponse { ApplicationConfiguration = ApplicationConfigurationManager.Instance.Configuration }; }
        public ContactResponse GetContactData(string email) { return new ContactResponse { Status = ResponseCode.Failure }; }

        public IAsyncResult BeginConfiguration(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ConfigurationResponse EndConfiguration(IAsyncResult result) { throw new NotSupportedException(); }
        public UrlDataResponse UrlData(string url) { return null; }
        public IAsyncResult BeginUrlData(string url, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public UrlDataResponse EndUrlData(IAsyncResult result) { throw new NotSupportedException(); }
        public void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber) { }
        public IAsyncResult BeginShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndShowContactCard(IAsyncResult result) { }
        public void HideContactCard(string uri) { }
        public IAsyncResult BeginHideContactCard(string uri, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndHideContactCard(IAsyncResult result) { }
        public void HideAllContactCards(string client) { }
        public IAsyncResult BeginHideAllContactCards(string client, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndHideAllContactCards(IAsyncResult result) { }
        public IAsyncResult BeginMakeCall(string uri, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndMakeCall(IAsyncResult result) { }
        public IAsyncResult BeginServerInfo(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ServerResponse EndServerInfo(IAsyncResult result) { throw new NotSupportedException(); }
        public void ReportError(string title, string error) { }
        public IAsyncResult BeginReportError(string title, string error, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public void EndReportError(IAsyncResult result) { }
        public Stream GetResource(string path, string nocache) { return null; }
        public IAsyncResult BeginGetResource(string path, string nocache, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public Stream EndGetResource(IAsyncResult result) { throw new NotSupportedException(); }
        public Stream GetChromeUpdateManifest(string path) { return null; }
        public IAsyncResult BeginGetChromeUpdateManifest(string path, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public Stream EndGetChromeUpdateManifest(IAsyncResult result) { throw new NotSupportedException(); }
        public ResourceRootsResponse ResourceRoots() { return null; }
        public IAsyncResult BeginResourceRoots(AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ResourceRootsResponse EndResourceRoots(IAsyncResult result) { throw new NotSupportedException(); }
        public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client) { return null; }
        public IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public string EndShowBrowserSettingsPanel(IAsyncResult result) { throw new NotSupportedException(); }
        public SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID) { return null; }
        public IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public SettingsPanelResponse EndGetBrowserSettingsPanelStatus(IAsyncResult result) { throw new NotSupportedException(); }
        public IAsyncResult BeginGetContactData(string email, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public ContactResponse EndGetContactData(IAsyncResult result) { throw new NotSupportedException(); }
    }
}
