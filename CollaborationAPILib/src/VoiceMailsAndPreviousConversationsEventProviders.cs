namespace CollaborationAPILib
{
    
    /// <summary> 
    ///EventProvider Class
    ///This class contains the methods to "hook-up" and unhook delegates to the connection container.
    ///For each delegate passed by the client, a sink helper object is advised on the connection point.
    ///The sink helper receives the event and forwards it to that delegate.
    ///The client is expected to create an instance of this class. The passed in object should
    ///be the connection container and the events are allowed to be "hooked-up".
    ///</summary>
	internal sealed partial class _IVoiceMailsManagerEvents_EventProvider : _IVoiceMailsManagerEvents_Event, System.IDisposable
	{
		//WeakReference for the connectionPointContainer object
		private System.WeakReference m_wkConnectionPointContainer;

		//Stores the objects that manages hooking up and unhooking delegates
		private System.Collections.ArrayList m_aEventSinkHelpers = null;
		/// <summary>
		/// Null until the first handler is added and again after the last is removed. It is set and
		/// cleared together with m_aEventSinkHelpers, so one null check stands for both.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint = null;
		    //Helper Function to "Hookup" delegates to container events
        private void Init()            
        {
		    //Find relevant connection point from connection point container
		    System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
		    // The bytes follow the Guid(byte[]) layout, where the first three fields are stored
		    // little-endian, so they do not read in the order of the GUID's text form.
		    // FindConnectionPoint selects the connection point by this interface ID, so changing
		    // any byte selects a different interface or none. The weak reference must still hold
		    // the container here, because Target is null once the container has been collected.
		    System.Guid aGuid =new System.Guid(new byte[] { (byte)0x94, (byte)0x0f, (byte)0xc1, (byte)0xb0,
												 (byte)0xb6, (byte)0xca,
												 (byte)0x21, (byte)0x48,
												 (byte)0x96, (byte)0x43,
												 (byte)0xd7, (byte)0x81, (byte)0x88, (byte)0x5a, (byte)0x46, (byte)0xaf });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref aGuid, out pConnectionPoint);
            // This is the only place the field becomes non-null, so a non-null value means Init
            // has run since the last teardown.
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnectionPoint;     
		    //Create a new Arraylist to hold the SinkHelpers
		    m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
        //Implement the methods of the IVoiceMailsManagerEvents interface which are the events the client can 
        //receive. The client does a += or a -= and we do the appropriate Advise/Unadvise and manage the
        //addition or removal of the delegate. The EventProvider keeps a list of helper classes. For each
        //event delegate added by the client, it will add a helper object that stores the delegate and the
        //cookie as a result of the call to Advise.
        //Hook up the Delegate
        public void add_OnConnectionStateChanged(_IVoiceMailsManagerEvents_OnConnectionStateChangedEventHandler handler)
        {
            // Locking on the instance serializes every add and remove for all events of this
            // provider. The lazy Init, the shared sink list and the final teardown are therefore
            // never seen half done.
            lock(this)
            {
                // The field is null before the first subscription and after the last removal, so a
                // later add looks up a fresh connection point.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each handler gets its own sink and its own Advise cookie, even when the same
                // handler is added again. Two adds of one handler mean two advised sinks.
                _IVoiceMailsManagerEvents_SinkHelper sinkObject = new _IVoiceMailsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                // The cookie is stored only after Advise returns. If Advise throws, the sink is
                // never added to the list.
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnConnectionStateChangedDelegate = handler;
                // One list holds the sinks for all five events of this interface. Each sink has
                // only the delegate field for its own event set, and remove matches on that field.
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnConnectionStateChanged(_IVoiceMailsManagerEvents_OnConnectionStateChangedEventHandler handler)
        {
            lock(this)
            {
                // The list is null before any add and after teardown. Removing then does nothing,
                // as does removing a handler that was never added.
                if (m_aEventSinkHelpers != null)
                {
                    // aCount is captured before the loop, so it is the size before removal. aCount
                    // == 1 below therefore means the list has just become empty.
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IVoiceMailsManagerEvents_SinkHelper objAdvise = (_IVoiceMailsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // Delegate Equals compares target and method, so a separately created
                        // delegate for the same method still matches. Only this event's field is
                        // checked, so sinks for other events are skipped even when they hold the
                        // same method.
                        if (objAdvise.m_OnConnectionStateChangedDelegate != null && objAdvise.m_OnConnectionStateChangedDelegate.Equals(handler))
                        {
                            // Only the first match is removed. If a handler was added twice, each
                            // remove call unadvises one of its two sinks.
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // Example: with one sink for each of two different events, aCount is
                            // 2, so removing one leaves the connection point advised. Only the
                            // removal that empties the list releases it.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                // Clearing both fields makes the next add run Init again instead
                                // of calling Advise on a released wrapper.
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            // Leaving right after RemoveAt keeps the loop from reading past the
                            // shortened list, whose length no longer matches aCount.
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnNewVoiceMailCountSinceLastResetChanged(_IVoiceMailsManagerEvents_OnNewVoiceMailCountSinceLastResetChangedEventHandler handler)
        {
            lock(this)
            {
                // All events share one connection point, so whichever add comes first runs Init.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVoiceMailsManagerEvents_SinkHelper sinkObject = new _IVoiceMailsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                // Only this event's field is set, so
                // remove_OnNewVoiceMailCountSinceLastResetChanged is the only removal that can
                // match this sink.
                sinkObject.m_OnNewVoiceMailCountSinceLastResetChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnNewVoiceMailCountSinceLastResetChanged(_IVoiceMailsManagerEvents_OnNewVoiceMailCountSinceLastResetChangedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IVoiceMailsManagerEvents_SinkHelper objAdvise = (_IVoiceMailsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // Matching only on this event's field leaves sinks advised for other
                        // events untouched.
                        if (objAdvise.m_OnNewVoiceMailCountSinceLastResetChangedDelegate != null && objAdvise.m_OnNewVoiceMailCountSinceLastResetChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // This is true only when this removal empties the shared list,
                            // whichever events the earlier sinks served.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnVoiceMailsAdded(_IVoiceMailsManagerEvents_OnVoiceMailsAddedEventHandler handler)
        {
            lock(this)
            {
                // Init is needed only for the first subscription after construction or after the
                // last removal.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVoiceMailsManagerEvents_SinkHelper sinkObject = new _IVoiceMailsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnVoiceMailsAddedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnVoiceMailsAdded(_IVoiceMailsManagerEvents_OnVoiceMailsAddedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IVoiceMailsManagerEvents_SinkHelper objAdvise = (_IVoiceMailsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // Delegate Equals matches a handler by target and method, not by instance.
                        if (objAdvise.m_OnVoiceMailsAddedDelegate != null && objAdvise.m_OnVoiceMailsAddedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // The connection point is released only by the removal that empties
                            // the list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnVoiceMailsRemoved(_IVoiceMailsManagerEvents_OnVoiceMailsRemovedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVoiceMailsManagerEvents_SinkHelper sinkObject = new _IVoiceMailsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnVoiceMailsRemovedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnVoiceMailsRemoved(_IVoiceMailsManagerEvents_OnVoiceMailsRemovedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IVoiceMailsManagerEvents_SinkHelper objAdvise = (_IVoiceMailsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // Removing a handler that is not in the list leaves the list and the
                        // connection point unchanged.
                        if (objAdvise.m_OnVoiceMailsRemovedDelegate != null && objAdvise.m_OnVoiceMailsRemovedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnVoiceMailsModified(_IVoiceMailsManagerEvents_OnVoiceMailsModifiedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IVoiceMailsManagerEvents_SinkHelper sinkObject = new _IVoiceMailsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnVoiceMailsModifiedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnVoiceMailsModified(_IVoiceMailsManagerEvents_OnVoiceMailsModifiedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IVoiceMailsManagerEvents_SinkHelper objAdvise = (_IVoiceMailsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // The null check skips sinks that were advised for other events.
                        if (objAdvise.m_OnVoiceMailsModifiedDelegate != null && objAdvise.m_OnVoiceMailsModifiedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
	    //Constructor  
	    public _IVoiceMailsManagerEvents_EventProvider(object container)
	    {
	        // The cast throws InvalidCastException at construction when container does not
	        // implement IConnectionPointContainer. The weak reference does not keep the container
	        // alive.
	        m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
        }
	    //Implement IDisposable
        public void Dispose()
        {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock(this)
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (_IVoiceMailsManagerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
    ///EventProvider Class
    ///This class contains the methods to "hook-up" and unhook delegates to the connection container.
    ///For each delegate passed by the client, a sink helper object is advised on the connection point.
    ///The sink helper receives the event and forwards it to that delegate.
    ///The client is expected to create an instance of this class. The passed in object should
    ///be the connection container and the events are allowed to be "hooked-up".
    ///</summary>
	internal sealed partial class _IPreviousConversationsManagerEvents_EventProvider : _IPreviousConversationsManagerEvents_Event, System.IDisposable
	{
		//WeakReference for the connectionPointContainer object
		private System.WeakReference m_wkConnectionPointContainer;

		//Stores the objects that manages hooking up and unhooking delegates
		private System.Collections.ArrayList m_aEventSinkHelpers = null;
		/// <summary>
		/// Null until the first handler is added and again after the last is removed, together with
		/// m_aEventSinkHelpers.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint = null;
		    //Helper Function to "Hookup" delegates to container events
        private void Init()            
        {
		    //Find relevant connection point from connection point container
		    System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
		    // The bytes follow the Guid(byte[]) layout, with the first three fields little-endian.
		    // They select the outgoing interface passed to FindConnectionPoint, and the container
		    // must not yet have been collected when this runs.
		    System.Guid aGuid =new System.Guid(new byte[] { (byte)0x1e, (byte)0x37, (byte)0x92, (byte)0xd9,
												 (byte)0x61,
												 (byte)0x51,
												 (byte)0x3b, (byte)0x45,
												 (byte)0x97, (byte)0xe6, (byte)0x6e, (byte)0x7c, (byte)0x67, (byte)0xbc, (byte)0x07, (byte)0x5e });
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref aGuid, out pConnectionPoint);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pConnectionPoint;     
		    //Create a new Arraylist to hold the SinkHelpers
		    m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
        //Implement the methods of the IPreviousConversationsManagerEvents interface which are the events the client can 
        //receive. The client does a += or a -= and we do the appropriate Advise/Unadvise and manage the
        //addition or removal of the delegate. The EventProvider keeps a list of helper classes. For each
        //event delegate added by the client, it will add a helper object that stores the delegate and the
        //cookie as a result of the call to Advise.
        //Hook up the Delegate
        public void add_OnConnectionStateChanged(_IPreviousConversationsManagerEvents_OnConnectionStateChangedEventHandler handler)
        {
            // One lock covers all five events, since they share one connection point and one sink
            // list.
            lock(this)
            {
                // Null before the first add and after the last removal, so Init runs again to find
                // a fresh connection point.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Every add advises a separate sink with its own cookie, including a repeated add
                // of the same handler.
                _IPreviousConversationsManagerEvents_SinkHelper sinkObject = new _IPreviousConversationsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                // Stored only after Advise succeeds. If Advise throws, nothing is added to the
                // list.
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnConnectionStateChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnConnectionStateChanged(_IPreviousConversationsManagerEvents_OnConnectionStateChangedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The size before removal, so aCount == 1 below means this removal empties the
                    // list.
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IPreviousConversationsManagerEvents_SinkHelper objAdvise = (_IPreviousConversationsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        // Only this event's delegate field is compared, and Equals matches by
                        // target and method.
                        if (objAdvise.m_OnConnectionStateChangedDelegate != null && objAdvise.m_OnConnectionStateChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // The connection point is released only when no sink for any event
                            // remains.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            // Leaving at once keeps the loop from indexing past the list that
                            // RemoveAt has shortened.
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnNewItemCountSinceLastResetChanged(_IPreviousConversationsManagerEvents_OnNewItemCountSinceLastResetChangedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IPreviousConversationsManagerEvents_SinkHelper sinkObject = new _IPreviousConversationsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnNewItemCountSinceLastResetChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnNewItemCountSinceLastResetChanged(_IPreviousConversationsManagerEvents_OnNewItemCountSinceLastResetChangedEventHandler handler)
        {
            lock(this)
            {
                // Null before any add and after teardown. Removal then does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IPreviousConversationsManagerEvents_SinkHelper objAdvise = (_IPreviousConversationsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        if (objAdvise.m_OnNewItemCountSinceLastResetChangedDelegate != null && objAdvise.m_OnNewItemCountSinceLastResetChangedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnItemsAdded(_IPreviousConversationsManagerEvents_OnItemsAddedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IPreviousConversationsManagerEvents_SinkHelper sinkObject = new _IPreviousConversationsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnItemsAddedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnItemsAdded(_IPreviousConversationsManagerEvents_OnItemsAddedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IPreviousConversationsManagerEvents_SinkHelper objAdvise = (_IPreviousConversationsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        if (objAdvise.m_OnItemsAddedDelegate != null && objAdvise.m_OnItemsAddedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnItemsRemoved(_IPreviousConversationsManagerEvents_OnItemsRemovedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IPreviousConversationsManagerEvents_SinkHelper sinkObject = new _IPreviousConversationsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnItemsRemovedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnItemsRemoved(_IPreviousConversationsManagerEvents_OnItemsRemovedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IPreviousConversationsManagerEvents_SinkHelper objAdvise = (_IPreviousConversationsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        if (objAdvise.m_OnItemsRemovedDelegate != null && objAdvise.m_OnItemsRemovedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        //Hook up the Delegate
        public void add_OnItemsModified(_IPreviousConversationsManagerEvents_OnItemsModifiedEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IPreviousConversationsManagerEvents_SinkHelper sinkObject = new _IPreviousConversationsManagerEvents_SinkHelper();
                int aCookie = 0;
                //Pass the object implementing the sink to the connection
                m_ConnectionPoint.Advise(sinkObject, out aCookie);
                sinkObject.m_dwCookie = aCookie;
                sinkObject.m_OnItemsModifiedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkObject);
            }
        }
        //Unhook the delegates
        public void remove_OnItemsModified(_IPreviousConversationsManagerEvents_OnItemsModifiedEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int aCtr = 0; aCtr < aCount; aCtr++)
                    {
                        _IPreviousConversationsManagerEvents_SinkHelper objAdvise = (_IPreviousConversationsManagerEvents_SinkHelper)(m_aEventSinkHelpers[aCtr]);
                        if (objAdvise.m_OnItemsModifiedDelegate != null && objAdvise.m_OnItemsModifiedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(aCtr);
                            m_ConnectionPoint.Unadvise(objAdvise.m_dwCookie);
                            // True only when this removal empties the shared list.
                            if (aCount == 1)
                            {
                                //Release the ConnectionPoint com object
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;	
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
	    //Constructor  
	    public _IPreviousConversationsManagerEvents_EventProvider(object container)
	    {
	        // An InvalidCastException is thrown here, not at the first add, when container is not
	        // an IConnectionPointContainer.
	        m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
        }
	    //Implement IDisposable
        public void Dispose()
        {
            // Unadvises every sink and releases the connection point; SuppressFinalize follows.
            lock(this)
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (_IPreviousConversationsManagerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
