/*
 * Receives distribution-group notifications through _IDistributionGroupEvents and relays each of
 * its seven callbacks to a public delegate field of the same name. A callback does nothing when
 * its field is null. The first three callbacks report the source as a Group and share their
 * event-data types with the custom-group sink. The last four report a DistributionGroup and cover
 * expansion state, nested groups and the description. The internal constructor clears every field,
 * so only code in this assembly can create a sink and attach handlers.
 */
#pragma warning disable 1591

namespace CollaborationAPILib
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the event interface implemented below, and
    /// FHidden hides the type in type-library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IDistributionGroupEvents_SinkHelper : CollaborationAPILib._IDistributionGroupEvents
    {
        
        /// <summary>
        /// Integer cookie, zero after construction and not read or written by any other member of
        /// this class.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// These three handlers receive a Group source, even though the events come from a
        /// distribution group.
        /// </summary>
        public _IDistributionGroupEvents_OnNameChangedEventHandler m_OnNameChangedDelegate;
        
        public _IDistributionGroupEvents_OnContactAddedEventHandler m_OnContactAddedDelegate;
        
        public _IDistributionGroupEvents_OnContactRemovedEventHandler m_OnContactRemovedDelegate;
        
        /// <summary>
        /// The remaining four handlers receive the source typed as DistributionGroup, which gives
        /// them access to members specific to distribution groups.
        /// </summary>
        public _IDistributionGroupEvents_OnExpansionStateChangedEventHandler m_OnExpansionStateChangedDelegate;
        
        /// <summary>
        /// Nested-group added and removed share GroupCollectionChangedEventData, so the callback
        /// that fires is what tells them apart.
        /// </summary>
        public _IDistributionGroupEvents_OnNestedGroupAddedEventHandler m_OnNestedGroupAddedDelegate;
        
        public _IDistributionGroupEvents_OnNestedGroupRemovedEventHandler m_OnNestedGroupRemovedDelegate;
        
        public _IDistributionGroupEvents_OnDescriptionChangedEventHandler m_OnDescriptionChangedDelegate;
        
        /// <summary>
        /// Like every callback here, this forwards the source and event data unchanged. A multicast
        /// delegate calls its targets in order, and an exception from a target propagates to the
        /// event source.
        /// </summary>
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
        
        /// <summary>
        /// Unlike the group callbacks above, this one receives the distribution group itself as the
        /// source.
        /// </summary>
        public void OnExpansionStateChanged(CollaborationAPILib.DistributionGroup source, CollaborationAPILib.DistributionGroupExpansionStateChangedEventData eventData)
        {
            if ((this.m_OnExpansionStateChangedDelegate != null))
            {
                this.m_OnExpansionStateChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        /// <summary>
        /// Fires when a group is nested inside this distribution group and forwards to the matching
        /// delegate only if one has been assigned.
        /// </summary>
        public void OnNestedGroupAdded(CollaborationAPILib.DistributionGroup source, CollaborationAPILib.GroupCollectionChangedEventData eventData)
        {
            if ((this.m_OnNestedGroupAddedDelegate != null))
            {
                this.m_OnNestedGroupAddedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        public void OnNestedGroupRemoved(CollaborationAPILib.DistributionGroup source, CollaborationAPILib.GroupCollectionChangedEventData eventData)
        {
            if ((this.m_OnNestedGroupRemovedDelegate != null))
            {
                this.m_OnNestedGroupRemovedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        public void OnDescriptionChanged(CollaborationAPILib.DistributionGroup source, CollaborationAPILib.DescriptionChangedEventData eventData)
        {
            // Without this null test, a description change arriving before any handler is attached
            // would throw NullReferenceException into the event source.
            if ((this.m_OnDescriptionChangedDelegate != null))
            {
                this.m_OnDescriptionChangedDelegate(source, eventData);
            }
            else
            {
                return;
            }
        }
        
        internal _IDistributionGroupEvents_SinkHelper()
        {
            // Puts the cookie at zero and all seven delegates at null, so a fresh sink ignores
            // every notification.
            this.m_dwCookie = 0;
            this.m_OnNameChangedDelegate = null;
            this.m_OnContactAddedDelegate = null;
            this.m_OnContactRemovedDelegate = null;
            this.m_OnExpansionStateChangedDelegate = null;
            this.m_OnNestedGroupAddedDelegate = null;
            this.m_OnNestedGroupRemovedDelegate = null;
            this.m_OnDescriptionChangedDelegate = null;
        }
    }
}
