/*
 * Receives channel callbacks through the _IChannelEvents interface and passes each one, with its
 * source and event data unchanged, to the delegate stored in the matching public field. The
 * internal constructor leaves both fields null, and outside code fills them in. A callback whose
 * field is still null does nothing.
 */
namespace CollaborationAPILib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented interface to COM, with no class
    /// interface of its own.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IChannelEvents_SinkHelper : _IChannelEvents {
        
        public _IChannelEvents_OnStateChangedEventHandler m_OnStateChangedDelegate;
        
        public _IChannelEvents_OnActionAvailabilityChangedEventHandler m_OnActionAvailabilityChangedDelegate;
        public int m_dwCookie;
        
        public void OnStateChanged(Channel source, ChannelStateChangedEventData eventData) {
            if ((this.m_OnStateChangedDelegate != null)) {
                this.m_OnStateChangedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnActionAvailabilityChanged(Channel source, ChannelActionAvailabilityEventData eventData) {
            if ((this.m_OnActionAvailabilityChangedDelegate != null)) {
                this.m_OnActionAvailabilityChangedDelegate(source, eventData);
                return;
            }
        }

        internal _IChannelEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnStateChangedDelegate = null;
            this.m_OnActionAvailabilityChangedDelegate = null;
        }
    }
}
