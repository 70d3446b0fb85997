/*
 * Connects .NET handlers for contact information, setting and URI changes to a COM connection
 * point, so the COM object's events reach those handlers. Each add_ method finds the connection
 * point through Init on first use, wraps the handler in its own sink helper, calls Advise and
 * stores the helper with its cookie in a shared list. Each remove_ method unadvises the first
 * helper holding an equal delegate and, if it was the last helper, releases the connection point.
 * The connection point and the list are set and cleared together: both are null before the first
 * add, after the last remove and after Dispose.
 */
namespace CollaborationAPILib {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Provides access to IContactEvents events.
    /// </summary>
    /// <preliminary/>
    internal sealed partial class _IContactEvents_EventProvider: _IContactEvents_Event, IDisposable {
        /// <summary>
        /// Holds the connection point container weakly, so this provider does not keep the COM
        /// object's wrapper alive; its target is read only in Init.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One sink helper per add call, each with one delegate set and the cookie from Advise;
        /// null whenever m_ConnectionPoint is null.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the event interface named by the GUID below and starts
        /// an empty helper list; the add_ methods call it only while m_ConnectionPoint is null. If
        /// the container has been collected, Target is null and the call throws, leaving both
        /// fields unchanged.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint;
            System.Guid rGuid = new System.Guid(0xb1c6ecc3, 0x1ea7, 0x495d, 0x93, 0x37, 0x02, 0xfe, 0x4f, 0xb7, 0x23, 0xf0);

            pConnectionPoint = null;
            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref rGuid, out pConnectionPoint);

            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnectionPoint;

            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every call opens a new, separate COM connection, so adding the same handler twice gives
        /// two helpers and two cookies, and two removes are needed.
        /// </summary>
        public void add_OnContactInformationChanged(_IContactEvents_OnContactInformationChangedEventHandler pDelegate) {
            _IContactEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            // The lock serializes adds, removes and Dispose on this provider, so Init runs once
            // and the list is never changed during a scan.
            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactEvents_SinkHelper();
                nConnectionCookie = 0;

                // Advise registers the helper as a sink with the COM object and returns the cookie
                // that Unadvise needs later; if it throws, the helper never enters the list.
                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnContactInformationChangedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Removes only the first helper whose OnContactInformationChanged delegate equals
        /// pDelegate; helpers added for other events have this field null and are skipped, and a
        /// handler that was never added changes nothing.
        /// </summary>
        public void remove_OnContactInformationChanged(_IContactEvents_OnContactInformationChangedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnContactInformationChangedDelegate != null) &&
                            (pEventSinkHelper.m_OnContactInformationChangedDelegate.Equals(pDelegate) == true)) {
                            // The count was read before RemoveAt, but the loop breaks right after
                            // the removal, so the shifted indices are never used.
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            // nSinkHelperCount is the count before this removal, so a value of 1
                            // means no helper remains for any of the three events. With one
                            // settings helper and one URI helper, removing the URI one sees 2 and
                            // keeps the connection; removing the settings one then sees 1 and
                            // releases it, and the next add runs Init again.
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
        public void add_OnSettingChanged(_IContactEvents_OnSettingChangedEventHandler pDelegate) {
            _IContactEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnSettingChangedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same search as the contact information remove, matched on the OnSettingChanged delegate;
        /// only the first equal helper is unadvised.
        /// </summary>
        public void remove_OnSettingChanged(_IContactEvents_OnSettingChangedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnSettingChangedDelegate != null) &&
                            (pEventSinkHelper.m_OnSettingChangedDelegate.Equals(pDelegate) == true)) {
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            // Releases the connection point only when this was the last helper of
                            // any event type.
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
        public void add_OnUriChanged(_IContactEvents_OnUriChangedEventHandler pDelegate) {
            _IContactEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnUriChangedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same search, matched on the OnUriChanged delegate; a handler added twice loses one of
        /// its two connections per call.
        /// </summary>
        public void remove_OnUriChanged(_IContactEvents_OnUriChangedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnUriChangedDelegate != null) &&
                            (pEventSinkHelper.m_OnUriChangedDelegate.Equals(pDelegate) == true)) {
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
        /// Only the container reference is stored; no COM call happens until the first add. The
        /// cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _IContactEvents_EventProvider(object pConnectionPointContainer) : base() {
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)pConnectionPointContainer, false);
        }
        /// <summary>
        /// Unadvises every sink and releases the connection point; SuppressFinalize follows.
        /// </summary>
        public void Dispose() {
            // Taking the lock keeps Dispose from running while an add or remove is changing the
            // list or the connection point.
            lock (this) {
                if (m_ConnectionPoint != null) {
                    // The list cannot be null here, because every path sets or clears it together
                    // with m_ConnectionPoint; every cookie is unadvised before the connection
                    // point itself is released.
                    foreach (_IContactEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            // Runs even when nothing was connected; a second Dispose finds m_ConnectionPoint null
            // and only repeats this call. A later add would run Init and connect again.
            GC.SuppressFinalize(this);
        }
    }
}
