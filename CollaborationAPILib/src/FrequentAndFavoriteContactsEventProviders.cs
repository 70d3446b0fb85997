/*
 * Bridges COM connection-point events from a collaboration component to .NET delegates, with one
 * provider class for frequent contacts and a matching one for favorite contacts. Each provider
 * keeps only a weak handle to the COM object and looks up its connection point lazily, on the
 * first add_ call. Every add_ creates a fresh sink helper, registers it with Advise and stores the
 * returned cookie beside the delegate. The matching remove_ finds the helper by delegate equality
 * and calls Unadvise with that cookie. When the last helper is removed, or on Dispose or
 * finalization, the connection point is released and the state reset, so a later add_ starts over
 * through Init.
 */
namespace CollaborationAPILib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Implements the frequent-contacts event interface by turning each add_ and remove_ into one
    /// Advise or Unadvise on the COM connection point, with all access serialized by locking on the
    /// provider instance.
    /// </summary>
    internal sealed class _IFrequentContactsEvents_EventProvider : _IFrequentContactsEvents_Event, IDisposable {
        
        /// <summary>
        /// Weak so that holding the provider does not by itself keep the COM container reachable;
        /// Init is the only reader and needs the target still alive when it runs.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink helper per subscribed delegate, in subscription order; null until the
        /// first add_ and again after the last remove_ or Cleanup.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Non-null exactly while subscriptions exist: set by Init, cleared when the final helper
        /// is removed or by Cleanup, and tested by each add_ to decide whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the outgoing interface whose IID is built below and
        /// starts an empty helper list; called only under the lock when m_ConnectionPoint is null,
        /// so it never discards a list that still has live helpers.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            // The 16 bytes form the interface ID passed to FindConnectionPoint; they must match
            // the event interface the sink helper implements, or the lookup or the later Advise
            // fails.
            System.Guid tmpIID = new System.Guid(new byte[] {
                        146,
                        108,
                        24,
                        170,
                        30,
                        24,
                        127,
                        65,
                        177,
                        80,
                        252,
                        160,
                        243,
                        103,
                        224,
                        252});
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmpConnectionPoint));
            // The list is created only after the lookup has returned, so an exception from
            // FindConnectionPoint leaves m_ConnectionPoint null and the next add_ retries Init.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Subscribes one delegate; adding the same delegate twice yields two helpers and two
        /// cookies, and each needs its own remove_ call.
        /// </summary>
        public void add_OnNameChanged(_IFrequentContactsEvents_OnNameChangedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // Each handler gets its own sink with only this event's delegate set, so the other
                // event fields on the helper stay null, which the remove_ methods rely on.
                _IFrequentContactsEvents_SinkHelper tmpSinkHelper = new _IFrequentContactsEvents_SinkHelper();
                int tmpCookie = 0;
                // Advise runs before the helper is stored; if it throws, the exception propagates
                // and the list is unchanged, so no helper without a cookie is ever kept.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                // The cookie is the only handle Unadvise accepts, so it must stay with the helper
                // for remove_ and Cleanup.
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnNameChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes the first helper whose delegate for this event equals value; an unknown
        /// delegate, or a call before any add_, changes nothing.
        /// </summary>
        public void remove_OnNameChanged(_IFrequentContactsEvents_OnNameChangedEventHandler value) {
            lock (this) {
                // Null means no subscription is active, either before the first add_ or after the
                // connection point was released.
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFrequentContactsEvents_SinkHelper tmpSinkHelper = ((_IFrequentContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        // The null test skips helpers created for the other events of this
                        // interface, since only one delegate field is set per helper; delegate
                        // Equals compares target and method, so a new delegate built from the same
                        // method on the same object still matches.
                        if (((tmpSinkHelper.m_OnNameChangedDelegate != null) 
                                    && tmpSinkHelper.m_OnNameChangedDelegate.Equals(value))) {
                            // The loop breaks right after this removal, so shifting later entries
                            // down never collides with the fixed tmpCount bound.
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // tmpCount is the size before removal. Example: with three helpers,
                            // tmpCount is 3, so the loop stops and the connection point stays for
                            // the two left; with one helper, tmpCount is 1 and execution falls
                            // through to the release.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            // The last subscriber is gone, so the connection point is released and
                            // both fields nulled; the next add_ for any event of this interface
                            // calls Init again.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same scheme as add_OnNameChanged, storing the delegate in the contact-added slot of a
        /// new helper.
        /// </summary>
        public void add_OnContactAdded(_IFrequentContactsEvents_OnContactAddedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFrequentContactsEvents_SinkHelper tmpSinkHelper = new _IFrequentContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnContactAddedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Same search as remove_OnNameChanged, but matching only helpers whose contact-added
        /// delegate is set.
        /// </summary>
        public void remove_OnContactAdded(_IFrequentContactsEvents_OnContactAddedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFrequentContactsEvents_SinkHelper tmpSinkHelper = ((_IFrequentContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnContactAddedDelegate != null) 
                                    && tmpSinkHelper.m_OnContactAddedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same scheme as add_OnNameChanged for the contact-removed slot.
        /// </summary>
        public void add_OnContactRemoved(_IFrequentContactsEvents_OnContactRemovedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFrequentContactsEvents_SinkHelper tmpSinkHelper = new _IFrequentContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnContactRemovedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches only helpers carrying a contact-removed delegate; the last removal of any kind
        /// releases the connection point shared by all events.
        /// </summary>
        public void remove_OnContactRemoved(_IFrequentContactsEvents_OnContactRemovedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFrequentContactsEvents_SinkHelper tmpSinkHelper = ((_IFrequentContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnContactRemovedDelegate != null) 
                                    && tmpSinkHelper.m_OnContactRemovedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same scheme as add_OnNameChanged for the position-changed slot.
        /// </summary>
        public void add_OnContactPositionChanged(_IFrequentContactsEvents_OnContactPositionChangedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFrequentContactsEvents_SinkHelper tmpSinkHelper = new _IFrequentContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnContactPositionChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches only helpers carrying a position-changed delegate.
        /// </summary>
        public void remove_OnContactPositionChanged(_IFrequentContactsEvents_OnContactPositionChangedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFrequentContactsEvents_SinkHelper tmpSinkHelper = ((_IFrequentContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnContactPositionChangedDelegate != null) 
                                    && tmpSinkHelper.m_OnContactPositionChangedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException when the object does not implement
        /// IConnectionPointContainer, so a provider is never built around an object without
        /// connection points; nothing is looked up until the first add_.
        /// </summary>
        public _IFrequentContactsEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
        }
        
        /// <summary>
        /// Runs only if Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~_IFrequentContactsEvents_EventProvider() {
            this.Cleanup();
        }
        
        /// <summary>
        /// Unadvises every remaining helper and releases the connection point; any exception is
        /// caught and ignored, and the finally block nulls both fields either way, so a repeated
        /// call finds m_ConnectionPoint null and does nothing.
        /// </summary>
        private void Cleanup() {
            lock (this) {
                try {
                    if ((this.m_ConnectionPoint != null)) {
                        // When m_ConnectionPoint is non-null the helper list is also non-null,
                        // because Init sets both and every release path clears both.
                        int tmpCount = this.m_aEventSinkHelpers.Count;
                        int tmpIndex = 0;
                        for (
                        ; (tmpIndex < tmpCount); 
                        ) {
                            _IFrequentContactsEvents_SinkHelper tmpSinkHelper = ((_IFrequentContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                            // If one Unadvise throws, the remaining helpers are skipped and
                            // ReleaseComObject is not reached, because the catch wraps the whole
                            // loop.
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            tmpIndex = (tmpIndex + 1);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    }
                }
                catch (System.Exception) {
                }
                finally {
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
        
        /// <summary>
        /// Cleanup runs first, then SuppressFinalize, so the finalizer does not repeat the work; a
        /// later add_ still works, because it finds m_ConnectionPoint null and runs Init again.
        /// </summary>
        public void Dispose() {
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Mirrors the frequent-contacts provider for the favorite-contacts event interface, with the
    /// same fields, lifecycle and locking, but a different interface ID and sink helper type and no
    /// position-changed event.
    /// </summary>
    internal sealed class _IFavoriteContactsEvents_EventProvider : _IFavoriteContactsEvents_Event, IDisposable {
        
        private System.WeakReference m_wkConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same lookup as the frequent-contacts Init, and it equally requires the weak target to be
        /// alive.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint = null;
            // Interface ID of the favorite-contacts outgoing interface; it must agree with the
            // interface that _IFavoriteContactsEvents_SinkHelper implements.
            System.Guid tmpIID = new System.Guid(new byte[] {
                        19,
                        46,
                        180,
                        218,
                        10,
                        80,
                        154,
                        64,
                        172,
                        52,
                        193,
                        191,
                        71,
                        25,
                        238,
                        46});
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmpConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// One helper and one cookie per call, as in the frequent-contacts provider.
        /// </summary>
        public void add_OnNameChanged(_IFavoriteContactsEvents_OnNameChangedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = new _IFavoriteContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnNameChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose name-changed delegate equals value, leaving helpers for
        /// the other events in place.
        /// </summary>
        public void remove_OnNameChanged(_IFavoriteContactsEvents_OnNameChangedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = ((_IFavoriteContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnNameChangedDelegate != null) 
                                    && tmpSinkHelper.m_OnNameChangedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // tmpCount counts the list before removal, so a value of 1 means the
                            // list is now empty and the connection point is released below.
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the delegate in the contact-added slot of a new helper.
        /// </summary>
        public void add_OnContactAdded(_IFavoriteContactsEvents_OnContactAddedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = new _IFavoriteContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnContactAddedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches only helpers whose contact-added delegate is set.
        /// </summary>
        public void remove_OnContactAdded(_IFavoriteContactsEvents_OnContactAddedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = ((_IFavoriteContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnContactAddedDelegate != null) 
                                    && tmpSinkHelper.m_OnContactAddedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the delegate in the contact-removed slot of a new helper.
        /// </summary>
        public void add_OnContactRemoved(_IFavoriteContactsEvents_OnContactRemovedEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = new _IFavoriteContactsEvents_SinkHelper();
                int tmpCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);
                tmpSinkHelper.m_dwCookie = tmpCookie;
                tmpSinkHelper.m_OnContactRemovedDelegate = value;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches only helpers whose contact-removed delegate is set; removing the final helper of
        /// any kind resets the provider.
        /// </summary>
        public void remove_OnContactRemoved(_IFavoriteContactsEvents_OnContactRemovedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tmpCount = this.m_aEventSinkHelpers.Count;
                    int tmpIndex = 0;
                    for (
                    ; (tmpIndex < tmpCount); 
                    ) {
                        _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = ((_IFavoriteContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                        if (((tmpSinkHelper.m_OnContactRemovedDelegate != null) 
                                    && tmpSinkHelper.m_OnContactRemovedDelegate.Equals(value))) {
                            this.m_aEventSinkHelpers.RemoveAt(tmpIndex);
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((tmpCount > 1)) {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        tmpIndex = (tmpIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast to IConnectionPointContainer throws for an object without connection points,
        /// and the reference is held weakly.
        /// </summary>
        public _IFavoriteContactsEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container)), false);
        }
        
        ~_IFavoriteContactsEvents_EventProvider() {
            this.Cleanup();
        }
        
        /// <summary>
        /// Same teardown as the frequent-contacts Cleanup: failures are ignored, and both fields
        /// are reset in finally.
        /// </summary>
        private void Cleanup() {
            lock (this) {
                try {
                    if ((this.m_ConnectionPoint != null)) {
                        int tmpCount = this.m_aEventSinkHelpers.Count;
                        int tmpIndex = 0;
                        for (
                        ; (tmpIndex < tmpCount); 
                        ) {
                            _IFavoriteContactsEvents_SinkHelper tmpSinkHelper = ((_IFavoriteContactsEvents_SinkHelper)(this.m_aEventSinkHelpers[tmpIndex]));
                            this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            tmpIndex = (tmpIndex + 1);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    }
                }
                catch (System.Exception) {
                }
                finally {
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
        
        /// <summary>
        /// Same order as the frequent-contacts Dispose, so finalization does not run Cleanup a
        /// second time.
        /// </summary>
        public void Dispose() {
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
