/*
 * Connects the phones-changed and resiliency-mode-changed notifications of a COM event source to
 * .NET delegates. The constructor stores a weak reference to the connection point container. The
 * connection point and the sink list are created lazily by Init on the first add. Every add
 * advises its own sink helper and records the returned cookie; every remove finds the matching
 * sink, unadvises it by cookie, and frees the connection point when the list empties. The add,
 * remove and Dispose members all serialize on a lock over the instance.
 */
#pragma warning disable 1591
namespace CollaborationAPILib {
    using System.Runtime.InteropServices.ComTypes;

    
    /// <summary>
    ///Event provider class for _ISelfEvents
    ///</summary>
    internal sealed partial class _ISelfEvents_EventProvider : _ISelfEvents_Event, System.IDisposable
    {
        
        //Connection Point Container of the event source interface
        private System.WeakReference m_wkConnectionPointContainer;
    
        //Maintain multiple connections on similar events.
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        //Connection point on the connection point container.
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Runs only when m_ConnectionPoint is null. It resolves the container through the weak
        /// reference at call time and sets the connection point and a fresh sink list together,
        /// which later accessors rely on.
        /// </summary>
        private void Init() 
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            System.Guid guid =  new System.Guid("06437abb-c419-4b11-a474-1a2b02fbd646");
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref guid, out pCP);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();	
        }
        
        /// <summary>
        /// Every call advises a separate sink carrying just this delegate, so two adds of one
        /// handler produce two cookies.
        /// </summary>
        public void  add_OnPhonesChanged(_ISelfEvents_OnPhonesChangedEventHandler Handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISelfEvents_SinkHelper EvSink = new _ISelfEvents_SinkHelper();
        
                int cookie;
                // The cookie from Advise is stored on the sink because Unadvise in remove and
                // Dispose needs it.
                m_ConnectionPoint.Advise( EvSink, out cookie);
                EvSink.m_dwCookie = cookie;
                EvSink.m_OnPhonesChangedDelegate = Handler;
                m_aEventSinkHelpers.Add(EvSink);
            }
        }

        public void  remove_OnPhonesChanged(_ISelfEvents_OnPhonesChangedEventHandler Handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The count is taken before RemoveAt; the break after the first match keeps
                    // the index shift from mattering.
                    int dels = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < dels; i++)
                    {
                        _ISelfEvents_SinkHelper dSink = (_ISelfEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Only the first sink whose phones delegate equals the handler is removed;
                        // sinks for the other event have a null delegate here.
                        if ((dSink.m_OnPhonesChangedDelegate != null) && dSink.m_OnPhonesChangedDelegate.Equals(Handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(dSink.m_dwCookie);
                            // A count of 1 before removal means the list is now empty, so the
                            // connection point is released and both fields become null; for
                            // example, after add then remove, a later add calls Init again.
                            if (dels == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject((object)m_ConnectionPoint);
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
        /// Same pattern as add_OnPhonesChanged, but the sink receives the resiliency-mode delegate
        /// instead.
        /// </summary>
        public void  add_OnResiliencyModeChanged(_ISelfEvents_OnResiliencyModeChangedEventHandler Handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISelfEvents_SinkHelper EvSink = new _ISelfEvents_SinkHelper();
        
                int cookie;
                m_ConnectionPoint.Advise( EvSink, out cookie);
                EvSink.m_dwCookie = cookie;
                EvSink.m_OnResiliencyModeChangedDelegate = Handler;
                m_aEventSinkHelpers.Add(EvSink);
            }
        }

        /// <summary>
        /// Matches on the resiliency-mode delegate. The release below fires only when dels is 1,
        /// that is, when this sink was the last of either event.
        /// </summary>
        public void  remove_OnResiliencyModeChanged(_ISelfEvents_OnResiliencyModeChangedEventHandler Handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int dels = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < dels; i++)
                    {
                        _ISelfEvents_SinkHelper dSink = (_ISelfEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((dSink.m_OnResiliencyModeChangedDelegate != null) && dSink.m_OnResiliencyModeChangedDelegate.Equals(Handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(dSink.m_dwCookie);
                            if (dels == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject((object)m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        public _ISelfEvents_EventProvider(object pContainer)
        {
            // The container is held weakly, so this provider does not keep it alive; the cast
            // throws here if the object is not a connection point container.
            m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pContainer, false);
        }
        public void Dispose()
        {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock (this)
            {
                // Skips all work when nothing is advised or the provider was already disposed.
                if (m_ConnectionPoint != null)
                {
                    foreach (_ISelfEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
