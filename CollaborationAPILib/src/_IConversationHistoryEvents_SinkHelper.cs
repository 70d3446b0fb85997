/*
 * Relays conversation history callbacks from _IConversationHistoryEvents to three delegate fields,
 * one per callback, passing the source and event data through. The object starts with every
 * delegate null and m_dwCookie at 0. Outside code must set the fields before events arrive,
 * because a callback that finds its field null is not queued or replayed.
 */
namespace CollaborationAPILib {
    using System.Runtime.InteropServices;
    
    
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConversationHistoryEvents_SinkHelper : _IConversationHistoryEvents {
        
        public _IConversationHistoryEvents_OnHistoryItemAddedEventHandler m_OnHistoryItemAddedDelegate;
        
        public _IConversationHistoryEvents_OnPreviousHistoryRetrievalStateChangedEventHandler m_OnPreviousHistoryRetrievalStateChangedDelegate;
        
        public _IConversationHistoryEvents_OnHistoryActionAvailabilityChangedEventHandler m_OnHistoryActionAvailabilityChangedDelegate;
        /// <summary>
        /// This is kept for the code that creates this object; nothing in this class reads it after
        /// the constructor sets it to 0.
        /// </summary>
        public int m_dwCookie;
        
        public void OnHistoryItemAdded(ConversationHistory source, ConversationHistoryItemAddedEventData eventData) {
            // The null check makes an unsubscribed event a silent no-op rather than a
            // NullReferenceException. A combined delegate calls each of its handlers in turn, and
            // an exception thrown by a handler reaches the caller of this method.
            if ((this.m_OnHistoryItemAddedDelegate != null)) {
                this.m_OnHistoryItemAddedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnPreviousHistoryRetrievalStateChanged(ConversationHistory source, PreviousHistoryRetrievalStateChangedEventData eventData) {
            if ((this.m_OnPreviousHistoryRetrievalStateChangedDelegate != null)) {
                this.m_OnPreviousHistoryRetrievalStateChangedDelegate(source, eventData);
                return;
            }
        }
        
        public void OnHistoryActionAvailabilityChanged(ConversationHistory source, ConversationHistoryActionAvailabilityEventData eventData) {
            if ((this.m_OnHistoryActionAvailabilityChangedDelegate != null)) {
                this.m_OnHistoryActionAvailabilityChangedDelegate(source, eventData);
                return;
            }
        }

        internal _IConversationHistoryEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnHistoryItemAddedDelegate = null;
            this.m_OnPreviousHistoryRetrievalStateChangedDelegate = null;
            this.m_OnHistoryActionAvailabilityChangedDelegate = null;
        }
    }
}
