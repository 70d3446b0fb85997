using Galdevia.Collaboration.ApplicationInterface;
using log4net;
using System;
using System.Reflection;
using System.Threading;

namespace Galdevia.Collaboration.ClientProxy
{
    /// <summary>
    /// The Monitor class can be used by applications to receive notifications representing the Client Proxy Connection status.
    /// </summary>
    public class Monitor
    {
        /// <summary>
        /// Used as both the first delay and the period, so the first status report arrives about
        /// five seconds after the first subscriber registers and then every five seconds.
        /// </summary>
        private const int MonitorInterval = 5000; // 5 seconds
        private Timer monitorTimer;
        /// <summary>
        /// Static so every subscriber shares one invocation list; the single instance below owns
        /// the timer that raises it.
        /// </summary>
        private static ServiceHeartbeatHandler heartbeatStatusHandler;

        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created eagerly so the static event accessors always have an instance on which to start
        /// or stop the timer.
        /// </summary>
        private static Monitor instance = new Monitor();

        /// <summary>
        /// Register Event Handler for the Service Heartbeat event
        /// </summary>
        public static event ServiceHeartbeatHandler ServiceHeartbeat
        {
            add
            {
                heartbeatStatusHandler += value;
                // Re-checked after every add so the timer starts when the first handler arrives;
                // adding further handlers leaves the running timer alone.
                instance.CheckForMonitorRunning();
            }
            remove
            {
                heartbeatStatusHandler -= value;
                // Re-checked after every remove so the timer is disposed once the last handler is
                // gone.
                instance.CheckForMonitorRunning();
            }
        }

        /// <summary>
        /// Delegate for reporting client status to custom handler method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ServiceHeartbeatHandler(object sender, ServiceHeartbeatEventArgs e);

        private object monitorLock = new object();

        private Monitor()
        {
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. Holding the lock keeps ticks from overlapping
        /// each other and from a concurrent start or stop while the heartbeat request is in flight.
        /// </summary>
        private void CheckStatus(object stateInfo)
        {
            lock (monitorLock)
            {
                // Local copy so a remove on another thread between the null check and the call
                // cannot leave a null delegate to invoke.
                ServiceHeartbeatHandler handler = heartbeatStatusHandler;
                if (handler != null)
                    handler(this, new ServiceHeartbeatEventArgs(Proxy.ServiceHeartbeat()));
            }
        }

        /// <summary>
        /// Start or Stop the Monitor if the ServiceHeartbeatHandler is null
        /// </summary>
        private void CheckForMonitorRunning()
        {
            lock (monitorLock)
            {
                // A null delegate means the invocation list is empty.
                if (heartbeatStatusHandler == null)
                {
                    if (monitorTimer != null)
                    {
                        logger.Debug("There are no registered handlers. Stopping the monitor");
                        // dispose the monitor timer
                        monitorTimer.Dispose();
                        monitorTimer = null;
                    }
                }
                else
                {
                    // monitorTimer == null represents monitor is not running
                    if (monitorTimer == null)
                    {
                        logger.Debug("There are registered handlers. Starting the monitor");
                        // Due time and period are both MonitorInterval, so there is no immediate
                        // check at start.
                        monitorTimer = new Timer(this.CheckStatus, null, MonitorInterval, MonitorInterval);
                    }
                }
            }
        }
    }
}
