/*
 * Receives contact change notifications through the _IContactEvents interface and hands each one
 * to a delegate kept in a public field. Each callback checks only its own field, and a null field
 * means the notification is ignored. The internal constructor starts every field empty, so nothing
 * is forwarded until code in this assembly assigns a delegate.
 */
#pragma warning disable 1591

namespace CollaborationAPILib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ClassInterfaceType.None stops COM interop from generating a class interface, so COM callers
    /// reach this object only through the event interface it implements. FHidden marks the type as
    /// hidden in type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IContactEvents_SinkHelper : CollaborationAPILib._IContactEvents
    {
        
        /// <summary>
        /// Integer cookie, set to zero by the constructor; no member of this class reads or changes
        /// it afterwards.
        /// </summary>
        public int m_dwCookie;
        
        public _IContactEvents_OnContactInformationChangedEventHandler m_OnContactInformationChangedDelegate;
        
        public _IContactEvents_OnSettingChangedEventHandler m_OnSettingChangedDelegate;
        
        public _IContactEvents_OnUriChangedEventHandler m_OnUriChangedDelegate;
        
        public void OnContactInformationChanged(CollaborationAPILib.Contact source, CollaborationAPILib.ContactInformationChangedEventData eventData)
        {
            // This null test keeps an unassigned handler harmless, because invoking a null
            // delegate would throw NullReferenceException back into the event source.
            if ((this.m_OnContactInformationChangedDelegate != null))
            {
                this.m_OnContactInformationChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        public void OnSettingChanged(CollaborationAPILib.Contact source, CollaborationAPILib.ContactSettingChangedEventData eventData)
        {
            if ((this.m_OnSettingChangedDelegate != null))
            {
                this.m_OnSettingChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        public void OnUriChanged(CollaborationAPILib.Contact source, CollaborationAPILib.UriChangedEventData eventData)
        {
            if ((this.m_OnUriChangedDelegate != null))
            {
                this.m_OnUriChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        internal _IContactEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnContactInformationChangedDelegate = null;
            this.m_OnSettingChangedDelegate = null;
            this.m_OnUriChangedDelegate = null;
        }
    }
}
