/*
 * Event data for a logoff result, pairing a LogoffState with the ReturnCode kept by the
 * EndpointStatusEventArgs base. The constructor always overwrites the LogoffFailed field default.
 */
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class LogoffStatusEventArgs : EndpointStatusEventArgs
    {
        private LogoffState logoffState = LogoffState.LogoffFailed;

        public LogoffState LogoffState
        {
            get { return this.logoffState; }
        }
        
        public LogoffStatusEventArgs(LogoffState logoffState, ReturnCode statusCode) : base(statusCode)
        {
            this.logoffState = logoffState;
        }
    }
}
