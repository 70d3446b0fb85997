/*
 * Three COM event sink classes, each implementing one events interface: the window, manager and
 * conversation events. Every interface method forwards its source and event data to a matching
 * public delegate field, or returns at once when that field is null. Each event is therefore
 * delivered only if something has stored a handler in the field first. Each class also holds an
 * integer cookie that starts at zero and that nothing in these classes reads or changes
 * afterwards.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CollaborationAPILib
{
    /// <summary>
    /// ClassInterfaceType.None exposes no class interface to COM, so COM callers reach this object
    /// only through the events interface it implements; FHidden marks the type as hidden in
    /// type-library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConversationWindowEvents_SinkHelper : _IConversationWindowEvents
    {
        /// <summary>
        /// The delegate fields are public so that code outside the class can assign or combine
        /// handlers directly; a null field means the matching event is dropped.
        /// </summary>
        public _IConversationWindowEvents_OnNeedsSizeChangeEventHandler m_OnNeedsSizeChangeDelegate;

        public _IConversationWindowEvents_OnNeedsAttentionEventHandler m_OnNeedsAttentionDelegate;

        /// <summary>
        /// The cookie is kept beside the delegates for code outside this class to use; here it is
        /// only set to zero in the constructor.
        /// </summary>
        public int m_dwCookie;

        public void OnNeedsSizeChange(ConversationWindow source, ConversationWindowNeedsSizeChangeEventData eventData)
        {
            // Without this guard, an event with no subscriber would invoke a null delegate and
            // throw NullReferenceException inside the COM callback, which the caller would see as
            // a failed call.
            if (m_OnNeedsSizeChangeDelegate == null)
                return;
            m_OnNeedsSizeChangeDelegate(source, eventData);
        }

        public void OnNeedsAttention(ConversationWindow source, ConversationWindowNeedsAttentionEventData eventData)
        {
            if (m_OnNeedsAttentionDelegate == null)
                return;
            m_OnNeedsAttentionDelegate(source, eventData);
        }

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create a sink; the
        /// explicit assignments equal the field defaults, leaving every event unsubscribed with a
        /// zero cookie.
        /// </summary>
        internal _IConversationWindowEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnNeedsSizeChangeDelegate = null;
            m_OnNeedsAttentionDelegate = null;
        }
    }

    /// <summary>
    /// Same forwarding pattern as the window sink, covering three manager events: a conversation
    /// being added or removed, and summarizer state changes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConversationManagerEvents_SinkHelper : _IConversationManagerEvents
    {
        public _IConversationManagerEvents_OnConversationAddedEventHandler m_OnConversationAddedDelegate;

        public _IConversationManagerEvents_OnConversationRemovedEventHandler m_OnConversationRemovedDelegate;

        public _IConversationManagerEvents_OnSummarizerStatesChangedEventHandler m_OnSummarizerStatesChangedDelegate;

        public int m_dwCookie;

        /// <summary>
        /// The constructor starts with no handlers attached and a zero cookie, so manager events
        /// are ignored until a delegate is stored.
        /// </summary>
        internal _IConversationManagerEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnConversationAddedDelegate = null;
            m_OnConversationRemovedDelegate = null;
            m_OnSummarizerStatesChangedDelegate = null;
        }

        public void OnConversationAdded(ConversationManager source, ConversationManagerEventData eventData)
        {
            if (m_OnConversationAddedDelegate == null)
                return;
            m_OnConversationAddedDelegate(source, eventData);
        }

        /// <summary>
        /// Added and removed events share the ConversationManagerEventData type, so a single
        /// handler method could serve both fields if its signature matches each delegate type.
        /// </summary>
        public void OnConversationRemoved(ConversationManager source, ConversationManagerEventData eventData)
        {
            if (m_OnConversationRemovedDelegate == null)
                return;
            m_OnConversationRemovedDelegate(source, eventData);
        }

        /// <summary>
        /// The summarizer event carries its own SummarizerStatesChangedEventData rather than the
        /// shared manager data, so its handler has a different signature.
        /// </summary>
        public void OnSummarizerStatesChanged(ConversationManager source, SummarizerStatesChangedEventData eventData)
        {
            if (m_OnSummarizerStatesChangedDelegate == null)
                return;
            m_OnSummarizerStatesChangedDelegate(source, eventData);
        }
    }

    /// <summary>
    /// The per-conversation sink has twelve delegate fields, one per interface method. Each method
    /// forwards only to its own field, so setting one handler never causes another event to be
    /// delivered.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConversationEvents_SinkHelper : _IConversationEvents
    {
        public _IConversationEvents_OnStateChangedEventHandler m_OnStateChangedDelegate;

        public _IConversationEvents_OnPropertyChangedEventHandler m_OnPropertyChangedDelegate;

        public _IConversationEvents_OnParticipantAddedEventHandler m_OnParticipantAddedDelegate;

        public _IConversationEvents_OnParticipantRemovedEventHandler m_OnParticipantRemovedDelegate;

        public _IConversationEvents_OnActionAvailabilityChangedEventHandler m_OnActionAvailabilityChangedDelegate;

        public _IConversationEvents_OnConversationContextAddedEventHandler m_OnConversationContextAddedDelegate;

        public _IConversationEvents_OnConversationContextRemovedEventHandler m_OnConversationContextRemovedDelegate;

        public _IConversationEvents_OnConversationContextLinkClickedEventHandler m_OnConversationContextLinkClickedDelegate;

        public _IConversationEvents_OnInitialContextReceivedEventHandler m_OnInitialContextReceivedDelegate;

        public _IConversationEvents_OnInitialContextSentEventHandler m_OnInitialContextSentDelegate;

        public _IConversationEvents_OnContextDataReceivedEventHandler m_OnContextDataReceivedDelegate;

        public _IConversationEvents_OnContextDataSentEventHandler m_OnContextDataSentDelegate;

        /// <summary>
        /// The cookie has the same role as in the other sinks and likewise starts at zero.
        /// </summary>
        public int m_dwCookie;

        public void OnStateChanged(Conversation source, ConversationStateChangedEventData eventData)
        {
            if (m_OnStateChangedDelegate == null)
                return;
            m_OnStateChangedDelegate(source, eventData);
        }

        public void OnPropertyChanged(Conversation source, ConversationPropertyChangedEventData eventData)
        {
            if (m_OnPropertyChangedDelegate == null)
                return;
            m_OnPropertyChangedDelegate(source, eventData);
        }

        public void OnParticipantAdded(Conversation source, ParticipantCollectionChangedEventData eventData)
        {
            if (m_OnParticipantAddedDelegate == null)
                return;
            m_OnParticipantAddedDelegate(source, eventData);
        }

        public void OnParticipantRemoved(Conversation source, ParticipantCollectionChangedEventData eventData)
        {
            if (m_OnParticipantRemovedDelegate == null)
                return;
            m_OnParticipantRemovedDelegate(source, eventData);
        }

        public void OnActionAvailabilityChanged(Conversation source, ConversationActionAvailabilityEventData eventData)
        {
            if (m_OnActionAvailabilityChangedDelegate == null)
                return;
            m_OnActionAvailabilityChangedDelegate(source, eventData);
        }

        public void OnConversationContextAdded(Conversation source, ConversationContextCollectionEventData eventData)
        {
            if (m_OnConversationContextAddedDelegate == null)
                return;
            m_OnConversationContextAddedDelegate(source, eventData);
        }

        public void OnConversationContextRemoved(Conversation source, ConversationContextCollectionEventData eventData)
        {
            if (m_OnConversationContextRemovedDelegate == null)
                return;
            m_OnConversationContextRemovedDelegate(source, eventData);
        }

        /// <summary>
        /// A context link click arrives with InitialContextEventData, the same type used by the
        /// initial-context received and sent events, though each still goes to its own delegate
        /// field.
        /// </summary>
        public void OnConversationContextLinkClicked(Conversation source, InitialContextEventData eventData)
        {
            if (m_OnConversationContextLinkClickedDelegate == null)
                return;
            m_OnConversationContextLinkClickedDelegate(source, eventData);
        }

        public void OnInitialContextReceived(Conversation source, InitialContextEventData eventData)
        {
            if (m_OnInitialContextReceivedDelegate == null)
                return;
            m_OnInitialContextReceivedDelegate(source, eventData);
        }

        public void OnInitialContextSent(Conversation source, InitialContextEventData eventData)
        {
            if (m_OnInitialContextSentDelegate == null)
                return;
            m_OnInitialContextSentDelegate(source, eventData);
        }

        /// <summary>
        /// Context data received and sent both pass ContextEventData, so the direction is known
        /// only from which method, and which delegate, is invoked.
        /// </summary>
        public void OnContextDataReceived(Conversation source, ContextEventData eventData)
        {
            if (m_OnContextDataReceivedDelegate == null)
                return;
            m_OnContextDataReceivedDelegate(source, eventData);
        }

        public void OnContextDataSent(Conversation source, ContextEventData eventData)
        {
            if (m_OnContextDataSentDelegate == null)
                return;
            m_OnContextDataSentDelegate(source, eventData);
        }

        /// <summary>
        /// All twelve delegates start null, so no conversation event reaches a handler until its
        /// field is assigned.
        /// </summary>
        internal _IConversationEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnStateChangedDelegate = null;
            m_OnPropertyChangedDelegate = null;
            m_OnParticipantAddedDelegate = null;
            m_OnParticipantRemovedDelegate = null;
            m_OnActionAvailabilityChangedDelegate = null;
            m_OnConversationContextAddedDelegate = null;
            m_OnConversationContextRemovedDelegate = null;
            m_OnConversationContextLinkClickedDelegate = null;
            m_OnInitialContextReceivedDelegate = null;
            m_OnInitialContextSentDelegate = null;
            m_OnContextDataReceivedDelegate = null;
            m_OnContextDataSentDelegate = null;
        }
    }
}
