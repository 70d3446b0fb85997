/*
 * Tests Proxy against CollaborationService hosted at the port the configuration gives. With the
 * service up, its answers come back mapped into response objects. With no service, every call
 * returns a failure value or null. Monitor raises its heartbeat event once the service runs. Each
 * test that hosts the service closes it in finally, so the test without a service finds nothing
 * listening.
 */
using System;
using System.Collections.Generic;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.ClientProxy;
using Shared.Tests;
using Xunit;

namespace Collaboration.Tests
{
    public class ProxyTests
    {
        // The service's port, made the configuration's before the proxy first reads it.
        private readonly int port = CollaborationService.Port;

        /// <summary>
        /// Hosts the service as the collaboration WCF server does: its SOAP endpoint under "/ws/"
        /// of the address the configuration gives for the service's port.
        /// </summary>
        private CollaborationService Host()
        {
            // The configured server URL must already name this port, otherwise the proxy would
            // call elsewhere.
            Assert.Contains(":" + port + "/", ApplicationConfigurationManager.Instance.WCFServerLocalURL);
            return CollaborationService.Start();
        }

        [Fact]
        public void ProxyReachesTheServiceAndMapsItsAnswers()
        {
            CollaborationService service = Host();
            service.ContactAnswer = email => new ContactResponse { Status = ResponseCode.Success, BusinessNumbers = new List<string> { "+442079460000" }, MobileNumbers = new List<string>() };
            service.PanelStatusAnswer = polls => BrowserSettingsPanelStatus.HasDismissed;
            try
            {
                // Each call here goes through the proxy to the hosted service.
                Assert.True(Proxy.ServiceHeartbeat());
                ContactResponse contact = Proxy.GetContact("ann@example.com");
                Assert.Equal(ResponseCode.Success, contact.Status);
                Assert.Equal(new[] { "+442079460000" }, contact.BusinessNumbers);
                // The configuration read through the proxy carries the service port as a string.
                Assert.Equal(port.ToString(), Proxy.Configuration.ApplicationConfiguration.ServicePort);
                // The panel handle from ShowBrowserSettingsPanel is passed straight to
                // GetBrowserSettingsPanelStatus, whose Result is the service's answer.
                Assert.Equal(BrowserSettingsPanelStatus.HasDismissed, Proxy.GetBrowserSettingsPanelStatus(Proxy.ShowBrowserSettingsPanel("http://example.com", 1, 2, "IE")).Result);
            }
            finally
            {
                service.Close();
            }
        }

        [Fact]
        public void WithoutTheServiceAnswersReadAsFailures()
        {
            // With nothing listening, the heartbeat is false, the contact gets a Failure status,
            // and the other calls return null instead of throwing.
            Assert.False(Proxy.ServiceHeartbeat());
            Assert.Equal(ResponseCode.Failure, Proxy.GetContact("ann@example.com").Status);
            Assert.Null(Proxy.Configuration.ApplicationConfiguration);
            Assert.Null(Proxy.UrlData("http://example.com"));
            Assert.Null(Proxy.ShowBrowserSettingsPanel("http://example.com", 1, 2, "IE"));
        }

        [Fact]
        public void MonitorReportsTheServiceRunning()
        {
            CollaborationService service = Host();
            var reported = new System.Threading.ManualResetEventSlim();
            bool running = false;
            // Records the first reported running state and releases the wait.
            Monitor.ServiceHeartbeatHandler handler = (sender, e) => { running = e.ServiceRunning; reported.Set(); };
            Monitor.ServiceHeartbeat += handler;
            try
            {
                // Allows up to 15 seconds for the monitor's first heartbeat report.
                Assert.True(reported.Wait(TimeSpan.FromSeconds(15)));
                Assert.True(running);
            }
            finally
            {
                // The handler is removed before the service closes, so a later report cannot reach
                // this test.
                Monitor.ServiceHeartbeat -= handler;
                service.Close();
            }
        }
    }
}
