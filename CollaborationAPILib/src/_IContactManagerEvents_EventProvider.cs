/*
 * Connects .NET handlers for group added, group removed and search provider state changes to a COM
 * connection point. An add_ method calls Init on first use to find the connection point, gives the
 * handler its own sink helper, calls Advise and stores the helper with its cookie in a shared
 * list. A remove_ method unadvises the first helper holding an equal delegate and releases the
 * connection point once the list would be empty. Dispose unadvises whatever remains, and every
 * operation locks on the instance.
 */
namespace CollaborationAPILib {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Provides access to IContactManagerEvents events.
    /// </summary>
    /// <preliminary/>
    internal sealed partial class _IContactManagerEvents_EventProvider: _IContactManagerEvents_Event, IDisposable {
        /// <summary>
        /// A weak reference, so the provider does not keep the container's wrapper alive; it is
        /// read only by Init.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Sink helpers for all three events together, one per add call; null exactly when
        /// m_ConnectionPoint is null.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point of the event interface named by the GUID
        /// below and creates an empty helper list. If the container has been collected, Target is
        /// null and the call throws before either field is set.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint;
            System.Guid rGuid = new System.Guid(0x50d86ee2, 0x288f, 0x44f5, 0x81, 0x44, 0x69, 0xf6, 0xe3, 0xb2, 0x4b, 0x90);

            pConnectionPoint = null;
            ((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref rGuid, out pConnectionPoint);

            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnectionPoint;

            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call makes its own COM connection, so one handler added twice receives each event
        /// twice until it is removed twice.
        /// </summary>
        public void add_OnGroupAdded(_IContactManagerEvents_OnGroupAddedEventHandler pDelegate) {
            _IContactManagerEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            // The lock makes the null check, Init and the list change one step relative to other
            // adds, removes and Dispose.
            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactManagerEvents_SinkHelper();
                nConnectionCookie = 0;

                // The cookie returned by Advise is the only key Unadvise accepts, so it is stored
                // on the helper before the helper joins the list.
                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnGroupAddedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Scans for the first helper whose OnGroupAdded delegate equals pDelegate; helpers for
        /// other events hold null in this field and are skipped. A list that is null or has no
        /// match leaves everything as it was.
        /// </summary>
        public void remove_OnGroupAdded(_IContactManagerEvents_OnGroupAddedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactManagerEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactManagerEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnGroupAddedDelegate != null) &&
                            (pEventSinkHelper.m_OnGroupAddedDelegate.Equals(pDelegate) == true)) {
                            // The loop stops right after this removal, so indices shifted by
                            // RemoveAt are never read.
                            m_aEventSinkHelpers.RemoveAt(nSinkHelper);
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                            // The count was taken before the removal, so 1 means the list is now
                            // empty. With three helpers, removals see 3, 2 and finally 1, and only
                            // that last one releases the connection point and clears both fields,
                            // after which the next add runs Init again.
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
        public void add_OnGroupRemoved(_IContactManagerEvents_OnGroupRemovedEventHandler pDelegate) {
            _IContactManagerEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactManagerEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnGroupRemovedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same search and release rule as for group added, matched on the OnGroupRemoved delegate.
        /// </summary>
        public void remove_OnGroupRemoved(_IContactManagerEvents_OnGroupRemovedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactManagerEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactManagerEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnGroupRemovedDelegate != null) &&
                            (pEventSinkHelper.m_OnGroupRemovedDelegate.Equals(pDelegate) == true)) {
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
        /// Adds one more connection carrying only the search provider state delegate.
        /// </summary>
        public void add_OnSearchProviderStateChanged(_IContactManagerEvents_OnSearchProviderStateChangedEventHandler pDelegate) {
            _IContactManagerEvents_SinkHelper pEventSinkHelper;
            int nConnectionCookie;

            lock (this) {
                if (m_ConnectionPoint == null)
                    Init();

                pEventSinkHelper = new _IContactManagerEvents_SinkHelper();
                nConnectionCookie = 0;

                m_ConnectionPoint.Advise(pEventSinkHelper, out nConnectionCookie);
                pEventSinkHelper.m_dwCookie = nConnectionCookie;

                pEventSinkHelper.m_OnSearchProviderStateChangedDelegate = pDelegate;
                m_aEventSinkHelpers.Add(pEventSinkHelper);
            }
        }
        /// <summary>
        /// Same search and release rule, matched on the OnSearchProviderStateChanged delegate; only
        /// the first equal helper is removed.
        /// </summary>
        public void remove_OnSearchProviderStateChanged(_IContactManagerEvents_OnSearchProviderStateChangedEventHandler pDelegate) {
            int nSinkHelper;
            int nSinkHelperCount;
            _IContactManagerEvents_SinkHelper pEventSinkHelper;

            lock (this) {
                if (m_aEventSinkHelpers != null) {
                    nSinkHelperCount = m_aEventSinkHelpers.Count;
                    for (nSinkHelper = 0; nSinkHelper < nSinkHelperCount; nSinkHelper++) {
                        pEventSinkHelper = (_IContactManagerEvents_SinkHelper)m_aEventSinkHelpers[nSinkHelper];
                        if ((pEventSinkHelper.m_OnSearchProviderStateChangedDelegate != null) &&
                            (pEventSinkHelper.m_OnSearchProviderStateChangedDelegate.Equals(pDelegate) == true)) {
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
        public _IContactManagerEvents_EventProvider(object pConnectionPointContainer) : base() {
            m_wkConnectionPointContainer = new System.WeakReference((IConnectionPointContainer)pConnectionPointContainer, false);
        }
        /// <summary>
        /// Unadvises every remaining helper, then releases the connection point and clears both
        /// fields; after this an add would connect again through Init.
        /// </summary>
        public void Dispose() {
            lock (this) {
                if (m_ConnectionPoint != null) {
                    if (m_aEventSinkHelpers != null) {
                        // Each cookie is unadvised while the connection point is still held, since
                        // the release below ends this provider's use of it.
                        foreach (_IContactManagerEvents_SinkHelper pEventSinkHelper in m_aEventSinkHelpers)
                            m_ConnectionPoint.Unadvise(pEventSinkHelper.m_dwCookie);
                        m_aEventSinkHelpers = null;
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                }
            }
            // Called whether or not anything was connected; a repeated Dispose skips the block
            // above and only makes this call.
            GC.SuppressFinalize(this);
        }
    }
}
