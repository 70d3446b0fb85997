/*
 * Receives frequent-contacts callbacks by implementing _IFrequentContactsEvents and passes each to
 * the matching public delegate field, which callers assign directly. A callback whose delegate is
 * null returns without doing anything. The three group events pass a Group, while the position
 * event passes the FrequentContacts object instead.
 */
using System.Runtime.InteropServices;

namespace CollaborationAPILib
{
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the implemented event interface and no generated
    /// class interface; FHidden keeps the type out of type library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IFrequentContactsEvents_SinkHelper : _IFrequentContactsEvents
    {
        #region Event Delegates
        /// <summary>
        /// Each field is the single target for one event, and null means that event is ignored;
        /// assigning a field replaces whatever handler it held before.
        /// </summary>
        public _IFrequentContactsEvents_OnNameChangedEventHandler               m_OnNameChangedDelegate;
        public _IFrequentContactsEvents_OnContactAddedEventHandler              m_OnContactAddedDelegate;
        public _IFrequentContactsEvents_OnContactRemovedEventHandler            m_OnContactRemovedDelegate;
        public _IFrequentContactsEvents_OnContactPositionChangedEventHandler    m_OnContactPositionChangedDelegate;
        #endregion Event Delegates

        /// <summary>
        /// Being internal, sinks can only be created inside this assembly, and every handler starts
        /// unset.
        /// </summary>
        internal _IFrequentContactsEvents_SinkHelper()
        {
            m_dwCookie = 0;
            
            m_OnNameChangedDelegate = null;
            m_OnContactAddedDelegate = null;
            m_OnContactRemovedDelegate = null;
            m_OnContactPositionChangedDelegate = null;
        }
        #region Event Sink Methods
        public void OnNameChanged(Group Group, GroupNameChangedEventData Data)
        {
            if (m_OnNameChangedDelegate != null)
                m_OnNameChangedDelegate(Group, Data);
        }
        public void OnContactAdded(Group Group, GroupMemberChangedEventData Data)
        {
            if (m_OnContactAddedDelegate != null)
                m_OnContactAddedDelegate(Group, Data);
        }
        public void OnContactRemoved(Group Group, GroupMemberChangedEventData Data)
        {
            if (m_OnContactRemovedDelegate != null)
                m_OnContactRemovedDelegate(Group, Data);
        }
        public void OnContactPositionChanged(FrequentContacts FrequentContacts, ContactPositionChangedEventData Data)
        {
            if (m_OnContactPositionChangedDelegate != null)
                m_OnContactPositionChangedDelegate(FrequentContacts, Data);
        }
        #endregion Event Sink Methods

        #region Public Variables
        /// <summary>
        /// Set to 0 by the constructor; this class never reads or changes it afterward.
        /// </summary>
        public int          m_dwCookie;
        #endregion Public Variables
    }
}
