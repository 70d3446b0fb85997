/*
 * Receives participant event callbacks through the _IParticipantEvents interface and forwards each
 * one to its matching delegate field, doing nothing when that field is null.
 */
using System.Runtime.InteropServices;

namespace CollaborationAPILib
{
    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated, so COM callers see this
    /// object only through the interfaces it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IParticipantEvents_SinkHelper : _IParticipantEvents
    {
        /// <summary>
        /// These fields are public so other code can assign handlers directly; each call below
        /// invokes whatever delegate is stored at that moment.
        /// </summary>
        public _IParticipantEvents_OnPropertyChangedEventHandler m_OnPropertyChangedDelegate;
        public _IParticipantEvents_OnIsMutedChangedEventHandler m_OnIsMutedChangedDelegate;
        public _IParticipantEvents_OnActionAvailabilityChangedEventHandler m_OnActionAvailabilityChangedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// Being internal, instances can only be created within this assembly, and every handler
        /// starts null, so events are ignored until one is assigned.
        /// </summary>
        internal _IParticipantEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnPropertyChangedDelegate = null;
            m_OnIsMutedChangedDelegate = null;
            m_OnActionAvailabilityChangedDelegate = null;
        }

        #region _IParticipantEvents Members

        public void OnPropertyChanged(Participant source, ParticipantPropertyChangedEventData eventData)
        {
            // Without this check, an event arriving before a handler is set would throw a
            // NullReferenceException.
            if (m_OnPropertyChangedDelegate != null)
            {
                m_OnPropertyChangedDelegate(source, eventData);
            }
        }

        public void OnIsMutedChanged(Participant source, MutedChangedEventData eventData)
        {
            if (m_OnIsMutedChangedDelegate != null)
            {
                m_OnIsMutedChangedDelegate(source, eventData);
            }
        }

        public void OnActionAvailabilityChanged(Participant source, ParticipantActionAvailabilityChangedEventData eventData)
        {
            if (m_OnActionAvailabilityChangedDelegate != null)
            {
                m_OnActionAvailabilityChangedDelegate(source, eventData);
            }
        }

        #endregion
    }
}
