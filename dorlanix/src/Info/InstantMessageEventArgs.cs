/*
 * Event data that carries one instant message, fixed at construction, and a SuppressEcho flag that
 * handlers can set.
 */
using System;

namespace dorlanix.Info
{
    public class InstantMessageEventArgs : EventArgs
    {
        private InstantMessage message;
        // Contains the IM data.
        public InstantMessageEventArgs(InstantMessage message)
        {
            // A null message is rejected here, so the Message getter never returns null.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            this.message = message;
        }

        // Get the IM message.
        public InstantMessage Message
        {
            get
            {
                return message;
            }
        }

        // Get or set 'SuppressEcho'.
        public bool SuppressEcho { get; set; }
    }
}
