/*
 * Connects the COM connection point of the participant event interface to .NET delegates for three
 * events: property change, mute change and action availability. It uses the same scheme as the
 * instant-message provider: a lazy lookup under the instance lock on the first add, one advised
 * sink helper and cookie per added delegate, and release of the connection point when the last
 * helper is removed or on Dispose.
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
	internal sealed partial class _IParticipantEvents_EventProvider : _IParticipantEvents_Event, IDisposable
	{
		/// <summary>
		/// Runs only under the instance lock while m_ConnectionPoint is null, setting the
		/// connection point and a new empty helper list together.
		/// </summary>
		void Init()
		{
			Guid guid;
			IConnectionPoint connectionPoint = null;
			
			// Interface identifier handed to FindConnectionPoint. The Guid byte-array constructor
			// reads its first three groups in little-endian order.
			guid = new Guid(new byte[] {0x5d, 0x6b, 0x98, 0x6a, 0xec, 0xe5, 0x95, 0x43, 0xad, 0x2d, 0xe, 0x62, 0xb7, 0x2d, 0xa7, 0x76});
			
			((IConnectionPointContainer) m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out connectionPoint);
			
			// Assigned only after a successful lookup, so a throwing lookup leaves the field null
			// and the next add retries.
			m_ConnectionPoint = (IConnectionPoint) connectionPoint;
			
			m_aEventSinkHelpers = new ArrayList();
		}

		#region "Methods"

		/// <summary>
		/// Each call advises its own sink and list entry, even when the same delegate is already
		/// added.
		/// </summary>
		public void add_OnPropertyChanged(_IParticipantEvents_OnPropertyChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// Null on first use, or after the last sink was removed or Dispose ran.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = new _IParticipantEvents_SinkHelper();
				
				int cookie = 0;
				
				// Advise happens before the helper is listed, so a failing Advise leaves the list
				// unchanged.
				m_ConnectionPoint.Advise(_IParticipantEvents_SinkHelper, out cookie);
				
				_IParticipantEvents_SinkHelper.m_dwCookie = cookie;
				
				// Only the property-changed field is set, so the other remove accessors skip this
				// helper.
				_IParticipantEvents_SinkHelper.m_OnPropertyChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IParticipantEvents_SinkHelper);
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
		/// Unadvises only the first helper whose property-changed delegate equals Param. An unknown
		/// Param, or a call before any add, does nothing.
		/// </summary>
		public void remove_OnPropertyChanged(_IParticipantEvents_OnPropertyChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					// The pre-removal size drives both the loop bound and the last-helper test
					// below.
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = (_IParticipantEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Delegate Equals matches a separately built delegate with the same target
						// and method.
						if (_IParticipantEvents_SinkHelper.m_OnPropertyChangedDelegate != null && _IParticipantEvents_SinkHelper.m_OnPropertyChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IParticipantEvents_SinkHelper.m_dwCookie);
							// For example, removing one of three helpers sees count 3 and keeps
							// the connection point; removing the only one sees count 1 and
							// releases it.
							if (count > 1)
							{
								break;
							}
							// After the release, the next add runs Init again and later removes
							// stop at the null list check.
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
		/// Same steps, filling the mute-changed field.
		/// </summary>
		public void add_OnIsMutedChanged(_IParticipantEvents_OnIsMutedChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = new _IParticipantEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IParticipantEvents_SinkHelper, out cookie);
				
				_IParticipantEvents_SinkHelper.m_dwCookie = cookie;
				
				_IParticipantEvents_SinkHelper.m_OnIsMutedChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IParticipantEvents_SinkHelper);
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
		/// Matches on the mute-changed field only.
		/// </summary>
		public void remove_OnIsMutedChanged(_IParticipantEvents_OnIsMutedChangedEventHandler Param)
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
						_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = (_IParticipantEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IParticipantEvents_SinkHelper.m_OnIsMutedChangedDelegate != null && _IParticipantEvents_SinkHelper.m_OnIsMutedChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IParticipantEvents_SinkHelper.m_dwCookie);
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
		/// Same steps, filling the action-availability field.
		/// </summary>
		public void add_OnActionAvailabilityChanged(_IParticipantEvents_OnActionAvailabilityChangedEventHandler Param)
		{
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				
				_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = new _IParticipantEvents_SinkHelper();
				
				int cookie = 0;
				
				m_ConnectionPoint.Advise(_IParticipantEvents_SinkHelper, out cookie);
				
				_IParticipantEvents_SinkHelper.m_dwCookie = cookie;
				
				_IParticipantEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate = Param;
				
				m_aEventSinkHelpers.Add(_IParticipantEvents_SinkHelper);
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
		/// Matches on the action-availability field only.
		/// </summary>
		public void remove_OnActionAvailabilityChanged(_IParticipantEvents_OnActionAvailabilityChangedEventHandler Param)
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
						_IParticipantEvents_SinkHelper _IParticipantEvents_SinkHelper = (_IParticipantEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (_IParticipantEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate != null && _IParticipantEvents_SinkHelper.m_OnActionAvailabilityChangedDelegate.Equals(Param))
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(_IParticipantEvents_SinkHelper.m_dwCookie);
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

		public _IParticipantEvents_EventProvider(Object ConnectionPointContainerObject)
		{
			// Throws at construction if the object lacks IConnectionPointContainer. The weak
			// reference keeps the provider from holding the container alive.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) ConnectionPointContainerObject);
		}
		
		WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Null whenever m_ConnectionPoint is null.
		/// </summary>
		ArrayList m_aEventSinkHelpers;
		IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Unadvises every sink and releases the connection point; SuppressFinalize follows.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				// Null means nothing is advised, so repeated Dispose calls are harmless.
				if (m_ConnectionPoint != null)
				{
					// Nothing is removed during enumeration; the whole list is dropped after the
					// loop.
					foreach (_IParticipantEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
