/*
 * Receives the five audio-video modality notifications declared by _IAVModalityEvents and passes
 * each one to a matching public delegate field. This lets a handler be attached by assigning a
 * delegate instead of implementing the whole interface. Every method checks its own field and
 * invokes it with the unchanged source and event data, and a field left null makes that
 * notification a no-op. The class attributes keep COM from generating a class interface and hide
 * the type from type-library browsers.
 */
namespace CollaborationAPILib
{
    /// <summary>
    ///   This sink helper is provided to simplify event handling. 
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IAVModalityEvents_SinkHelper : _IAVModalityEvents
    {
        /// <summary>
        /// Each delegate field is read at the moment its event arrives, so assigning or clearing
        /// one takes effect for the next notification.
        /// </summary>
        public _IAVModalityEvents_OnModalityStateChangedEventHandler m_OnModalityStateChangedDelegate;
        
        public _IAVModalityEvents_OnAVModalityPropertyChangedEventHandler m_OnAVModalityPropertyChangedDelegate;
        
        public _IAVModalityEvents_OnIsContributingChangedEventHandler m_OnIsContributingChangedDelegate;
        
        public _IAVModalityEvents_OnStreamStateChangedEventHandler m_OnStreamStateChangedDelegate;
        
        public _IAVModalityEvents_OnActionAvailabilityChangedEventHandler m_OnActionAvailabilityChangedDelegate;
        
        /// <summary>
        /// Public int set to 0 by the constructor; nothing in this class reads or changes it
        /// afterwards.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// If the delegate throws, the exception leaves this method and goes to whatever raised the
        /// event. If several handlers are combined in the delegate, they run in the order they were
        /// added.
        /// </summary>
        public void OnModalityStateChanged(CollaborationAPILib.Modality source, CollaborationAPILib.ModalityStateChangedEventData eventData)
        {
            if ((this.m_OnModalityStateChangedDelegate != null))
            {
                this.m_OnModalityStateChangedDelegate(source, eventData);
                return;
            }
        }

        public void OnAVModalityPropertyChanged(CollaborationAPILib.AVModality source, CollaborationAPILib.ModalityPropertyChangedEventData eventData)
        {
            if ((this.m_OnAVModalityPropertyChangedDelegate != null))
            {
                this.m_OnAVModalityPropertyChangedDelegate(source, eventData);
                return;
            }
        }

        public void OnIsContributingChanged(CollaborationAPILib.AVModality source, CollaborationAPILib.IsContributingChangedEventData eventData)
        {
            if ((this.m_OnIsContributingChangedDelegate != null))
            {
                this.m_OnIsContributingChangedDelegate(source, eventData);
                return;
            }
        }

        public void OnStreamStateChanged(CollaborationAPILib.AVModality source, CollaborationAPILib.StreamStateChangedEventData eventData)
        {
            if ((this.m_OnStreamStateChangedDelegate != null))
            {
                this.m_OnStreamStateChangedDelegate(source, eventData);
                return;
            }
        }

        public void OnActionAvailabilityChanged(CollaborationAPILib.Modality source, CollaborationAPILib.ModalityActionAvailabilityChangedEventData eventData)
        {
            if ((this.m_OnActionAvailabilityChangedDelegate != null))
            {
                this.m_OnActionAvailabilityChangedDelegate(source, eventData);
                return;
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly can create a sink. Every field begins empty, so
        /// no notification reaches anyone until a delegate is assigned.
        /// </summary>
        internal _IAVModalityEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnModalityStateChangedDelegate = null;
            this.m_OnAVModalityPropertyChangedDelegate = null;
            this.m_OnIsContributingChangedDelegate = null;
            this.m_OnStreamStateChangedDelegate = null;
            this.m_OnActionAvailabilityChangedDelegate = null;
        }
    }
}
