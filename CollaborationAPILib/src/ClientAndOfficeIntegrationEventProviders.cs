/*
 * Three classes bridge COM connection-point events to .NET delegates. Each holds only a weak
 * reference to the COM object it was constructed with, which must expose
 * IConnectionPointContainer. On the first add call it finds one connection point by GUID, then
 * advises a new sink helper for every delegate added and keeps the sinks, with their cookies, in
 * one list that all of the class's event kinds share. A remove call unadvises the first sink whose
 * delegate for that event equals the argument, and releases the connection point once no sinks
 * remain. Dispose unadvises all sinks at once, and every path runs under a monitor on the provider
 * itself.
 */
namespace CollaborationAPILib {
    using System.Runtime.InteropServices;
    using System;

    
    /// <summary>
    /// _ILyncClientEvents_Event の EventProvider の実装
    /// </summary>
    internal sealed partial class _ILyncClientEvents_EventProvider : _ILyncClientEvents_Event, System.IDisposable {
        
        /// <summary>
        /// ConnectionPointContainer の弱参照
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// SinkHelper のリスト
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// ConnectionPoint:_ILyncClientEvents_EventProvider の IConnectionPoint をキープ
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Finds the connection point for this class's event interface through the container in the
        /// weak reference, and starts an empty sink list. Only the add methods call it, inside the
        /// monitor and only while m_ConnectionPoint is null. The connection point and the list are
        /// therefore set together here and cleared together by remove or Dispose.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // These sixteen bytes form the GUID of the outgoing interface that is asked of the
            // container. FindConnectionPoint raises an exception when the container does not
            // support it.
            System.Guid g = new System.Guid(new byte[] { 50, 231, 58, 149, 58, 245, 22, 65, 172, 27, 3, 33, 179, 251, 61, 186 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref g, out pConnectionPoint);
            // The field is assigned only after FindConnectionPoint returns. If that call throws,
            // m_ConnectionPoint stays null and the next add call runs Init again.
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pConnectionPoint));
            // Init creates a new list each time it runs, because the old one was set to null when
            // the connection point was released. No cookies from an earlier connection carry over.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// OnStateChanged event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnStateChangedEventHandler。</param>
        public void add_OnStateChanged(_ILyncClientEvents_OnStateChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            // Monitor.Enter with ref lockTaken sets the flag only once the lock is actually held.
            // The finally block therefore exits only a lock that was taken, even when Init or
            // Advise throws.
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The connection is made lazily: on the first subscription, and again after the
                // last sink was removed or Dispose cleared the fields.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // Every add creates its own sink, even for a delegate that is already subscribed.
                // Adding the same handler twice gives two sinks and two cookies, so it needs two
                // removes.
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                // Advise registers the sink with the COM source and returns a cookie for that
                // registration. If Advise throws, the sink never reaches the list, so there is
                // nothing to undo.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                // The cookie is stored on the sink because remove and Dispose pass it back to
                // Unadvise. It is the only link between a list entry and its registration.
                oSink.m_dwCookie = dwCookie;
                // Only this event's delegate field is set, and the sink's other delegate fields
                // stay null. That is how the remove methods tell which event a sink was added for.
                oSink.m_OnStateChangedDelegate = deleg;
                // The list holds sinks for every event of this class, all advised on the one
                // shared connection point.
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnStateChanged event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnStateChangedEventHandler。</param>
        public void remove_OnStateChanged(_ILyncClientEvents_OnStateChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            // This is the same monitor the add methods and Dispose use, so a removal never
            // interleaves with an Advise or with a full teardown.
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The list is null before the first add and after the last sink is gone or Dispose
                // has run. In that state a remove does nothing.
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    // The count is checked first because the do-while body would otherwise read
                    // index 0 of an empty list. An empty list can remain, for example, after Init
                    // ran and Advise then threw.
                    if ((0 < len)) {
                        do  {
                            // Each entry can be cast to this class's sink type, because the list
                            // only receives sinks built by this class's add methods.
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // Matching uses delegate Equals, which compares target and method, or
                            // the invocation lists. A newly built delegate for the same method and
                            // target therefore removes an earlier subscription. Sinks added for
                            // other events have a null field here and are skipped.
                            if (((oSink.m_OnStateChangedDelegate != null) 
                                        && (oSink.m_OnStateChangedDelegate.Equals(deleg) == true))) {
                                // Only the first matching sink is removed. The entry leaves the
                                // list before Unadvise is called for its cookie.
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                // len is the count before the removal. With len 3 and the match at
                                // j 1, two entries remain and the method stops here. With len 1
                                // the list is now empty, so the code goes on to release the
                                // connection point.
                                if ((len > 1)) {
                                    break;
                                }
                                // The last subscription of any event kind has gone. The connection
                                // point's runtime callable wrapper is released, and both fields
                                // are reset so that the next add starts over through Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            // The index needs no adjustment after RemoveAt, because every path
                            // that removes an entry leaves the loop at once.
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnNotificationReceived event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnNotificationReceivedEventHandler。</param>
        public void add_OnNotificationReceived(_ILyncClientEvents_OnNotificationReceivedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // This is the same lazy connection as for OnStateChanged. Sinks for both events
                // share one connection point and one list.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // Only the notification delegate field is filled. The sink is found again by this
                // field alone.
                oSink.m_OnNotificationReceivedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnNotificationReceived event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnNotificationReceivedEventHandler。</param>
        public void remove_OnNotificationReceived(_ILyncClientEvents_OnNotificationReceivedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Handlers of all events share one sink list, so a notification sink can be the
                // last entry even while other events were subscribed earlier.
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // Sinks with a null notification field belong to other events and are
                            // passed over.
                            if (((oSink.m_OnNotificationReceivedDelegate != null) 
                                        && (oSink.m_OnNotificationReceivedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                // When other sinks, of any event kind, remain, the connection
                                // point stays advised. Only the removal that empties the list
                                // releases it.
                                if ((len > 1)) {
                                    break;
                                }
                                // Every event kind shares this release step, so removing the last
                                // notification handler also drops the connection when no handlers
                                // for other events remain.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnCredentialRequested event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnCredentialRequestedEventHandler。</param>
        public void add_OnCredentialRequested(_ILyncClientEvents_OnCredentialRequestedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If Init throws here, no sink is created and m_ConnectionPoint stays null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // The credential delegate is the only one set on this sink.
                oSink.m_OnCredentialRequestedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnCredentialRequested event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnCredentialRequestedEventHandler。</param>
        public void remove_OnCredentialRequested(_ILyncClientEvents_OnCredentialRequestedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // Equality matching means removing a handler that was never added
                            // finds no match and leaves the list unchanged.
                            if (((oSink.m_OnCredentialRequestedDelegate != null) 
                                        && (oSink.m_OnCredentialRequestedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                // Two credential handlers give len 2 on the first removal, so it
                                // breaks here. The second removal sees len 1 and releases the
                                // connection point.
                                if ((len > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnSignInDelayed event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnSignInDelayedEventHandler。</param>
        public void add_OnSignInDelayed(_ILyncClientEvents_OnSignInDelayedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The check is on m_ConnectionPoint, not on the list. Init sets both fields, so
                // after it runs neither is null.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // The sign-in-delayed delegate is stored alone, and the other delegate fields stay
                // null.
                oSink.m_OnSignInDelayedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnSignInDelayed event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnSignInDelayedEventHandler。</param>
        public void remove_OnSignInDelayed(_ILyncClientEvents_OnSignInDelayedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // A delegate added for another event is skipped even if it wraps the
                            // same method, because only this event's field is compared.
                            if (((oSink.m_OnSignInDelayedDelegate != null) 
                                        && (oSink.m_OnSignInDelayedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                if ((len > 1)) {
                                    break;
                                }
                                // After this step m_aEventSinkHelpers is null, which makes later
                                // remove calls no-ops until an add runs Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnCapabilitiesChanged event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnCapabilitiesChangedEventHandler。</param>
        public void add_OnCapabilitiesChanged(_ILyncClientEvents_OnCapabilitiesChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                // The cookie returned here is unique to this registration. Duplicate adds
                // therefore stay separately removable.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                oSink.m_OnCapabilitiesChangedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnCapabilitiesChanged event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnCapabilitiesChangedEventHandler。</param>
        public void remove_OnCapabilitiesChanged(_ILyncClientEvents_OnCapabilitiesChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // The scan runs from index 0, so when the same handler was added
                            // twice, the earliest registration is unadvised first.
                            if (((oSink.m_OnCapabilitiesChangedDelegate != null) 
                                        && (oSink.m_OnCapabilitiesChangedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                if ((len > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnDelegatorClientAdded event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnDelegatorClientAddedEventHandler。</param>
        public void add_OnDelegatorClientAdded(_ILyncClientEvents_OnDelegatorClientAddedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Any add method can make the first connection. After that, every event kind
                // reuses the same connection point.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // Only the delegator-added field is set, so this sink matches only in
                // remove_OnDelegatorClientAdded.
                oSink.m_OnDelegatorClientAddedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnDelegatorClientAdded event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnDelegatorClientAddedEventHandler。</param>
        public void remove_OnDelegatorClientAdded(_ILyncClientEvents_OnDelegatorClientAddedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // The search stops at the first equal delegate, and j only moves
                            // forward while nothing matches.
                            if (((oSink.m_OnDelegatorClientAddedDelegate != null) 
                                        && (oSink.m_OnDelegatorClientAddedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                if ((len > 1)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnDelegatorClientRemoved event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _ILyncClientEvents_OnDelegatorClientRemovedEventHandler。</param>
        public void add_OnDelegatorClientRemoved(_ILyncClientEvents_OnDelegatorClientRemovedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null)) {
                    // The lazy Init here is the same as in the other add methods. This event adds
                    // no separate connection point.
                    Init();
                }
                _ILyncClientEvents_SinkHelper oSink = new _ILyncClientEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // The delegator-removed delegate is stored last, after the cookie, and the sink is
                // then listed for later lookup.
                oSink.m_OnDelegatorClientRemovedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnDelegatorClientRemoved event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _ILyncClientEvents_OnDelegatorClientRemovedEventHandler。</param>
        public void remove_OnDelegatorClientRemoved(_ILyncClientEvents_OnDelegatorClientRemovedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _ILyncClientEvents_SinkHelper oSink = ((_ILyncClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // Equals is called on the stored delegate, so a null argument simply
                            // matches nothing.
                            if (((oSink.m_OnDelegatorClientRemovedDelegate != null) 
                                        && (oSink.m_OnDelegatorClientRemovedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                if ((len > 1)) {
                                    break;
                                }
                                // Clearing both fields together keeps the rule that the list is
                                // null exactly when no connection point is held.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// _ILyncClientEvents_EventProvider constructor.
        /// </summary>
        /// <param name="ConnectionPointContainer">接続ポイント コンテナに関連付けられているオブジェクト。</param>
        public _ILyncClientEvents_EventProvider(object ConnectionPointContainer) {
            // The cast throws InvalidCastException if the object does not expose
            // IConnectionPointContainer. Only a weak reference without resurrection tracking is
            // kept, so the provider does not hold the container alive, and Init reads Target only
            // when it runs.
            m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainer)), false);
        }
        
        /// <summary>
        /// Uses the same monitor on this as add and remove. Afterwards both fields are null, so a
        /// later add connects again through Init and a later remove does nothing.
        /// </summary>
        public void Dispose() {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock (this) {
                if (m_ConnectionPoint != null) {
                    // Each stored cookie is handed back to Unadvise. The list is dropped as a
                    // whole below instead of being emptied entry by entry.
                    foreach (_ILyncClientEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // This runs only while a connection point is held, so a second Dispose call
                    // skips the block.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            // Called outside the lock on every Dispose, including when no connection was ever
            // made.
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// _IDelegatorClientEvents_Event の EventProvider の実装
    /// </summary>
    internal sealed partial class _IDelegatorClientEvents_EventProvider : _IDelegatorClientEvents_Event, System.IDisposable {
        
        /// <summary>
        /// ConnectionPointContainer の弱参照
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// SinkHelper のリスト
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// ConnectionPoint:_IDelegatorClientEvents_EventProvider の IConnectionPoint をキープ
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Resolves the connection point for the delegator client interface. This class defines one
        /// event, so every sink in its list is an OnStateChanged sink.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // This byte array is the GUID of the outgoing interface that is requested from the
            // container.
            System.Guid g = new System.Guid(new byte[] { 155, 235, 169, 146, 238, 133, 78, 68, 163, 2, 0, 195, 201, 69, 186, 164 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref g, out pConnectionPoint);
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// OnStateChanged event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _IDelegatorClientEvents_OnStateChangedEventHandler。</param>
        public void add_OnStateChanged(_IDelegatorClientEvents_OnStateChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The lookup happens on the first add, and again after the single remaining sink
                // was removed or the provider was disposed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IDelegatorClientEvents_SinkHelper oSink = new _IDelegatorClientEvents_SinkHelper();
                int dwCookie = 0;
                // Advise gives this sink its own cookie, so the same handler added twice needs two
                // removes.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // Only the state-change delegate is set, since it is the only event this provider
                // exposes.
                oSink.m_OnStateChangedDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnStateChanged event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _IDelegatorClientEvents_OnStateChangedEventHandler。</param>
        public void remove_OnStateChanged(_IDelegatorClientEvents_OnStateChangedEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If no add has run yet, or the connection was already released, the list is null
                // and this remove returns without effect.
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _IDelegatorClientEvents_SinkHelper oSink = ((_IDelegatorClientEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // The match uses delegate equality rather than reference identity, so
                            // an equivalent delegate instance also matches.
                            if (((oSink.m_OnStateChangedDelegate != null) 
                                        && (oSink.m_OnStateChangedDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                // Example: with two sinks, the first removal leaves one and keeps
                                // the connection. The next removal sees len 1 and releases it.
                                if ((len > 1)) {
                                    break;
                                }
                                // The connection point is released once the last sink is gone. The
                                // next add then starts over through Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// _IDelegatorClientEvents_EventProvider constructor.
        /// </summary>
        /// <param name="ConnectionPointContainer">接続ポイント コンテナに関連付けられているオブジェクト。</param>
        public _IDelegatorClientEvents_EventProvider(object ConnectionPointContainer) {
            // The argument must expose IConnectionPointContainer or the cast throws. Only a weak
            // reference to it is stored.
            m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainer)), false);
        }
        
        /// <summary>
        /// Unadvises through the stored cookies under the same monitor as add and remove. The null
        /// check makes repeated calls harmless to the connection state.
        /// </summary>
        public void Dispose() {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock (this) {
                if (m_ConnectionPoint != null) {
                    // Every entry here is a sink created by add_OnStateChanged, so the cast in the
                    // foreach cannot see another type.
                    foreach (_IDelegatorClientEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// _IUCOfficeIntegrationEvents_Event の EventProvider の実装
    /// </summary>
    internal sealed partial class _IUCOfficeIntegrationEvents_EventProvider : _IUCOfficeIntegrationEvents_Event, System.IDisposable {
        
        /// <summary>
        /// ConnectionPointContainer の弱参照
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// SinkHelper のリスト
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// ConnectionPoint:_IUCOfficeIntegrationEvents_EventProvider の IConnectionPoint をキープ
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the office integration events. It runs only on the
        /// first add, or after a full release.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // The GUID for the outgoing interface is built from these bytes and passed by
            // reference to FindConnectionPoint.
            System.Guid g = new System.Guid(new byte[] { 83, 105, 155, 140, 204, 51, 4, 74, 157, 164, 247, 26, 231, 157, 160, 192 });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref g, out pConnectionPoint);
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// OnShuttingDown event.
        /// </summary>
        /// <param name="deleg">イベントを処理する _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler。</param>
        public void add_OnShuttingDown(_IUCOfficeIntegrationEvents_OnShuttingDownEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If Init throws here, the lock is still released by the finally block, and
                // m_ConnectionPoint stays null for the next try.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IUCOfficeIntegrationEvents_SinkHelper oSink = new _IUCOfficeIntegrationEvents_SinkHelper();
                int dwCookie = 0;
                // The sink is advised before its delegate is stored. If Advise throws, neither the
                // cookie nor the sink is kept.
                m_ConnectionPoint.Advise(oSink, out dwCookie);
                oSink.m_dwCookie = dwCookie;
                // OnShuttingDown is this provider's only event, so this is the only delegate field
                // its sinks carry.
                oSink.m_OnShuttingDownDelegate = deleg;
                m_aEventSinkHelpers.Add(oSink);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// OnShuttingDown event.
        /// </summary>
        /// <param name="deleg">イベントの処理を停止する _IUCOfficeIntegrationEvents_OnShuttingDownEventHandler。</param>
        public void remove_OnShuttingDown(_IUCOfficeIntegrationEvents_OnShuttingDownEventHandler deleg) {
            // thread safe
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // The list is null when nothing is connected, which covers a remove before any
                // add.
                if ((m_aEventSinkHelpers != null)) {
                    int len = m_aEventSinkHelpers.Count;
                    int j = 0;
                    if ((0 < len)) {
                        do  {
                            _IUCOfficeIntegrationEvents_SinkHelper oSink = ((_IUCOfficeIntegrationEvents_SinkHelper)(m_aEventSinkHelpers[j]));
                            // The null check and Equals together pick the first sink holding an
                            // equal shutdown handler.
                            if (((oSink.m_OnShuttingDownDelegate != null) 
                                        && (oSink.m_OnShuttingDownDelegate.Equals(deleg) == true))) {
                                m_aEventSinkHelpers.RemoveAt(j);
                                m_ConnectionPoint.Unadvise(oSink.m_dwCookie);
                                // Further sinks remain, so the connection point stays advised for
                                // them.
                                if ((len > 1)) {
                                    break;
                                }
                                // The final sink is gone, so the connection point is released and
                                // both fields return to their initial null state.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            j = (j + 1);
                        }
                        while ((j < len));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// _IUCOfficeIntegrationEvents_EventProvider constructor.
        /// </summary>
        /// <param name="ConnectionPointContainer">接続ポイント コンテナに関連付けられているオブジェクト。</param>
        public _IUCOfficeIntegrationEvents_EventProvider(object ConnectionPointContainer) {
            // The cast checks the argument before anything is stored. The weak reference lets the
            // container be collected independently of this provider.
            m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainer)), false);
        }
        
        /// <summary>
        /// Tears down all subscriptions at once under the shared monitor. A later add can reconnect
        /// because Init is keyed on m_ConnectionPoint being null.
        /// </summary>
        public void Dispose() {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock (this) {
                if (m_ConnectionPoint != null) {
                    // Each sink's cookie is unadvised in the order the sinks were added.
                    foreach (_IUCOfficeIntegrationEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            // Runs even when Dispose found nothing to release, after the lock has been exited.
            System.GC.SuppressFinalize(this);
        }
    }
}
