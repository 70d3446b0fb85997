using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Galdevia.Collaboration.Framework;
using log4net;

namespace Galdevia.Collaboration.COM.Server
{
    /// <summary>
    /// The class Office creates from the collaboration service when it looks for the IM provider:
    /// setup registers it (regasm, then LocalServer32 pointing at the service's executable), and the
    /// running service serves it. As a component, Start makes this process the class's server and
    /// Shutdown withdraws it.
    /// </summary>
    [ComVisible(true)]
    [Guid("C849D132-E849-43FE-AAC0-7FD56AE4735B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class GaldeviaOfficeIntegration : IBootableComponent
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private int cookie;

        public bool Initialise()
        {
            return true;
        }

        /// <summary>
        /// Registers the class object for out-of-process clients; false when COM refuses it.
        /// </summary>
        public bool Start()
        {
            try
            {
                cookie = new RegistrationServices().RegisterTypeForComClients(typeof(GaldeviaOfficeIntegration), RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
                return true;
            }
            catch (Exception e)
            {
                logger.Error("Failed to register the Office integration class object.", e);
                return false;
            }
        }

        public void Shutdown()
        {
            if (cookie != 0)
            {
                new RegistrationServices().UnregisterTypeForComClients(cookie);
                cookie = 0;
            }
        }
    }
}
