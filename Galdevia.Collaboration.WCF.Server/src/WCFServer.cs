using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using log4net;
using Galdevia.Collaboration.Framework;
using System.ServiceModel.Web;
using Galdevia.Collaboration.ApplicationConfiguration;

namespace Galdevia.Collaboration.WCF.Server
{
    /// <summary>
    /// Summary description for WCFServer.
    /// </summary>
    public class WCFServer : IBootableComponent
    {
        /// <summary>
        /// The logger is bound to the declaring type, so entries from this class are filed under
        /// WCFServer.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ApplicationConfigurationManager AppConfig = ApplicationConfigurationManager.Instance;

        private ServiceHost serviceHost;
        private Type serviceType;
        private Type implementedContract;
        private string address;
                
        /// <summary>
        /// Creates an instance of the WCFServer class.
        /// </summary>
        /// <param name="contract">Interface type representing the operations the service implements.</param>
        /// <param name="behaviour">Type of the class the service will implement.</param>
        public WCFServer(Type contract, Type behaviour)
        {
            if (contract == null)
            {
                throw new ArgumentNullException("contract");
            }

            if (behaviour == null)
            {
                throw new ArgumentNullException("behaviour");
            }

            // Both types are kept and reused on every Initialise, so each rebuilt host gets the
            // same contract and implementation.
            serviceType = behaviour;
            implementedContract = contract;

            // Check configuration
            int port = AppConfig.BeginHttpPortRange;
            // The port is logged before and after selection so the logs show which branch chose
            // it.
            logger.DebugFormat("IsCitrixEnvironmentEnabled = {0}", VALTETIA.Common.ApplicationData.IsCitrixEnvironmentEnabled);
            // In Citrix env, Port range may be overriden
            if (VALTETIA.Common.ApplicationData.IsCitrixEnvironmentEnabled)
            {
                // In this mode the first free port in the configured range replaces the range
                // start, so several sessions on one machine can each get their own listener.
                port = VALTETIA.Common.IP_GlobalProperties.FindNextHttpAvailablePortInRange(AppConfig.BeginHttpPortRange, AppConfig.EndHttpPortRange);
            }
            logger.DebugFormat("WCF: port {0} assigned for local service", port);
            // The chosen port is written back to configuration before reading the URL, because
            // WCFServerLocalURL is expected to reflect it.
            AppConfig.UpdateHttpServerPort(port);

            // The address is fixed here once, so a later port change takes effect only for a new
            // WCFServer.
            address = AppConfig.WCFServerLocalURL;
        }
                
        #region IBootableComponent members        
        /// <summary>
        /// Initialises the WCF Server.
        /// </summary>
        /// <returns>Whether initialisation was successful.</returns>
        public bool Initialise()
        {
            bool initialised = false;

            // If the service is already running close it and initialise an new one.
            if (Running())
            {
                // Any open host is closed first, so calling Initialise twice does not leave two
                // listeners on the same address.
                Shutdown();
            }

            // Only a malformed address is caught here; any other failure while building the host
            // propagates to the caller.
            try
            {
                // Ensure address is valid.
                Uri uri = new Uri(address);                               
                // Create a service host to listen. A plain host: the REST endpoint gets its web
                // behaviour below, which a web service host would also give the SOAP and MEX
                // endpoints under Mono, where they then fail to open.
                serviceHost = new ServiceHost(serviceType, new[] { uri });             

                // The SOAP endpoint lives under "/ws/", so its relative path does not clash with
                // the REST endpoint at the base address.
                var binding = new WSHttpBinding(SecurityMode.None);
                serviceHost.AddServiceEndpoint(implementedContract, binding, address + "/ws/");

                // Make Metadata available (in the sense of create multiple routes as required for MEX
                var smb = new ServiceMetadataBehavior();
                // With HttpGetEnabled, WSDL can also be fetched by HTTP GET on the base address,
                // alongside the MEX endpoint.
                smb.HttpGetEnabled = true;
                this.serviceHost.Description.Behaviors.Add(smb);
                this.serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexHttpBinding(), address + "/mex/");
              

                // Create a rest ful web server endpoint that clients can use to call service methods
                var webBinding = new System.ServiceModel.WebHttpBinding(WebHttpSecurityMode.None);
                // This is 20 × 1024 × 1024 = 20971520 characters, so large string payloads are not
                // rejected by the default reader quota.
                webBinding.ReaderQuotas.MaxStringContentLength = 20971520;
                // An empty relative address places the REST endpoint directly on the base URI.
                var endpoint = serviceHost.AddServiceEndpoint(implementedContract, webBinding, String.Empty);
                // add the specific Json net endpoint
                var webBehavior = new WebHttpBehavior();
                // Responses are always JSON, and automatic format selection is turned off so the
                // request cannot switch them to XML.
                webBehavior.DefaultOutgoingResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json;
                // With the wrapped body style, parameters and results are wrapped in an object
                // named after the operation.
                webBehavior.DefaultBodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Wrapped;
                webBehavior.AutomaticFormatSelectionEnabled = false;
                webBehavior.HelpEnabled = false;
                endpoint.Behaviors.Add(webBehavior);

                // disable exceptions going back to client
                var dbBehaviours = this.serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
                dbBehaviours.HttpHelpPageEnabled = false;
                // Clients receive generic faults and never see server exception details.
                dbBehaviours.IncludeExceptionDetailInFaults = false;         
                
                initialised = true;
            }                              
            catch (UriFormatException urie)
            {
                logger.Error("Base address for WCF Server threw exception when constructing Uri object.", urie);
            }

            return initialised;
        }


        /// <summary>
        /// Starts the WCF service.
        /// </summary>
        /// <returns>Whether the WCF service was started or not.</returns>
        public bool Start()
        {
            string failureDetail = null;
            bool started = false;
            try
            {
                // If Initialise has not succeeded, no host exists and Start returns false without
                // logging anything.
                if (serviceHost != null)
                {
                    serviceHost.Open();
                    started = true;
                }                
            }
            catch (AddressAlreadyInUseException e)
            {
                // This usually means another instance, or another process, already holds the port
                // and path.
                failureDetail = "The base address for the Collaboration WCF server is already in use, check that the service is not already running. Exception '" + e.Message + "'.";
            }
            catch (AddressAccessDeniedException e)
            {
                // Without a URL reservation for this address, a non-administrator process cannot
                // listen on it.
                failureDetail = "The process does not have sufficent access rights to start the server on the namespace. Exception is '" + e.Message + "'.";
            }
            catch (InvalidOperationException e)
            {
                failureDetail = e.Message;
            }
            catch (CommunicationObjectFaultedException e)
            {
                failureDetail = e.Message;
            }
            catch (TimeoutException e)
            {
                failureDetail = e.Message;
            }
            
            // Failures are logged and reported through the return value, so start-up exceptions
            // from these types never reach the caller.
            if (failureDetail != null)
            {
                logger.Error("Failed to start WCF Server with the exception '" + failureDetail + "'.");
            }                        

            return started;
        }

        /// <summary>
        /// Shuts down the WCF Service.
        /// </summary>
        public void Shutdown()
        {
            string failureDetail = null;

            try
            {
                if (serviceHost != null)
                {
                    serviceHost.Close();
                }
            }
            catch (InvalidOperationException e)
            {
                failureDetail = e.Message;
            }
            catch (CommunicationObjectFaultedException e)
            {
                failureDetail = e.Message;
            }
            catch (TimeoutException e)
            {
                failureDetail = e.Message;
            }
      
            // The host is dropped even if Close failed, because a closed or faulted host cannot be
            // opened again. Initialise must run before the next Start.
            serviceHost = null;
                        
            if (failureDetail != null)
            {
                logger.Error("Failed to stop WCF Server with the exception '" + failureDetail + "'.");
            }
        }


        /// <summary>
        /// Returns whether the WCF service is running.
        /// </summary>
        /// <returns><b>True</b> if the WCF service is running, otherwise <b>False</b>.</returns>
        public bool Running()
        {
            bool running = false;

            if (serviceHost != null)
            {
                // Created, opening, closing and faulted states all count as not running.
                running = (serviceHost.State == CommunicationState.Opened);
            }           

            return running;
        }

        #endregion IBootableComponent members
    }
}
