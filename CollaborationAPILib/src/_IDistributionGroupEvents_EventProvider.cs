/*
 * Connects .NET delegates to a COM event source's distribution-group connection point. Each add_
 * accessor finds the connection point on the first call. It then creates a new sink helper,
 * advises it to get a cookie, and stores the handler in the helper's field for that one event.
 * Each remove_ accessor unadvises the first helper holding an equal delegate, and releases the
 * connection point when that helper was the last one. All accessors and Dispose lock on the
 * provider instance, because they share the helper list and the connection point.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;
    
    internal sealed partial class _IDistributionGroupEvents_EventProvider :
      _IDistributionGroupEvents_Event,
      IDisposable
    {
        /// <summary>
        /// Held as a weak reference, so this field does not by itself keep the COM source object
        /// alive; only Init reads it, through Target.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscription, each with its own cookie, across all event
        /// kinds. It is null before the first add, and null again after the last remove or after
        /// Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no subscription is active. Add accessors test it to decide whether Init must
        /// run, and teardown resets it to null.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the event interface and starts an empty helper list. Add
        /// accessors call it under the lock, only when m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            // FindConnectionPoint is asked for the connection point matching this interface ID.
            Guid iidConnectionPoint = new Guid(new byte[] { 0x80, 0xe2, 0x2e, 8, 110, 0x72, 0x7f, 0x41, 0x99, 0xcb, 0x81, 160, 0xcc, 0xbf, 0xf8, 0x83 });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref iidConnectionPoint, out pCP);
            this.m_ConnectionPoint = (IConnectionPoint) pCP;
            // A new list is made here, so after a full teardown the next add starts with an empty
            // list and a newly found connection point.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Every call advises a new helper with its own cookie, even when the same handler was
        /// already added. Adding one delegate twice therefore leaves two advised helpers in the
        /// list.
        /// </summary>
        public void add_OnNameChanged(_IDistributionGroupEvents_OnNameChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                // The lockTaken form lets the finally block release the monitor only if it was
                // actually acquired.
                Monitor.Enter(this, ref lockTaken);
                // Set up lazily, on the first subscription or on the first one after everything
                // was removed or disposed.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                // If Advise throws, the helper never reaches the list, and finally still releases
                // the lock.
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                // The cookie is kept on the helper because Unadvise needs it again on removal and
                // in Dispose.
                helper.m_dwCookie = pdwCookie;
                // Only this delegate field is set. Remove accessors for other events see null in
                // their own field and skip this helper.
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
        /// Removes one registration of the handler. It scans helpers in the order they were added
        /// and removes the first one whose NameChanged delegate equals the handler. If nothing
        /// matches, it does nothing.
        /// </summary>
        public void remove_OnNameChanged(_IDistributionGroupEvents_OnNameChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                // Null here means nothing was ever added, the last helper was removed, or the
                // provider was disposed, so removal does nothing.
                if (this.m_aEventSinkHelpers != null)
                {
                    // count is read before any removal. The loop breaks right after RemoveAt, so
                    // the shortened list is never indexed with the old bound.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Delegate equality compares the target object and the method, so a new
                        // delegate built from the same object and method matches the stored one.
                        if ((helper.m_OnNameChangedDelegate != null) && helper.m_OnNameChangedDelegate.Equals(handler))
                        {
                            // The helper leaves the list before Unadvise runs, so it is already
                            // gone from the list even if Unadvise throws.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is the size before removal, so count <= 1 means the list is
                            // now empty. Example: with one helper, count is 1 and RemoveAt leaves
                            // 0. The connection point is then released, both fields become null,
                            // and the next add runs Init again.
                            if (count <= 1)
                            {
                                // Releases this wrapper's reference to the connection point
                                // obtained in Init.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Only the first match is removed. With duplicates, each further
                            // remove call takes the next matching helper.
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
        /// Works like add_OnNameChanged, but fills the ContactAdded field. Helpers for every event
        /// share one connection point and one list.
        /// </summary>
        public void add_OnContactAdded(_IDistributionGroupEvents_OnContactAddedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // This field is the one that remove_OnContactAdded tests.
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
        /// Checks only the ContactAdded field; helpers registered for other events have null there
        /// and are passed over.
        /// </summary>
        public void remove_OnContactAdded(_IDistributionGroupEvents_OnContactAddedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnContactAddedDelegate != null) && helper.m_OnContactAddedDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Teardown depends on the total helper count across all event kinds.
                            // Example: with one NameChanged helper and one ContactAdded helper,
                            // count is 2, so removing the ContactAdded one keeps the connection
                            // point open.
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
        /// Same subscribe pattern as the other accessors, storing the handler in the ContactRemoved
        /// field.
        /// </summary>
        public void add_OnContactRemoved(_IDistributionGroupEvents_OnContactRemovedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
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
        /// Removes the first helper whose ContactRemoved delegate equals the handler, and releases
        /// the connection point if that helper was the last one.
        /// </summary>
        public void remove_OnContactRemoved(_IDistributionGroupEvents_OnContactRemovedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnContactRemovedDelegate != null) && helper.m_OnContactRemovedDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // True only when this was the last helper of any event kind.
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
        /// Same subscribe pattern, storing the handler in the ExpansionStateChanged field of a new
        /// helper.
        /// </summary>
        public void add_OnExpansionStateChanged(_IDistributionGroupEvents_OnExpansionStateChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnExpansionStateChangedDelegate = handler;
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
        /// Removes the first matching ExpansionStateChanged registration; a handler that was never
        /// added leaves everything unchanged.
        /// </summary>
        public void remove_OnExpansionStateChanged(_IDistributionGroupEvents_OnExpansionStateChangedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnExpansionStateChangedDelegate != null) && helper.m_OnExpansionStateChangedDelegate.Equals(handler))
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
        /// Same subscribe pattern, storing the handler in the NestedGroupAdded field.
        /// </summary>
        public void add_OnNestedGroupAdded(_IDistributionGroupEvents_OnNestedGroupAddedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnNestedGroupAddedDelegate = handler;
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
        /// Removes the first matching NestedGroupAdded registration, following the same teardown
        /// rule as the other remove accessors.
        /// </summary>
        public void remove_OnNestedGroupAdded(_IDistributionGroupEvents_OnNestedGroupAddedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnNestedGroupAddedDelegate != null) && helper.m_OnNestedGroupAddedDelegate.Equals(handler))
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
        /// Same subscribe pattern, storing the handler in the NestedGroupRemoved field.
        /// </summary>
        public void add_OnNestedGroupRemoved(_IDistributionGroupEvents_OnNestedGroupRemovedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnNestedGroupRemovedDelegate = handler;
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
        /// Removes the first matching NestedGroupRemoved registration.
        /// </summary>
        public void remove_OnNestedGroupRemoved(_IDistributionGroupEvents_OnNestedGroupRemovedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnNestedGroupRemovedDelegate != null) && helper.m_OnNestedGroupRemovedDelegate.Equals(handler))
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
        /// Same subscribe pattern, storing the handler in the DescriptionChanged field.
        /// </summary>
        public void add_OnDescriptionChanged(_IDistributionGroupEvents_OnDescriptionChangedEventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDistributionGroupEvents_SinkHelper helper = new _IDistributionGroupEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnDescriptionChangedDelegate = handler;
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
        /// Removes the first matching DescriptionChanged registration. As in every remove accessor,
        /// removing the last helper also releases the connection point.
        /// </summary>
        public void remove_OnDescriptionChanged(_IDistributionGroupEvents_OnDescriptionChangedEventHandler handler)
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
                        _IDistributionGroupEvents_SinkHelper helper = (_IDistributionGroupEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnDescriptionChangedDelegate != null) && helper.m_OnDescriptionChangedDelegate.Equals(handler))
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
        /// Only records the event source; no COM call is made until the first add.
        /// </summary>
        public _IDistributionGroupEvents_EventProvider(object RCW)
        {
            // The cast to IConnectionPointContainer throws InvalidCastException here if the object
            // lacks that interface. With false, the weak reference does not track the object
            // through finalization.
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) RCW, false);
        }

        /// <summary>
        /// Unadvises every sink and releases the connection point; SuppressFinalize follows.
        /// </summary>
        public void Dispose()
        {
            // Uses the same monitor as the accessors, so Dispose cannot interleave with an add or
            // remove on another thread.
            lock (this)
            {
                // With no active subscription there is nothing to release, so a second Dispose
                // call does nothing.
                if (m_ConnectionPoint != null)
                {
                    // Each remaining helper, whatever event it serves, is unadvised by its cookie
                    // before the connection point is released.
                    foreach (_IDistributionGroupEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    // Resetting both fields returns the provider to its starting state; a later
                    // add would run Init again.
                    m_aEventSinkHelpers = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}
