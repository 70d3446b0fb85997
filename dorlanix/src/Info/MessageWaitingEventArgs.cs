/*
 * Event data with one read-only flag, fixed at construction, that tells handlers whether a message
 * is waiting.
 */
using System;

namespace dorlanix.Info
{
    public class MessageWaitingEventArgs : EventArgs
    {
        private bool isMessageWaiting;

        public bool IsMessageWaiting
        {
            get { return this.isMessageWaiting; }
        }

        public MessageWaitingEventArgs(bool isMessageWaiting)
        {
            this.isMessageWaiting = isMessageWaiting;
        }
    }
}
