/*
 * Connects .NET delegates to a COM event source's recent-contacts connection point. It follows the
 * same lifecycle as the distribution-group provider, for three events. Add accessors find the
 * connection point on first use and advise a new helper per handler. Remove accessors unadvise the
 * first matching helper and release the connection point once the list becomes empty. Every
 * accessor and Dispose locks on the provider instance.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    
    internal sealed partial class _IRecentContactsEvents_EventProvider :
      _IRecentContactsEvents_Event,
      IDisposable
    {
        /// <summary>
        /// A weak reference to the event source, read only in Init.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one helper per subscription across all three events; null whenever no subscription
        /// is active.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no subscription is active, which tells add accessors to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called under the lock from an add accessor when m_ConnectionPoint is null. It finds the
        /// connection point and starts a new, empty helper list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            // The interface ID passed to FindConnectionPoint to select this event interface's
            // connection point.
            Guid iidConnectionPoint = new Guid(new byte[] { 12, 50, 0x1b, 1, 0xc1, 0x9a, 0xde, 0x4d, 0xb5, 0x95, 0x3d, 0, 20, 0x47, 0x2e, 0x2f });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref iidConnectionPoint, out pCP);
            this.m_ConnectionPoint = (IConnectionPoint) pCP;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a new helper with its own cookie, so the same handler added twice is
        /// registered twice.
        /// </summary>
        public void add_OnNameChanged(_IRecentContactsEvents_OnNameChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IRecentContactsEvents_SinkHelper helper = new _IRecentContactsEvents_SinkHelper();
                int pdwCookie = 0;
                // If Advise throws, the helper is not stored, and finally still releases the lock.
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnNameChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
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
        /// Removes only the first helper whose NameChanged delegate equals the handler; it does
        /// nothing when the list is null or nothing matches.
        /// </summary>
        public void remove_OnNameChanged(_IRecentContactsEvents_OnNameChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IRecentContactsEvents_SinkHelper helper = (_IRecentContactsEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnNameChangedDelegate != null) && helper.m_OnNameChangedDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count was read before RemoveAt, so a value of 1 or less means the
                            // list is now empty, and the connection point is released and both
                            // fields reset.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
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
        /// Same subscribe pattern, storing the handler in the ContactAdded field of a new helper.
        /// </summary>
        public void add_OnContactAdded(_IRecentContactsEvents_OnContactAddedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IRecentContactsEvents_SinkHelper helper = new _IRecentContactsEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnContactAddedDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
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
        /// Scans only the ContactAdded field. The loop breaks right after RemoveAt, so the old
        /// count never indexes past the shortened list.
        /// </summary>
        public void remove_OnContactAdded(_IRecentContactsEvents_OnContactAddedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IRecentContactsEvents_SinkHelper helper = (_IRecentContactsEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnContactAddedDelegate != null) && helper.m_OnContactAddedDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // The helper's saved cookie identifies which advise to cancel.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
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
        /// Same subscribe pattern, storing the handler in the ContactRemoved field.
        /// </summary>
        public void add_OnContactRemoved(_IRecentContactsEvents_OnContactRemovedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IRecentContactsEvents_SinkHelper helper = new _IRecentContactsEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnContactRemovedDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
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
        /// Removes the first matching ContactRemoved registration. The connection point stays open
        /// while helpers for other events remain.
        /// </summary>
        public void remove_OnContactRemoved(_IRecentContactsEvents_OnContactRemovedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IRecentContactsEvents_SinkHelper helper = (_IRecentContactsEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnContactRemovedDelegate != null) && helper.m_OnContactRemovedDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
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
        /// Stores the source only; the cast throws InvalidCastException at once if the object lacks
        /// IConnectionPointContainer.
        /// </summary>
        public _IRecentContactsEvents_EventProvider(object RCW)
        {
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) RCW, false);
        }

        /// <summary>
        /// Unadvises every sink and releases the connection point; SuppressFinalize follows.
        /// </summary>
        public void Dispose()
        {
            // Uses the accessors' monitor, so teardown cannot overlap a concurrent add or remove.
            lock (this)
            {
                // Null means nothing is subscribed, so repeated Dispose calls do nothing.
                if (m_ConnectionPoint != null)
                {
                    // Unadvises every remaining helper by its cookie, across all three events,
                    // before the connection point is released.
                    foreach (_IRecentContactsEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
