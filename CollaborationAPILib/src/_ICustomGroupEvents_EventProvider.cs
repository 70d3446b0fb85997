/*
 * Connects .NET handlers for custom group name changes and for contacts being added or removed to
 * a COM connection point. The first add_ call runs Init to find the connection point; each add
 * then wraps its handler in a new sink helper, calls Advise and keeps the helper with its cookie
 * in one shared list. Each remove_ unadvises the first helper whose matching delegate equals the
 * argument and releases the connection point when that helper was the last one. Dispose unadvises
 * every helper left, and all operations lock on the instance.
 */
namespace CollaborationAPILib {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Provides access to ICustomGroupEvents events.
    /// </summary>
    /// <preliminary/>
    internal sealed partial class _ICustomGroupEvents_EventProvider: _ICustomGroupEvents_Event, IDisposable {
        /// <summary>
        /// Held weakly so the provider does not extend the container's lifetime; only Init
        /// dereferences it.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Helpers for all three events, one per add call; set and cleared together with
        /// m_ConnectionPoint.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Gets the connection point for the event interface named by the GUID below and starts an
        /// empty helper list; used only while m_ConnectionPoint is null. If the container is gone,
        /// Target is null and the call throws.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint;
            System.Guid rGuid = new System.Guid(0xf719ed75, 0xb7bd, 0x45d3, 0x90, 0x97, 0x25, 0x45, 0x09, 0x22, 0x6f, 0x20);

            pConnectionPoint = null;
            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref rGuid, out pConnectionPoint);

            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnectionPoint;

            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Never merges handlers: each call advises a fresh helper, so duplicate adds produce
        /// duplicate connections and need matching removes.
        /// </summary>
        public void add_OnNameChanged(_ICustomGroupEvents_OnNameChangedEventHandler pDelegate) {
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _ICustomGroupEvents_SinkHelper();
                nConnectionCookie = 0;

                // Advise returns the cookie that later identifies this connection to Unadvise; if
                // it throws, the helper is not added to the list.
                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnNameChangedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Matches on the OnNameChanged delegate only, so helpers for contact events, whose field
        /// is null, are passed over; unmatched or repeated removes change nothing.
        /// </summary>
        public void remove_OnNameChanged(_ICustomGroupEvents_OnNameChangedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_ICustomGroupEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnNameChangedDelegate != null) &&
                            (pEventSinkHelper.m_OnNameChangedDelegate.Equals(pDelegate) == true)) {
                            // RemoveAt shifts later entries, which is harmless because the loop
                            // breaks right after.
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            // Compares the count taken before removal: 1 means the last helper is
                            // gone. With a name helper and a contact helper, removing the name one
                            // sees 2 and keeps the connection; removing the contact one sees 1 and
                            // releases it, and a later add runs Init again.
                            if (nSinkHelperCount <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Advises a separate connection that carries only the contact added delegate.
        /// </summary>
        public void add_OnContactAdded(_ICustomGroupEvents_OnContactAddedEventHandler pDelegate) {
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _ICustomGroupEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnContactAddedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same first-match removal and release rule, matched on the OnContactAdded delegate.
        /// </summary>
        public void remove_OnContactAdded(_ICustomGroupEvents_OnContactAddedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_ICustomGroupEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnContactAddedDelegate != null) &&
                            (pEventSinkHelper.m_OnContactAddedDelegate.Equals(pDelegate) == true)) {
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            if (nSinkHelperCount <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Advises a separate connection that carries only the contact removed delegate.
        /// </summary>
        public void add_OnContactRemoved(_ICustomGroupEvents_OnContactRemovedEventHandler pDelegate) {
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _ICustomGroupEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnContactRemovedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same first-match removal and release rule, matched on the OnContactRemoved delegate.
        /// </summary>
        public void remove_OnContactRemoved(_ICustomGroupEvents_OnContactRemovedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _ICustomGroupEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_ICustomGroupEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnContactRemovedDelegate != null) &&
                            (pEventSinkHelper.m_OnContactRemovedDelegate.Equals(pDelegate) == true)) {
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            if (nSinkHelperCount <= 1) {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Stores the container and makes no COM call; the cast throws InvalidCastException if the
        /// object lacks IConnectionPointContainer.
        /// </summary>
        public _ICustomGroupEvents_EventProvider(object pConnectionPointContainer) : base() {
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)pConnectionPointContainer, false);
        }
        /// <summary>
        /// Unadvises every sink and releases the connection point; SuppressFinalize follows.
        /// </summary>
        public void Dispose() {
            // The lock keeps Dispose from overlapping an add or remove that is changing the shared
            // fields.
            lock (this) {
                if (m_ConnectionPoint != null) {
                    // The list is non-null here because every path sets or clears it together with
                    // m_ConnectionPoint; all cookies are unadvised before the connection point is
                    // released.
                    foreach (_ICustomGroupEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            // Runs even when nothing was connected; calling Dispose again only repeats this call,
            // and a later add reconnects through Init.
            GC.SuppressFinalize(this);
        }
    }
}
