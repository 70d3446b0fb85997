using Galdevia.UCA.SparkManager;

using System;

namespace dorlanix.Info
{
    public class SessionStateChangedEventArgs : EventArgs
    {
        // Get event from.
        public string From { get; set; }

        // Get session state.
        public InstantMessageSessionState.TYPE State { get; set; }

        // Get session information.
        public InstantMessageSession Session { get; set; }

        // Contains session state data.
        public SessionStateChangedEventArgs(string from,
            InstantMessageSessionState.TYPE state,
            InstantMessageSession session)
        {
            // No argument is checked here, so From and Session may be null, and any handler can
            // change all three properties afterwards.
            From = from;
            State = state;
            Session = session;
        }
    }
}
