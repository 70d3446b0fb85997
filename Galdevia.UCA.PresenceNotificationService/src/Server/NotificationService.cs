using System;
using Galdevia.UCA.PresenceNotificationService.Contract.Directory;
using Galdevia.UCA.PresenceNotificationService.Contract.Interfaces;
using Galdevia.UCA.PresenceNotificationService.Contract.RegistryUtilities;

namespace Galdevia.UCA.PresenceNotificationService.Server
{
    /// <summary>
    /// The presence notification service the softphone client runs for the collaboration
    /// service: while it runs, the client's directory settings are published to the user's
    /// registry, where the collaboration service's directory provider reads them.
    /// </summary>
    public class NotificationService : INotificationService
    {
        private readonly IPresenceSubscription owner;
        private readonly DirectoryData directoryData;
        private readonly byte[] entropy;

        public NotificationService(IPresenceSubscription owner, DirectoryData directoryData, byte[] entropy)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
            this.directoryData = directoryData ?? new DirectoryData();
            this.entropy = entropy;
        }

        public void Start()
        {
            RegistryUtility.SetDirectoryData(directoryData, entropy);
        }

        /// <summary>
        /// The published settings stay, so the directory provider keeps its server after the
        /// client signs out.
        /// </summary>
        public void Stop()
        {
        }
    }
}
