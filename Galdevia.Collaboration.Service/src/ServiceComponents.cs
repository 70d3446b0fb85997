using System.Collections.Generic;
using System.Reflection;
using Galdevia.Collaboration.BusinessLogic;
using Galdevia.Collaboration.COM.Server;
using Galdevia.Collaboration.Framework;
using Galdevia.Collaboration.Framework.Enums;
using Galdevia.Collaboration.IM.Provider;
using Galdevia.Collaboration.WCF.Server;
using log4net;
using VALTETIA.Common;

namespace Galdevia.Collaboration.Service
{
    /// <summary>
    /// The components the service owns: its providers, the local WCF server its clients call, and
    /// the Office integration COM server, advertised as the IM provider when setup enabled custom IM
    /// providers. Start boots them in that order; Shutdown stops them in reverse.
    /// </summary>
    public class ServiceComponents
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly List<IBootableComponent> components;

        public ServiceComponents()
        {
            IBootableComponent comServer = new GaldeviaOfficeIntegration();
            components = new List<IBootableComponent>
            {
                ServiceProviders.Instance,
                new WCFServer(typeof(Galdevia.Collaboration.ClientProxy.CollaborationProxy.Collaboration), typeof(CollaborationService)),
                ApplicationData.EnableCustomIMProviders ? new IMProvider(comServer) : comServer
            };
        }

        /// <summary>
        /// Returns false when a component failed to boot; the others run all the same.
        /// </summary>
        public bool Start()
        {
            bool started = true;
            foreach (IBootableComponent component in components)
            {
                if (!(component.Initialise() && component.Start()))
                {
                    logger.ErrorFormat("{0} failed to start.", component.GetType().Name);
                    started = false;
                }
            }

            return started;
        }

        public void Shutdown()
        {
            for (int i = components.Count - 1; i >= 0; i--)
            {
                components[i].Shutdown();
            }
        }

        /// <summary>
        /// Idle, unless the directory provider cannot reach the directory.
        /// </summary>
        public ApplicationState State
        {
            get
            {
                IDirectoryServicesProvider directory = ServiceProviders.Instance.DirectoryServicesProvider;
                return directory == null || directory.DirectoryServiceConnectionState == DirectoryServiceConnectionState.OK ? ApplicationState.idle : ApplicationState.noActiveDirectoryConnection;
            }
        }
    }
}
