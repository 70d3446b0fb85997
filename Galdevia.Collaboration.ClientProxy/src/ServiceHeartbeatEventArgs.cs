using System;

namespace Galdevia.Collaboration.ClientProxy
{
    /// <summary>
    /// Carries the result of one service heartbeat to Monitor.ServiceHeartbeat handlers.
    /// </summary>
    public class ServiceHeartbeatEventArgs : EventArgs
    {
        public ServiceHeartbeatEventArgs(bool serviceRunning)
        {
            ServiceRunning = serviceRunning;
        }

        public bool ServiceRunning { get; private set; }
    }
}
