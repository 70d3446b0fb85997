/*
 * Receives the five instant-message modality notifications declared by
 * _IInstantMessageModalityEvents, including incoming messages and typing changes, and forwards
 * each one unchanged to a matching public delegate field. A handler is attached by assigning that
 * field, and any event whose field is null is dropped with nothing reported back. As with the
 * audio-video sink, COM gets no generated class interface for this type and type-library browsers
 * hide it.
 */
namespace CollaborationAPILib
{
    /// <summary>
    ///   This sink helper is provided to simplify event handling. 
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IInstantMessageModalityEvents_SinkHelper : _IInstantMessageModalityEvents
    {
        /// <summary>
        /// Each field is checked when its event fires, so replacing it redirects later
        /// notifications.
        /// </summary>
        public _IInstantMessageModalityEvents_OnModalityStateChangedEventHandler m_OnModalityStateChangedDelegate;
        
        public _IInstantMessageModalityEvents_OnInstantMessagePropertyChangedEventHandler m_OnInstantMessagePropertyChangedDelegate;
        
        public _IInstantMessageModalityEvents_OnInstantMessageReceivedEventHandler m_OnInstantMessageReceivedDelegate;
        
        public _IInstantMessageModalityEvents_OnIsTypingChangedEventHandler m_OnIsTypingChangedDelegate;
        
        public _IInstantMessageModalityEvents_OnActionAvailabilityChangedEventHandler m_OnActionAvailabilityChangedDelegate;
        
        /// <summary>
        /// Set to 0 by the constructor; this class never reads or updates it.
        /// </summary>
        public int m_dwCookie;

        public void OnModalityStateChanged(CollaborationAPILib.Modality source, CollaborationAPILib.ModalityStateChangedEventData eventData)
        {
            if ((this.m_OnModalityStateChangedDelegate != null))
            {
                this.m_OnModalityStateChangedDelegate(source, eventData);
                return;
            }
        }

        public void OnInstantMessagePropertyChanged(CollaborationAPILib.InstantMessageModality source, CollaborationAPILib.ModalityPropertyChangedEventData eventData)
        {
            if ((this.m_OnInstantMessagePropertyChangedDelegate != null))
            {
                this.m_OnInstantMessagePropertyChangedDelegate(source, eventData);
                return;
            }
        }

        /// <summary>
        /// For example, with only m_OnIsTypingChangedDelegate assigned, an incoming message reaches
        /// this method and returns without effect, while a typing change reaches the handler.
        /// </summary>
        public void OnInstantMessageReceived(CollaborationAPILib.InstantMessageModality source, CollaborationAPILib.MessageSentEventData eventData)
        {
            if ((this.m_OnInstantMessageReceivedDelegate != null))
            {
                this.m_OnInstantMessageReceivedDelegate(source, eventData);
                return;
            }
        }

        public void OnIsTypingChanged(CollaborationAPILib.InstantMessageModality source, CollaborationAPILib.IsTypingChangedEventData eventData)
        {
            if ((this.m_OnIsTypingChangedDelegate != null))
            {
                this.m_OnIsTypingChangedDelegate(source, eventData);
                return;
            }
        }

        /// <summary>
        /// Takes the base Modality as its source, like OnModalityStateChanged, whereas the three
        /// other methods receive an InstantMessageModality.
        /// </summary>
        public void OnActionAvailabilityChanged(CollaborationAPILib.Modality source, CollaborationAPILib.ModalityActionAvailabilityChangedEventData eventData)
        {
            if ((this.m_OnActionAvailabilityChangedDelegate != null))
            {
                this.m_OnActionAvailabilityChangedDelegate(source, eventData);
                return;
            }
        }
        /// <summary>
        /// Internal constructor, so only this assembly creates sinks. All five delegates start
        /// null, so every event is ignored until one is assigned.
        /// </summary>
        internal _IInstantMessageModalityEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnModalityStateChangedDelegate = null;
            this.m_OnInstantMessagePropertyChangedDelegate = null;
            this.m_OnInstantMessageReceivedDelegate = null;
            this.m_OnIsTypingChangedDelegate = null;
            this.m_OnActionAvailabilityChangedDelegate = null;
        }
    }
}
