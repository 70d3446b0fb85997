using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using Galdevia.Collaboration.Framework;
using log4net;

namespace Galdevia.Collaboration.BusinessLogic
{
    /// <summary>
    /// The service providers installed beside the service (Galdevia.Collaboration.ServiceProvider.*
    /// assemblies, exporting through MEF), and the one that serves each kind of request. Initialise
    /// composes them, Start initialises each, Shutdown shuts each down.
    /// </summary>
    public sealed class ServiceProviders : IBootableComponent
    {
        private const string ProviderFilePattern = "Galdevia.Collaboration.ServiceProvider.*.dll";

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly Lazy<ServiceProviders> instance = new Lazy<ServiceProviders>(() => new ServiceProviders());

        private CompositionContainer container;

        private ServiceProviders()
        {
            Providers = new List<ICollaborationServiceProvider>();
        }

        public static ServiceProviders Instance
        {
            get { return instance.Value; }
        }

        [ImportMany]
        public IEnumerable<ICollaborationServiceProvider> Providers { get; set; }

        [Import(AllowDefault = true)]
        public ICallProvider CallProvider { get; set; }

        [Import(AllowDefault = true)]
        public IConferenceCallProvider ConferenceCallProvider { get; set; }

        [Import(AllowDefault = true)]
        public IInstantMessageProvider InstantMessageProvider { get; set; }

        [Import(AllowDefault = true)]
        public IDirectoryServicesProvider DirectoryServicesProvider { get; set; }

        public bool Initialise()
        {
            // CodeBase is where the assembly was installed, also when the host runs a shadow copy.
            string folder = Path.GetDirectoryName(new Uri(typeof(ServiceProviders).Assembly.CodeBase).LocalPath);
            container = new CompositionContainer(new DirectoryCatalog(folder, ProviderFilePattern));
            container.ComposeParts(this);
            return true;
        }

        /// <summary>
        /// A provider that fails to start is logged; its requests then fail on their own.
        /// </summary>
        public bool Start()
        {
            foreach (ICollaborationServiceProvider provider in Providers)
            {
                try
                {
                    provider.Initialize();
                    logger.InfoFormat("Service provider {0} started.", provider.GetType().Name);
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("Service provider {0} failed to start.", provider.GetType().Name), e);
                }
            }

            return true;
        }

        public void Shutdown()
        {
            foreach (ICollaborationServiceProvider provider in Providers)
            {
                provider.Shutdown();
            }

            if (container != null)
            {
                container.Dispose();
                container = null;
            }
        }
    }
}
