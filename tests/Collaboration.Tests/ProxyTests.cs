using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.ClientProxy;
using Microsoft.Win32;
using Xunit;

namespace Collaboration.Tests
{
    public class ProxyTests : IDisposable
    {
        /// <summary>
        /// The collaboration service as the client's contract states it, answering fixed values.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class Service : Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration
        {
            public ConfigurationResponse Configuration() { return new ConfigurationResponse { ApplicationConfiguration = ApplicationConfigurationManager.Instance.Configuration }; }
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
            public void MakeCall(string uri) { }
            public IAsyncResult BeginMakeCall(string uri, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public void EndMakeCall(IAsyncResult result) { }
            public ServerResponse ServerInfo() { return new ServerResponse { Status = ResponseCode.Success }; }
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
            public string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client) { return "panel-1"; }
            public IAsyncResult BeginShowBrowserSettingsPanel(string url, int locationX, int locationY, string client, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public string EndShowBrowserSettingsPanel(IAsyncResult result) { throw new NotSupportedException(); }
            public SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID) { return new SettingsPanelResponse { Result = BrowserSettingsPanelStatus.HasDismissed }; }
            public IAsyncResult BeginGetBrowserSettingsPanelStatus(string pollingID, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public SettingsPanelResponse EndGetBrowserSettingsPanelStatus(IAsyncResult result) { throw new NotSupportedException(); }
            public ContactResponse GetContactData(string email) { return new ContactResponse { Status = ResponseCode.Success, BusinessNumbers = new List<string> { "+442079460000" }, MobileNumbers = new List<string>() }; }
            public IAsyncResult BeginGetContactData(string email, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public ContactResponse EndGetContactData(IAsyncResult result) { throw new NotSupportedException(); }
        }

        private static readonly int port = FreePort();

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The service records the port it listens on, as the WCF server does at start.
            ApplicationConfigurationManager.Instance.UpdateHttpServerPort(free);
            return free;
        }

        /// <summary>
        /// Hosts the service as the collaboration WCF server does: its SOAP endpoint under "/ws/"
        /// of the address the configuration gives for the recorded port.
        /// </summary>
        private static ServiceHost Host()
        {
            string address = ApplicationConfigurationManager.Instance.WCFServerLocalURL;
            Assert.Contains(":" + port + "/", address);
            var host = new ServiceHost(new Service(), new Uri(address));
            host.AddServiceEndpoint(typeof(Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration), new WSHttpBinding(SecurityMode.None), address + "/ws/");
            host.Open();
            return host;
        }

        /// <summary>
        /// The port stays in this process's configuration; the record is removed so that other
        /// programs started later read the configured port.
        /// </summary>
        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Galdevia\Collaboration", true))
            {
                key.DeleteValue("ServicePort", false);
            }
        }

        [Fact]
        public void ProxyReachesTheServiceAndMapsItsAnswers()
        {
            ServiceHost host = Host();
            try
            {
                Assert.True(Proxy.ServiceHeartbeat());
                ContactResponse contact = Proxy.GetContact("ann@example.com");
                Assert.Equal(ResponseCode.Success, contact.Status);
                Assert.Equal(new[] { "+442079460000" }, contact.BusinessNumbers);
                Assert.Equal(port.ToString(), Proxy.Configuration.ApplicationConfiguration.ServicePort);
                Assert.Equal(BrowserSettingsPanelStatus.HasDismissed, Proxy.GetBrowserSettingsPanelStatus(Proxy.ShowBrowserSettingsPanel("http://example.com", 1, 2, "IE")).Result);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void WithoutTheServiceAnswersReadAsFailures()
        {
            Assert.False(Proxy.ServiceHeartbeat());
            Assert.Equal(ResponseCode.Failure, Proxy.GetContact("ann@example.com").Status);
            Assert.Null(Proxy.Configuration.ApplicationConfiguration);
            Assert.Null(Proxy.UrlData("http://example.com"));
            Assert.Null(Proxy.ShowBrowserSettingsPanel("http://example.com", 1, 2, "IE"));
        }

        [Fact]
        public void MonitorReportsTheServiceRunning()
        {
            ServiceHost host = Host();
            var reported = new System.Threading.ManualResetEventSlim();
            bool running = false;
            Monitor.ServiceHeartbeatHandler handler = (sender, e) => { running = e.ServiceRunning; reported.Set(); };
            Monitor.ServiceHeartbeat += handler;
            try
            {
                Assert.True(reported.Wait(TimeSpan.FromSeconds(15)));
                Assert.True(running);
            }
            finally
            {
                Monitor.ServiceHeartbeat -= handler;
                host.Close();
            }
        }
    }
}
