using System;
using System.Reflection;
using System.ServiceModel;

using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ClientProxy.CollaborationProxy;
using System.Xml;

using log4net;

namespace Galdevia.Collaboration.ClientProxy
{
    /// <summary>
    /// Provides access to the Client Proxy.
    /// </summary>
    public static class Proxy
    {
        private static string CollaborationHost;
        private static ILog logger;

        /// <summary>
        /// Runs once, before the first member of Proxy is used. If reading the configuration
        /// throws, the type fails to initialize and every later call on Proxy throws as well.
        /// </summary>
        static Proxy()
        {
            // WCFServerURLFormat is used as a format string whose {0} takes the service port;
            // "/ws/" is appended before formatting, the address the server gives its SOAP endpoint.
            CollaborationHost = ApplicationConfigurationManager.Instance.WCFServerURLFormat + "/ws/";
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            var host = string.Format(CollaborationHost, ApplicationConfigurationManager.Instance.Configuration.ServicePort);

            // No message or transport security. The string quota is 20971520 bytes (20 MiB). The
            // one-second open timeout makes an unreachable service fail fast, while sends may take
            // up to two minutes.
            WSHttpBinding binding = new WSHttpBinding(SecurityMode.None)
            {
                ReaderQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxStringContentLength = 20971520
                },
                OpenTimeout = TimeSpan.FromSeconds(1),
                SendTimeout = TimeSpan.FromMinutes(2),
                BypassProxyOnLocal = true,
                AllowCookies = false
            };

            EndpointAddress endpoint = new EndpointAddress(host);

            // One client instance is shared by every call in this class.
            CollaborationProxy = new CollaborationClient(binding, endpoint);
            logger.Info(string.Format("Created proxy for {0}.", host));
        }

        /// <summary>
        /// Gets or sets the collaboration proxy.
        /// </summary>
        /// <value>The collaboration proxy.</value>
        private static CollaborationProxy.Collaboration CollaborationProxy
        {
            get;
            set;
        }

        /// <summary>
        /// Makes the call.
        /// </summary>
        /// <param name="uri">URI receiving the call.</param>
        public static void MakeCall(string uri)
        {
            logger.DebugFormat("Proxy::MakeCall start - {0}", uri);
            // Returns at once; completion and errors surface only in the callback, where failures
            // are logged and never reach the caller. The uri also travels as the async state.
            CollaborationProxy.BeginMakeCall(uri, ar =>
            {
                try
                {
                    logger.DebugFormat("Proxy::MakeCall end - {0}", uri);
                    CollaborationProxy.EndMakeCall(ar);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("Make call failure ({0}).", uri), ex);
                }
            }, uri);
        }

        /// <summary>
        /// Shows the contact card.
        /// </summary>
        /// <param name="locationX">The X Coordinate</param>
        /// <param name="locationY">The Y Coordinate</param>
        /// <param name="elementWidth">The Element Width</param>
        /// <param name="elementHeight">The Element Height</param>
        /// <param name="textDirection">The Text Direction</param>
        /// <param name="uri">The uri to show or poll the contact card for</param>
        public static void ShowContactCard(string locationX, string locationY, string elementWidth, string elementHeight, string textDirection, string uri, string client, string originalNumber)
        {
            // Same pattern as MakeCall: the caller gets no result and no exception, and failures
            // appear only in the log.
            CollaborationProxy.BeginShowContactCard(locationX, locationY, elementWidth, elementHeight, textDirection, uri, client, originalNumber, ar =>
            {
                try
                {
                    CollaborationProxy.EndShowContactCard(ar);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("Show Contact Card failure ({0}).", uri), ex);
                }
            }, uri);
        }

        /// <summary>
        /// Hides the contact card.
        /// </summary>
        /// <param name="uri">THe uri to hide the contact card</param>
        public static void HideContactCard(string uri)
        {
            CollaborationProxy.BeginHideContactCard(uri, ar =>
            {
                try
                {
                    CollaborationProxy.EndHideContactCard(ar);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("Hide Contact Card failure ({0}).", uri), ex);
                }
            }, uri);
        }

        /// <summary>
        /// Get the application configuration.
        /// </summary>
        public static ConfigurationResponse Configuration
        {
            get
            {
                // On failure an empty ConfigurationResponse is returned rather than null, so
                // callers cannot tell a failure from an empty configuration except through the
                // log.
                ConfigurationResponse configuration = new ConfigurationResponse();

                try
                {
                    configuration = CollaborationProxy.Configuration();
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to obtain configuration", ex);
                }

                return configuration;
            }
        }

        /// <summary>
        /// Gets information used to populate a clickdial tokenized URL.
        /// </summary>
        /// <param name="pageUrl">Page URL.</param>
        public static UrlDataResponse UrlData(string pageUrl)
        {
            // Stays null if the call fails, so callers must check for null.
            UrlDataResponse data = null;

            try
            {
                data = CollaborationProxy.UrlData(pageUrl);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("UrlData Fetching failed ({0}).", pageUrl), ex);
            }

            return data;
        }

        /// <summary>
        /// Shows the browser settings panel.
        /// </summary>
        /// <param name="locationX">The location x.</param>
        /// <param name="locationY">The location y.</param>
        public static string ShowBrowserSettingsPanel(string url, int locationX, int locationY, string client)
        {
            // Null is returned when the panel call fails.
            string resultID = null;
            try
            {
                resultID = CollaborationProxy.ShowBrowserSettingsPanel(url, locationX, locationY, client);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Show Browser Settings Panel failure ({0}, {1}, {2}).", url, locationX, locationY), ex);
            }

            return resultID;
        }

        /// <summary>
        /// Gets the Browser Settings Panel status.
        /// </summary>
        /// <param name="pollingID">The polling ID</param>
        public static SettingsPanelResponse GetBrowserSettingsPanelStatus(string pollingID)
        {
            // Null is returned when the status call fails.
            SettingsPanelResponse settingsPanelResponse = null;
            try
            {
                settingsPanelResponse = CollaborationProxy.GetBrowserSettingsPanelStatus(pollingID);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Get Browser Settings Panel Status failure ({0}).", pollingID), ex);
            }

            return settingsPanelResponse;
        }

        /// <summary>
        /// Handles the service heart beat request
        /// </summary>
        /// <returns></returns>
        public static bool ServiceHeartbeat()
        {
            // Any exception, timeout or null response counts as disconnected; only
            // ResponseCode.Success yields true. The Monitor calls this on every tick.
            bool connectionStatus = false;
            try
            {
                ServerResponse serverResponse = CollaborationProxy.ServerInfo();
                connectionStatus = (serverResponse.Status == ResponseCode.Success) ? true : false;
            }
            catch (Exception ex)
            {
                logger.Error("Problem in Service Heart Beats: {0} ", ex);
            }

            return connectionStatus;
        }

        /// <summary>
        /// Returns Contact object that is linked to an email address.
        /// </summary>
        /// <param name="email">Email address of the contact</param>
        /// <returns>A ContactResponse DataContract</returns>
        public static ContactResponse GetContact(string email)
        {
            // On failure an empty ContactResponse is returned, and only the inner exception is
            // logged, at Debug level. That inner exception may be null.
            ContactResponse contactResponse = new ContactResponse();

            try
            {
                logger.InfoFormat("Proxy::GetContact for email: {0}", email);

                contactResponse = CollaborationProxy.GetContactData(email);
            }
            catch (Exception ex)
            {
                logger.DebugFormat("Proxy::GetContact, error {0}", ex.InnerException);
            }

            return contactResponse;
        }
    }
}
