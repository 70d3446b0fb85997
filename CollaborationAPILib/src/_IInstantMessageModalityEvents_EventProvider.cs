/*
 * Connects a COM object's connection point for one outgoing event interface to .NET delegates,
 * with one delegate field per event. Each add_ accessor takes the instance lock, runs Init on
 * first use to find the connection point on the container held by weak reference, then advises a
 * new sink helper that carries that one delegate and records the helper with its cookie. Each
 * remove_ accessor unadvises the first helper whose delegate for that event equals the argument.
 * When that helper was the last one, it releases the connection point, so the next add starts
 * again with Init. Dispose unadvises whatever remains, under the same lock.
 */
namespace CollaborationAPILib
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Threading;
	
	[ComVisible(false), EditorBrowsable(EditorBrowsableState.Advanced)]
	internal sealed partial class _IInstantMessageModalityEvents_EventProvider : _IInstantMessageModalityEvents_Event, IDisposable
	{
		/// <summary>
		/// Finds the connection point and starts an empty helper list. Callers hold the instance
		/// lock and call this only while m_ConnectionPoint is null, so the two fields are set up
		/// together.
		/// </summary>
		void Init()
		{
			Guid guid;
			IConnectionPoint connectionPoint = null;
			
			// The byte array is the interface identifier passed to FindConnectionPoint; the Guid
			// byte-array constructor reads the first three groups in little-endian order.
			guid = new Guid(new byte[] {0x49, 0x40, 0xe4, 0x4f, 0x44, 0x4e, 0x9, 0x41, 0xb2, 0x34, 0x4e, 0x4e, 0xfc, 0x13, 0x5a, 0x86});
			
			((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out connectionPoint);
			
			// The field is set only after the lookup returns, so if FindConnectionPoint throws it
			// stays null and the next add retries Init.
			m_ConnectionPoint = (IConnectionPoint) connectionPoint;
			
			// A fresh list loses no live sinks, because Init runs only while the connection point
			// is null, and remove and Dispose always null this list at the same time.
			m_aEventSinkHelpers = new ArrayList();
		}

		#region "Methods"

		/// <summary>
		/// Every call advises a separate sink and adds its own list entry, even for a delegate
		/// already added, so a delegate added twice needs two removes.
		/// </summary>
		public void add_OnModalityStateChanged(_IInstantMessageModalityEvents_OnModalityStateChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				// This is the same monitor Dispose takes with lock (this), so add, remove and
				// Dispose never interleave. lockTaken keeps the finally from exiting a monitor
				// that was never entered.
				Monitor.Enter(this, ref lockTaken);
				// Null means first use, or that a remove or Dispose has released the connection
				// point.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = new _IInstantMessageModalityEvents_SinkHelper();
				
				int cookie = 0;
				
				// Advise runs before the helper is stored, so if it throws, nothing is added to
				// the list.
				m_ConnectionPoint.Advise(_IInstantMessageModalityEvents_SinkHelper, out cookie);
				
				// remove and Dispose pass this cookie to Unadvise to detach exactly this sink.
				_IInstantMessageModalityEvents_SinkHelper.m_dwCookie = cookie;
				
				// Only this one delegate field is set on the helper, so remove accessors for other
				// events see null here and skip it.
				_IInstantMessageModalityEvents_SinkHelper.m_OnModalityStateChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IInstantMessageModalityEvents_SinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Unsubscribes the first matching helper only. A Param that was never added, or a call
		/// before any add, changes nothing.
		/// </summary>
		public void remove_OnModalityStateChanged(_IInstantMessageModalityEvents_OnModalityStateChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// Null before the first add, after the last sink was removed, and after Dispose.
				if (m_aEventSinkHelpers != null)
				{
					// count is read before RemoveAt, and the loop breaks right after a removal, so
					// the shrinking list is never indexed past its end.
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = (_IInstantMessageModalityEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Delegate Equals compares target and invocation list, so a separately
						// built delegate for the same method and target also matches.
						if (_IInstantMessageModalityEvents_SinkHelper.m_OnModalityStateChangedDelegate != null && _IInstantMessageModalityEvents_SinkHelper.m_OnModalityStateChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IInstantMessageModalityEvents_SinkHelper.m_dwCookie);
							// count is the size before removal. With two helpers, the first remove
							// sees count 2 and keeps the connection point; the second sees count 1
							// and falls through to release it.
							if (count > 1)
							{
								break;
							}
							// Releasing the connection point and nulling both fields makes the
							// next add run Init again, and makes later removes stop at the null
							// check.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}

					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same steps as add_OnModalityStateChanged, but only the property-changed delegate field
		/// is filled.
		/// </summary>
		public void add_OnInstantMessagePropertyChanged(_IInstantMessageModalityEvents_OnInstantMessagePropertyChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = new _IInstantMessageModalityEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IInstantMessageModalityEvents_SinkHelper, out cookie);
				
				_IInstantMessageModalityEvents_SinkHelper.m_dwCookie = cookie;
				
				_IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessagePropertyChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IInstantMessageModalityEvents_SinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Matches only helpers whose property-changed delegate is set; the release-on-last rule is
		/// the same.
		/// </summary>
		public void remove_OnInstantMessagePropertyChanged(_IInstantMessageModalityEvents_OnInstantMessagePropertyChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = (_IInstantMessageModalityEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessagePropertyChangedDelegate != null && _IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessagePropertyChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IInstantMessageModalityEvents_SinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}

					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same steps, storing the delegate in the message-received field.
		/// </summary>
		public void add_OnInstantMessageReceived(_IInstantMessageModalityEvents_OnInstantMessageReceivedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = new _IInstantMessageModalityEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IInstantMessageModalityEvents_SinkHelper, out cookie);
				
				_IInstantMessageModalityEvents_SinkHelper.m_dwCookie = cookie;
				
				_IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessageReceivedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IInstantMessageModalityEvents_SinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Removes by the message-received field only, and releases the connection point with the
		/// last helper of any event.
		/// </summary>
		public void remove_OnInstantMessageReceived(_IInstantMessageModalityEvents_OnInstantMessageReceivedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = (_IInstantMessageModalityEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessageReceivedDelegate != null && _IInstantMessageModalityEvents_SinkHelper.m_OnInstantMessageReceivedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IInstantMessageModalityEvents_SinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}

					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same steps, storing the delegate in the typing-changed field.
		/// </summary>
		public void add_OnIsTypingChanged(_IInstantMessageModalityEvents_OnIsTypingChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = new _IInstantMessageModalityEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IInstantMessageModalityEvents_SinkHelper, out cookie);
				
				_IInstantMessageModalityEvents_SinkHelper.m_dwCookie = cookie;
				
				_IInstantMessageModalityEvents_SinkHelper.m_OnIsTypingChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IInstantMessageModalityEvents_SinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Removes by the typing-changed field only.
		/// </summary>
		public void remove_OnIsTypingChanged(_IInstantMessageModalityEvents_OnIsTypingChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = (_IInstantMessageModalityEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IInstantMessageModalityEvents_SinkHelper.m_OnIsTypingChangedDelegate != null && _IInstantMessageModalityEvents_SinkHelper.m_OnIsTypingChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IInstantMessageModalityEvents_SinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}

					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Same steps, storing the delegate in the action-availability field.
		/// </summary>
		public void add_OnActionAvailabilityChanged(_IInstantMessageModalityEvents_OnActionAvailabilityChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = new _IInstantMessageModalityEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IInstantMessageModalityEvents_SinkHelper, out cookie);
				
				_IInstantMessageModalityEvents_SinkHelper.m_dwCookie = cookie;
				
				_IInstantMessageModalityEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IInstantMessageModalityEvents_SinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Removes by the action-availability field only.
		/// </summary>
		public void remove_OnActionAvailabilityChanged(_IInstantMessageModalityEvents_OnActionAvailabilityChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IInstantMessageModalityEvents_SinkHelper _IInstantMessageModalityEvents_SinkHelper = (_IInstantMessageModalityEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IInstantMessageModalityEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate != null && _IInstantMessageModalityEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IInstantMessageModalityEvents_SinkHelper.m_dwCookie);
							if (count > 1)
							{
								break;
							}
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
							break;
						}

					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}
		#endregion

		/// <summary>
		/// Only stores the container; no connection point is looked up until the first add.
		/// </summary>
		public _IInstantMessageModalityEvents_EventProvider(Object ConnectionPointContainerObject)
		{
			// The cast throws here if the object does not expose IConnectionPointContainer. The
			// weak reference keeps this provider from holding the container alive.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) ConnectionPointContainerObject);
		}

		/// <summary>
		/// Read only by Init.
		/// </summary>
		WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Helpers currently advised, each holding its own cookie; null whenever m_ConnectionPoint
		/// is null.
		/// </summary>
		ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// One connection point shared by every event of the interface; non-null only from Init
		/// until the last sink is released.
		/// </summary>
		IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Unadvises every sink and releases the connection point; SuppressFinalize follows.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				// A null connection point means no sinks are advised, so a second Dispose does
				// nothing.
				if (m_ConnectionPoint != null)
				{
					// Enumerating the list directly works because nothing is removed during the
					// loop; the list is dropped as a whole afterwards.
					foreach (_IInstantMessageModalityEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
