using System.DirectoryServices;
using System.Reflection;

using log4net;

namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices {
    public interface ISystemDirectoryServicesAPI {
        System.DirectoryServices.ActiveDirectory.Domain ComputerDomain { get; }
    }

    internal class SystemDirectoryServicesAPI : ISystemDirectoryServicesAPI {

        public System.DirectoryServices.ActiveDirectory.Domain ComputerDomain {

            get {
                // The returned domain object is owned by the caller, who disposes it when done.
                var dom = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();

                // The domain name is logged only once per instance, after the first successful
                // lookup; a null domain leaves the flag unset so a later call logs again.
                if (!this.logged)
                    LogTheDomain(dom);

                return dom;
            }
        }

        private bool logged = false;
        private void LogTheDomain (System.DirectoryServices.ActiveDirectory.Domain dom) {

            if (dom == null) {
                logger.Debug ("DirectoryServicesProvider: Domain is null");
                return;
            }
            // get the domain name from the ComputerDomain property in the
            // System.DirectoryServices assembly that wraps Active Directory(AD)
            string dom_name = (dom.Name != null) ? dom.Name : "dom name is null";
            logger.DebugFormat("DirectoryServicesProvider: Name of domain: {0}", dom_name);
            logged = true;
        }
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    } // end class
}
