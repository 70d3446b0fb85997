/*
 * Receives custom-group notifications (name changed, contact added, contact removed) through
 * _ICustomGroupEvents and passes each one to a matching public delegate field. The notification is
 * ignored when that field is null. Fields start empty and must be assigned by code in this
 * assembly before anything is forwarded.
 */
#pragma warning disable 1591

namespace CollaborationAPILib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ClassInterfaceType.None leaves only the implemented event interface visible to COM, and
    /// FHidden hides the type from type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ICustomGroupEvents_SinkHelper : CollaborationAPILib._ICustomGroupEvents
    {
        
        public int m_dwCookie;
        
        /// <summary>
        /// Each delegate field serves the callback of the same name. If it holds several targets,
        /// they run in order, and an exception from any target ends the call and propagates to the
        /// event source.
        /// </summary>
        public _ICustomGroupEvents_OnNameChangedEventHandler m_OnNameChangedDelegate;
        
        public _ICustomGroupEvents_OnContactAddedEventHandler m_OnContactAddedDelegate;
        
        public _ICustomGroupEvents_OnContactRemovedEventHandler m_OnContactRemovedDelegate;
        
        public void OnNameChanged(CollaborationAPILib.Group source, CollaborationAPILib.GroupNameChangedEventData eventData)
        {
            if ((this.m_OnNameChangedDelegate != null))
            {
                this.m_OnNameChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        /// <summary>
        /// Added and removed both carry GroupMemberChangedEventData, so the direction of the change
        /// is known only from which callback fired.
        /// </summary>
        public void OnContactAdded(CollaborationAPILib.Group source, CollaborationAPILib.GroupMemberChangedEventData eventData)
        {
            if ((this.m_OnContactAddedDelegate != null))
            {
                this.m_OnContactAddedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        public void OnContactRemoved(CollaborationAPILib.Group source, CollaborationAPILib.GroupMemberChangedEventData eventData)
        {
            if ((this.m_OnContactRemovedDelegate != null))
            {
                this.m_OnContactRemovedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        internal _ICustomGroupEvents_SinkHelper()
        {
            // Sets the cookie to zero and every delegate to null, so a new sink forwards nothing
            // until handlers are assigned.
            this.m_dwCookie = 0;
            this.m_OnNameChangedDelegate = null;
            this.m_OnContactAddedDelegate = null;
            this.m_OnContactRemovedDelegate = null;
        }
    }
}
