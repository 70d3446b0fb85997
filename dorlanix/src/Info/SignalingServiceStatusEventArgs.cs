/*
 * Event data with a single status flag set by the constructor, which subclasses can change through
 * the protected field.
 */
using System;

namespace dorlanix.Info
{
    public class SignalingServiceStatusEventArgs : EventArgs
    {
        protected bool status = true;

        public bool Status
        {
            get { return this.status; }
        }
        
        public SignalingServiceStatusEventArgs(bool status)
        {
            this.status = status;
        }
    }
}
