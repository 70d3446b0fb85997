using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
namespace CollaborationAPILib
{
	[ComVisible(false)]
	internal sealed partial class _IConversationWindowEvents_EventProvider : _IConversationWindowEvents_Event, IDisposable
    {
        // WeakReference to the COM object's IConnectionPointContainer interface.
        private WeakReference m_wkConnectionPointContainer;
        // EventSinkHelpers for all delegates that have been connected to.
        private ArrayList  m_aEventSinkHelpers;
		// The COM object connection point.
		private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up this event interface's connection point on the container and starts an empty
        /// sink list. It runs whenever the connection point is null, so it runs again after the
        /// last handler has been removed.
        /// </summary>
        private void Init()
        {
            IConnectionPoint aConnectionPoint = null;
			// Target is null once the container has been collected, and the FindConnectionPoint
			// call below then throws NullReferenceException.
			IConnectionPointContainer aContainer = (IConnectionPointContainer) m_wkConnectionPointContainer.Target;
			// The interface ID chooses which of the container's connection points is returned.
			Guid aGuid = new Guid(0x9e0f8fca, 0xd9c9, 0x47cd, 0x87, 0xf4, 0x55, 0x54, 0x21, 0x7d, 0xff, 0xcc);
			aContainer.FindConnectionPoint(ref aGuid, out aConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint) aConnectionPoint;
			// The list and the connection point are set and cleared together, so remove can test
			// either one to see whether anything is connected.
			m_aEventSinkHelpers = new ArrayList();
        }

		public void add_OnNeedsSizeChange(_IConversationWindowEvents_OnNeedsSizeChangeEventHandler theDelegate)
        {
            // Add and remove for all events of this provider lock the same object, so the
            // connection point and the list change as one unit.
            lock (this)
            {
				// If this is the first delegate being added then the connection point
				// hasn't been initialized, so compensate.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a new sink helper.
				_IConversationWindowEvents_SinkHelper aSinkHelper = new _IConversationWindowEvents_SinkHelper();
				// Every add calls Advise once, and the cookie is stored on the sink so remove can
				// Unadvise that exact connection. If Advise throws, the sink never reaches the
				// list.
				int aCookie = 0;

				// Start listening for events.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				aSinkHelper.m_dwCookie = aCookie;

				// Add the sink to the list of event sink helpers.
				aSinkHelper.m_OnNeedsSizeChangeDelegate = theDelegate;
				// The same delegate added twice gets two sinks and two cookies, and each remove
				// takes away only one of them.
				m_aEventSinkHelpers.Add(aSinkHelper);
            }
        }

		public void remove_OnNeedsSizeChange(_IConversationWindowEvents_OnNeedsSizeChangeEventHandler theDelegate)
        {
            lock (this)
            {
                // There's nothing to do if the connection point is already NULL.
                if (m_aEventSinkHelpers != null)
                {
                    // Loop through all the items in the collection.
                    int aCount = m_aEventSinkHelpers.Count;
                    // aCount is read before RemoveAt and goes stale once an item is removed. The
                    // break right after the removal keeps it from being used to index past the
                    // end.
                    for (int i = 0; i < aCount; i++)
                    {
                        // Check to see if the current sink holds the delegate being removed.
                        _IConversationWindowEvents_SinkHelper aSinkHelper = (_IConversationWindowEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Sinks for the other event share this list with a null field here, so
						// they never match. Removing a null or unregistered delegate does nothing.
						if (aSinkHelper.m_OnNeedsSizeChangeDelegate != null && aSinkHelper.m_OnNeedsSizeChangeDelegate.Equals(theDelegate))
                        {
                            // Remove the sink from the list.
                            m_aEventSinkHelpers.RemoveAt(i);

                            // Stop listening for events.
                            m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                            // If this was the last item in the collection, cleanup.
                            if (aCount == 1)
                            {
                                // Release the connection point.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                // Clearing both fields sends the next add back through Init for a
                                // fresh connection point.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

		public void add_OnNeedsAttention(_IConversationWindowEvents_OnNeedsAttentionEventHandler theDelegate)
        {
            lock (this)
            {
				// If this is the first delegate being added then the connection point
				// hasn't been initialized, so compensate.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a new sink helper.
				_IConversationWindowEvents_SinkHelper aSinkHelper = new _IConversationWindowEvents_SinkHelper();
				int aCookie = 0;

				// Start listening for events.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				aSinkHelper.m_dwCookie = aCookie;

				// Add the sink to the list of event sink helpers.
				aSinkHelper.m_OnNeedsAttentionDelegate = theDelegate;
				m_aEventSinkHelpers.Add(aSinkHelper);
            }
        }

		public void remove_OnNeedsAttention(_IConversationWindowEvents_OnNeedsAttentionEventHandler theDelegate)
        {
            lock (this)
            {
                // There's nothing to do if the connection point is already NULL.
                if (m_aEventSinkHelpers != null)
                {
                    // Loop through all the items in the collection.
                    int aCount = m_aEventSinkHelpers.Count;
                    // Same stale-count rule as OnNeedsSizeChange: the break after removal must
                    // stay.
                    for (int i = 0; i < aCount; i++)
                    {
                        // Check to see if the current sink holds the delegate being removed.
                        _IConversationWindowEvents_SinkHelper aSinkHelper = (_IConversationWindowEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Only sinks whose OnNeedsAttention field holds the delegate match, so
						// sinks added for OnNeedsSizeChange are left connected.
						if (aSinkHelper.m_OnNeedsAttentionDelegate != null && aSinkHelper.m_OnNeedsAttentionDelegate.Equals(theDelegate))
                        {
                            // Remove the sink from the list.
                            m_aEventSinkHelpers.RemoveAt(i);

                            // Stop listening for events.
                            m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                            // If this was the last item in the collection, cleanup.
                            if (aCount == 1)
                            {
                                // Release the connection point.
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
		/// The cast throws InvalidCastException unless the object implements
		/// IConnectionPointContainer. The weak reference means this provider does not keep the COM
		/// object alive.
		/// </summary>
		public _IConversationWindowEvents_EventProvider(Object theContainer)
		{
		    IConnectionPointContainer aContainer = (IConnectionPointContainer) theContainer;
			m_wkConnectionPointContainer = new WeakReference(aContainer, false);
		}
		/// <summary>
		/// Unadvises every sink and releases the connection point; SuppressFinalize follows.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				if (m_ConnectionPoint != null)
				{
					foreach (_IConversationWindowEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			GC.SuppressFinalize(this);
		}
    }
	[ComVisible(false)]
	internal sealed partial class _IConversationManagerEvents_EventProvider : _IConversationManagerEvents_Event, IDisposable
    {
        // WeakReference to the COM object's IConnectionPointContainer interface.
        private WeakReference m_wkConnectionPointContainer;
        // EventSinkHelpers for all delegates that have been connected to.
        private ArrayList  m_aEventSinkHelpers;
		// The COM object connection point.
		private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Same role as the window provider's Init, for the conversation manager's event interface.
        /// </summary>
        private void Init()
        {
            IConnectionPoint aConnectionPoint = null;
			// A collected container leaves Target null, and FindConnectionPoint then throws
			// NullReferenceException.
			IConnectionPointContainer aContainer = (IConnectionPointContainer) m_wkConnectionPointContainer.Target;
			Guid aGuid = new Guid(0x25025b1b, 0x0084, 0x44d1, 0xb3, 0x83, 0x9f, 0xfc, 0x9a, 0x99, 0xab, 0xcd);
			aContainer.FindConnectionPoint(ref aGuid, out aConnectionPoint);
			m_ConnectionPoint = (IConnectionPoint) aConnectionPoint;
			// The list exists exactly while the connection point does, and every remove method
			// relies on this.
			m_aEventSinkHelpers = new ArrayList();
        }

		public void add_OnConversationAdded(_IConversationManagerEvents_OnConversationAddedEventHandler theDelegate)
        {
            lock (this)
            {
				// If this is the first delegate being added then the connection point
				// hasn't been initialized, so compensate.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a new sink helper.
				_IConversationManagerEvents_SinkHelper aSinkHelper = new _IConversationManagerEvents_SinkHelper();
				// Advise runs before the sink joins the list, so a failed Advise leaves the list
				// unchanged.
				int aCookie = 0;

				// Start listening for events.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				aSinkHelper.m_dwCookie = aCookie;

				// Add the sink to the list of event sink helpers.
				aSinkHelper.m_OnConversationAddedDelegate = theDelegate;
				// Each add makes its own sink and cookie, even when the delegate is already
				// registered.
				m_aEventSinkHelpers.Add(aSinkHelper);
            }
        }

		public void remove_OnConversationAdded(_IConversationManagerEvents_OnConversationAddedEventHandler theDelegate)
        {
            lock (this)
            {
                // There's nothing to do if the connection point is already NULL.
                if (m_aEventSinkHelpers != null)
                {
                    // Loop through all the items in the collection.
                    int aCount = m_aEventSinkHelpers.Count;
                    // The break after the removal keeps the stale aCount from indexing past the
                    // shortened list.
                    for (int i = 0; i < aCount; i++)
                    {
                        // Check to see if the current sink holds the delegate being removed.
                        _IConversationManagerEvents_SinkHelper aSinkHelper = (_IConversationManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Only sinks that carry the OnConversationAdded delegate match, so sinks
						// for the other three events are never removed here.
						if (aSinkHelper.m_OnConversationAddedDelegate != null && aSinkHelper.m_OnConversationAddedDelegate.Equals(theDelegate))
                        {
                            // Remove the sink from the list.
                            m_aEventSinkHelpers.RemoveAt(i);

                            // Stop listening for events.
                            m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                            // If this was the last item in the collection, cleanup.
                            if (aCount == 1)
                            {
                                // Release the connection point.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                // The last removal across all three events releases the connection
                                // point, and the next add of any event reconnects.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
        }

		public void add_OnConversationRemoved(_IConversationManagerEvents_OnConversationRemovedEventHandler theDelegate)
        {
            lock (this)
            {
				// If this is the first delegate being added then the connection point
				// hasn't been initialized, so compensate.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a new sink helper.
				_IConversationManagerEvents_SinkHelper aSinkHelper = new _IConversationManagerEvents_SinkHelper();
				int aCookie = 0;

				// Start listening for events.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				aSinkHelper.m_dwCookie = aCookie;

				// Add the sink to the list of event sink helpers.
				aSinkHelper.m_OnConversationRemovedDelegate = theDelegate;
				m_aEventSinkHelpers.Add(aSinkHelper);
            }
        }

		public void remove_OnConversationRemoved(_IConversationManagerEvents_OnConversationRemovedEventHandler theDelegate)
        {
            lock (this)
            {
                // There's nothing to do if the connection point is already NULL.
                if (m_aEventSinkHelpers != null)
                {
                    // Loop through all the items in the collection.
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < aCount; i++)
                    {
                        // Check to see if the current sink holds the delegate being removed.
                        _IConversationManagerEvents_SinkHelper aSinkHelper = (_IConversationManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (aSinkHelper.m_OnConversationRemovedDelegate != null && aSinkHelper.m_OnConversationRemovedDelegate.Equals(theDelegate))
                        {
                            // Remove the sink from the list.
                            m_aEventSinkHelpers.RemoveAt(i);

                            // Stop listening for events.
                            m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                            // If this was the last item in the collection, cleanup.
                            if (aCount == 1)
                            {
                                // Release the connection point.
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

		public void add_OnSummarizerStatesChanged(_IConversationManagerEvents_OnSummarizerStatesChangedEventHandler theDelegate)
        {
            lock (this)
            {
				// If this is the first delegate being added then the connection point
				// hasn't been initialized, so compensate.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a new sink helper.
				_IConversationManagerEvents_SinkHelper aSinkHelper = new _IConversationManagerEvents_SinkHelper();
				int aCookie = 0;

				// Start listening for events.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				aSinkHelper.m_dwCookie = aCookie;

				// Add the sink to the list of event sink helpers.
				aSinkHelper.m_OnSummarizerStatesChangedDelegate = theDelegate;
				m_aEventSinkHelpers.Add(aSinkHelper);
            }
        }

		public void remove_OnSummarizerStatesChanged(_IConversationManagerEvents_OnSummarizerStatesChangedEventHandler theDelegate)
        {
            lock (this)
            {
                // There's nothing to do if the connection point is already NULL.
                if (m_aEventSinkHelpers != null)
                {
                    // Loop through all the items in the collection.
                    int aCount = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < aCount; i++)
                    {
                        // Check to see if the current sink holds the delegate being removed.
                        _IConversationManagerEvents_SinkHelper aSinkHelper = (_IConversationManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (aSinkHelper.m_OnSummarizerStatesChangedDelegate != null && aSinkHelper.m_OnSummarizerStatesChangedDelegate.Equals(theDelegate))
                        {
                            // Remove the sink from the list.
                            m_aEventSinkHelpers.RemoveAt(i);

                            // Stop listening for events.
                            m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                            // If this was the last item in the collection, cleanup.
                            if (aCount == 1)
                            {
                                // Release the connection point.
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
		/// The cast fails for objects that are not connection point containers, and the weak
		/// reference leaves the COM object's lifetime to its other owners.
		/// </summary>
		public _IConversationManagerEvents_EventProvider(Object theContainer)
		{
		    IConnectionPointContainer aContainer = (IConnectionPointContainer) theContainer;
			m_wkConnectionPointContainer = new WeakReference(aContainer, false);
		}
		/// <summary>
		/// Unadvises every sink and releases the connection point; SuppressFinalize follows.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				if (m_ConnectionPoint != null)
				{
					foreach (_IConversationManagerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			GC.SuppressFinalize(this);
		}
    }
}
