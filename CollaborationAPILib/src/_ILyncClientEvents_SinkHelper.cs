/*
 * Receives Lync client callbacks through _ILyncClientEvents and sends each of its seven callback
 * methods to its own public delegate field, passing the source and event data unchanged.
 * OnStateChanged takes a Client source, while the other six take a LyncClient. Setting one field
 * to null stops forwarding for that event only, and the other callbacks keep working.
 */
namespace CollaborationAPILib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// TypeLibTypeFlags.FHidden marks the type as hidden, so type browsers do not list it; it does
    /// not change how the callbacks run.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ILyncClientEvents_SinkHelper : _ILyncClientEvents {
        
        public _ILyncClientEvents_OnStateChangedEventHandler m_OnStateChangedDelegate;
        
        public _ILyncClientEvents_OnNotificationReceivedEventHandler m_OnNotificationReceivedDelegate;
        
        /// <summary>
        /// Each callback has its own field. This one is invoked only by OnCredentialRequested. The
        /// two delegator fields below are each invoked by their matching Added or Removed method,
        /// even though both use DelegatorClientCollectionEventData.
        /// </summary>
        public _ILyncClientEvents_OnCredentialRequestedEventHandler m_OnCredentialRequestedDelegate;
        
        public _ILyncClientEvents_OnSignInDelayedEventHandler m_OnSignInDelayedDelegate;
        
        public _ILyncClientEvents_OnCapabilitiesChangedEventHandler m_OnCapabilitiesChangedDelegate;
        
        public _ILyncClientEvents_OnDelegatorClientAddedEventHandler m_OnDelegatorClientAddedDelegate;
        
        public _ILyncClientEvents_OnDelegatorClientRemovedEventHandler m_OnDelegatorClientRemovedDelegate;
        public int m_dwCookie;
        
        /// <summary>
        /// The source here is a Client rather than a LyncClient, so a handler stored in this field
        /// receives a different source type from the other six fields.
        /// </summary>
        public void OnStateChanged(Client source, ClientStateChangedEventData eventData) {
            if ((this.m_OnStateChangedDelegate != null)) {
                this.m_OnStateChangedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnNotificationReceived(LyncClient source, LyncClientNotificationReceivedEventData eventData) {
            if ((this.m_OnNotificationReceivedDelegate != null)) {
                this.m_OnNotificationReceivedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnCredentialRequested(LyncClient source, CredentialRequestedEventData eventData) {
            if ((this.m_OnCredentialRequestedDelegate != null)) {
                this.m_OnCredentialRequestedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnSignInDelayed(LyncClient source, SignInDelayedEventData eventData) {
            if ((this.m_OnSignInDelayedDelegate != null)) {
                this.m_OnSignInDelayedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnCapabilitiesChanged(LyncClient source, PreferredCapabilitiesChangedEventData eventData) {
            if ((this.m_OnCapabilitiesChangedDelegate != null)) {
                this.m_OnCapabilitiesChangedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnDelegatorClientAdded(LyncClient source, DelegatorClientCollectionEventData eventData) {
            if ((this.m_OnDelegatorClientAddedDelegate != null)) {
                this.m_OnDelegatorClientAddedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnDelegatorClientRemoved(LyncClient source, DelegatorClientCollectionEventData eventData) {
            if ((this.m_OnDelegatorClientRemovedDelegate != null)) {
                this.m_OnDelegatorClientRemovedDelegate(source, eventData);
                return;
            }
        }

        internal _ILyncClientEvents_SinkHelper() {
            // Every delegate starts null and m_dwCookie starts at 0, so all seven callbacks are
            // received and dropped until outside code assigns delegates.
            this.m_dwCookie = 0;
            this.m_OnStateChangedDelegate = null;
            this.m_OnNotificationReceivedDelegate = null;
            this.m_OnCredentialRequestedDelegate = null;
            this.m_OnSignInDelayedDelegate = null;
            this.m_OnCapabilitiesChangedDelegate = null;
            this.m_OnDelegatorClientAddedDelegate = null;
            this.m_OnDelegatorClientRemovedDelegate = null;
        }
    }
}
