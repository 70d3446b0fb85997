/*
 * Event data holding two independent flags fixed at construction: whether the endpoint finished
 * initializing and whether it is logged in. A handler can therefore tell an initialized but
 * logged-out endpoint apart.
 */
using System;

namespace dorlanix.Info
{
    public class EndpointInitializedEventArgs : EventArgs
    {
        private bool isInitialized;

        private bool isLoggedIn;

        public bool IsInitialized
        {
            get { return this.isInitialized; }
        }

        public bool IsLoggedIn
        {
            get { return this.isLoggedIn; }
        }

        public EndpointInitializedEventArgs(bool isInitialized, bool isLoggedIn)
        {
            this.isInitialized = isInitialized;

            this.isLoggedIn = isLoggedIn;
        }
    }
}
