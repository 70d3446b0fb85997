/*
 * Routes the access-entry added and removed notifications from a COM connection point to .NET
 * delegates. The constructor keeps only a weak reference to the container. The first add call runs
 * Init, which finds the connection point by interface GUID and creates the sink list. Each add
 * advises a new sink helper that holds one delegate and its cookie. Each remove unadvises the
 * first sink whose delegate equals the handler, and releases the connection point once no sink is
 * left, so the next add starts over. Add, remove and Dispose all lock on the instance.
 */
#pragma warning disable 1591
namespace CollaborationAPILib {
    using System.Runtime.InteropServices.ComTypes;

    
    /// <summary>
    ///Event provider class for _IAccessPermissionEvents
    ///</summary>
    internal sealed partial class _IAccessPermissionEvents_EventProvider : _IAccessPermissionEvents_Event, System.IDisposable
    {
        
        //Connection Point Container of the event source interface
        private System.WeakReference m_wkConnectionPointContainer;
    
        //Maintain multiple connections on similar events.
        private System.Collections.ArrayList m_aEventSinkHelpers;
    
        //Connection point on the connection point container.
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Called from the add accessors while m_ConnectionPoint is null. It reads the container
        /// from the weak reference at that moment, asks it for the connection point that matches
        /// the GUID, and starts an empty sink list, so both fields become non-null together.
        /// </summary>
        private void Init() 
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            System.Guid guid =  new System.Guid("dc4bc923-6a52-4f02-9f8a-547b606955e7");
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref guid, out pCP);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();	
        }
        
        /// <summary>
        /// A new sink helper is created and advised for every handler, even when other sinks
        /// already exist, so adding the same handler twice gives two advises with separate cookies
        /// and needs two removes.
        /// </summary>
        public void  add_OnAccessEntryAdded(_IAccessPermissionEvents_OnAccessEntryAddedEventHandler Handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IAccessPermissionEvents_SinkHelper EvSink = new _IAccessPermissionEvents_SinkHelper();
        
                int cookie;
                // Advise runs before the sink is stored, so if it throws, nothing is added to the
                // list.
                m_ConnectionPoint.Advise( EvSink, out cookie);
                EvSink.m_dwCookie = cookie;
                EvSink.m_OnAccessEntryAddedDelegate = Handler;
                m_aEventSinkHelpers.Add(EvSink);
            }
        }

        public void  remove_OnAccessEntryAdded(_IAccessPermissionEvents_OnAccessEntryAddedEventHandler Handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // dels is the count before removal and bounds the loop. The loop stops at the
                    // first match, so the shift caused by RemoveAt never affects the scan.
                    int dels = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < dels; i++)
                    {
                        _IAccessPermissionEvents_SinkHelper dSink = (_IAccessPermissionEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Sinks registered for the removed event have a null delegate here and are
                        // skipped. A handler that is not found leaves every field unchanged.
                        if ((dSink.m_OnAccessEntryAddedDelegate != null) && dSink.m_OnAccessEntryAddedDelegate.Equals(Handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(dSink.m_dwCookie);
                            // dels == 1 means the removed sink was the only one; for example, one
                            // add followed by this remove empties the list. The connection point
                            // is then released and both fields reset to null, so the next add runs
                            // Init again.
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
        /// Works like add_OnAccessEntryAdded but fills the removed-event delegate, so each sink
        /// helper serves only one of the two events.
        /// </summary>
        public void  add_OnAccessEntryRemoved(_IAccessPermissionEvents_OnAccessEntryRemovedEventHandler Handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IAccessPermissionEvents_SinkHelper EvSink = new _IAccessPermissionEvents_SinkHelper();
        
                int cookie;
                m_ConnectionPoint.Advise( EvSink, out cookie);
                EvSink.m_dwCookie = cookie;
                EvSink.m_OnAccessEntryRemovedDelegate = Handler;
                m_aEventSinkHelpers.Add(EvSink);
            }
        }

        /// <summary>
        /// Uses the same scan as remove_OnAccessEntryAdded but matches on the removed-event
        /// delegate. Sinks for the added event still count toward dels, so the release happens only
        /// when no sink of either event remains.
        /// </summary>
        public void  remove_OnAccessEntryRemoved(_IAccessPermissionEvents_OnAccessEntryRemovedEventHandler Handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int dels = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < dels; i++)
                    {
                        _IAccessPermissionEvents_SinkHelper dSink = (_IAccessPermissionEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((dSink.m_OnAccessEntryRemovedDelegate != null) && dSink.m_OnAccessEntryRemovedDelegate.Equals(Handler))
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
        
        public _IAccessPermissionEvents_EventProvider(object pContainer)
        {
            // The weak reference keeps this provider from holding the container alive. The cast
            // throws at construction if the object is not a connection point container.
            m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pContainer, false);
        }
        public void Dispose()
        {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock (this)
            {
                // A null connection point means no sink is registered, so Dispose with no
                // handlers, or a second Dispose, does nothing.
                if (m_ConnectionPoint != null)
                {
                    foreach (_IAccessPermissionEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
