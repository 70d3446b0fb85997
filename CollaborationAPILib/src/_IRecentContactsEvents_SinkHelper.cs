/*
 * Receives recent-contacts callbacks through _IRecentContactsEvents and hands each to its delegate
 * field, which callers set directly. It follows the frequent-contacts sink but has no
 * position-changed event, and callbacks with no delegate assigned return without effect.
 */
using System.Runtime.InteropServices;

namespace CollaborationAPILib
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IRecentContactsEvents_SinkHelper : _IRecentContactsEvents
    {
        #region Event Delegates
        public _IRecentContactsEvents_OnNameChangedEventHandler     m_OnNameChangedDelegate;
        public _IRecentContactsEvents_OnContactAddedEventHandler    m_OnContactAddedDelegate;
        public _IRecentContactsEvents_OnContactRemovedEventHandler  m_OnContactRemovedDelegate;
        #endregion Event Delegates

        internal _IRecentContactsEvents_SinkHelper()
        {
            m_dwCookie = 0;
            
            m_OnNameChangedDelegate = null;
            m_OnContactAddedDelegate = null;
            m_OnContactRemovedDelegate = null;
        }
        #region Event Sink Methods
        /// <summary>
        /// The field is read when the callback arrives, so a handler assigned after the sink is
        /// created still gets later name-change events.
        /// </summary>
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
        #endregion Event Sink Methods

        #region Public Variables
        /// <summary>
        /// Set to 0 by the constructor; nothing in this class reads or updates it afterward.
        /// </summary>
        public int          m_dwCookie;
        #endregion Public Variables
    }
}
