/*
 * Lets managed code subscribe to twelve conversation events exposed by a COM object through its
 * connection point. The provider keeps only a weak reference to the container. On the first
 * handler it asks the container for one connection point. Each added handler gets its own sink
 * helper, advised on that point and kept in a list with its cookie. Removing a handler unadvises
 * its helper. Removing the last helper, or calling Dispose, releases the connection point and
 * clears the list, so the next add starts over from the container. All of this state is changed
 * only under a lock on the provider itself.
 */
namespace CollaborationAPILib {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    internal sealed partial class _IConversationEvents_EventProvider : _IConversationEvents_Event, IDisposable {
        /// <summary>
        /// Weak reference, with resurrection tracking off, to the object handed to the constructor,
        /// so this provider does not keep that object reachable; it is only read in Init, when the
        /// first handler is added.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// One sink helper per successful add, in add order, whichever event it serves; it is null
        /// whenever m_ConnectionPoint is null, and a fresh empty list after Init.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no connection point is held; add checks it to decide whether Init must run
        /// first, and Dispose checks it to decide whether anything needs releasing.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// The cast throws InvalidCastException at construction if the object does not implement
        /// IConnectionPointContainer, so a bad container fails here rather than at the first
        /// subscription.
        /// </summary>
        public _IConversationEvents_EventProvider(object container) {
            m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
        }

        /// <summary>
        /// Unadvises every sink and releases the connection point; SuppressFinalize follows.
        /// </summary>
        public void Dispose() {
            // Same monitor as every add and remove accessor, so teardown cannot interleave with a
            // subscription that is half advised.
            lock (this) {
                // A second Dispose, or a Dispose with no handler ever added, finds this null and
                // skips straight to SuppressFinalize.
                if (m_ConnectionPoint != null) {
                    // Helpers for all twelve events share this list, so every outstanding cookie
                    // is unadvised here, not just those of one event.
                    foreach (_IConversationEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    // Drops the runtime callable wrapper's reference to the connection point right
                    // away instead of waiting for garbage collection.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    // Clearing both fields restores the uninitialized state, so a later add calls
                    // Init again and gets a new connection point.
                    m_aEventSinkHelpers = null;
                }
            }
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Callers hold the lock and have seen m_ConnectionPoint as null. The container must still
        /// be alive: if the weak target has been collected, Target is null and the
        /// FindConnectionPoint call throws NullReferenceException.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
            // The interface ID of the outgoing event interface requested from the container;
            // FindConnectionPoint uses it to pick which connection point to return.
            Guid g = new Guid(new Byte[] {203, 88, 63, 198, 17, 239, 52, 73, 170, 59, 45, 105, 36, 79, 7, 128});
            ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref g, out tmp);
            m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)tmp;
            // Created only after FindConnectionPoint succeeds; if that call throws, both fields
            // stay null and the next add tries Init again.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each add makes a new helper and a new COM subscription, even for a handler already
        /// added. Adding the same delegate twice gives two helpers with two cookies, and it takes
        /// two removes to detach both.
        /// </summary>
        public event _IConversationEvents_OnStateChangedEventHandler OnStateChanged {
            add {
                lock (this) {
                    // Lazy setup: no connection point is looked up until some event gets its first
                    // handler.
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // The connection point returns the cookie that identifies this sink, and
                    // Unadvise later needs it. If Advise throws, the helper never reaches the
                    // list, but the connection point from Init is still held.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Only this event's delegate field is set; the helper's other delegate fields
                    // stay null, and the remove accessors rely on that to tell helpers apart.
                    eventSink.m_OnStateChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            // Finds the first helper whose delegate for this event equals the given handler,
            // unadvises it, and tears down the connection point if it was the last helper.
            remove {
                lock (this) {
                    // A null list means nothing is advised, for example before the first add or
                    // after Dispose, so the remove quietly does nothing.
                    if (m_aEventSinkHelpers != null) {
                        // Count is taken before any removal; the loop breaks right after the
                        // single RemoveAt, so the stale bound is never used to index.
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Helpers made for the other events have null here and are skipped.
                            // Delegate Equals compares target and method, so an equal but
                            // separately created delegate still matches.
                            if (eventSink.m_OnStateChangedDelegate != null && 
                               (eventSink.m_OnStateChangedDelegate.Equals(value))) {
                                   // The helper leaves the list before Unadvise. If Unadvise
                                   // throws, the helper is already gone and its cookie is not
                                   // retried by Dispose.
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // The count is from before the removal. With count 1 the list is
                                  // now empty, so the point is released and both fields cleared;
                                  // with count 3, two helpers remain and the point stays.
                                  if( count <= 1) {
                                      Marshal.ReleaseComObject(m_ConnectionPoint);
                                      m_ConnectionPoint = null;
                                      m_aEventSinkHelpers = null;
                                  }
                                  // Only the first match is removed per call, which mirrors add
                                  // giving each subscription its own helper.
                                  break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same shared connection point and list as the other events; only the delegate
        /// field differs.
        /// </summary>
        public event _IConversationEvents_OnPropertyChangedEventHandler OnPropertyChanged {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // Advise needs the connection point set by Init, which is why the null check
                    // above must come first.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Remove searches this same field, so add and remove for an event must use one
                    // field name.
                    eventSink.m_OnPropertyChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    // Removing a handler that was never added walks the whole list, finds no
                    // match, and changes nothing.
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnPropertyChangedDelegate != null && 
                               (eventSink.m_OnPropertyChangedDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // Trace: handlers on OnStateChanged and OnPropertyChanged make
                                  // count 2. Removing the property handler leaves count 2 here, so
                                  // the point stays for the state handler.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Advises another sink on the same connection point.
        /// </summary>
        public event _IConversationEvents_OnParticipantAddedEventHandler OnParticipantAdded {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // Every add calls Advise once, so the server holds one subscription per helper
                    // in the list.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    eventSink.m_OnParticipantAddedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    // Null also after the last handler of any event was removed, since teardown is
                    // shared by all events.
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnParticipantAddedDelegate != null && 
                               (eventSink.m_OnParticipantAddedDelegate.Equals(value))) {
                                   // RemoveAt shifts later helpers down, which is harmless because
                                   // the loop exits right after.
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Same add and remove scheme as the events above, keyed on the participant-removed
        /// delegate field.
        /// </summary>
        public event _IConversationEvents_OnParticipantRemovedEventHandler OnParticipantRemoved {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // The helper itself is the sink object handed to the connection point.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    eventSink.m_OnParticipantRemovedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // A null handler passed to remove matches nothing, because helpers
                            // with a null field are skipped before Equals is called.
                            if (eventSink.m_OnParticipantRemovedDelegate != null && 
                               (eventSink.m_OnParticipantRemovedDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // This branch releases the connection point that all twelve
                                  // events share, so it runs only when no helper of any event
                                  // remains.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Subscribes the handler through its own sink helper and cookie.
        /// </summary>
        public event _IConversationEvents_OnActionAvailabilityChangedEventHandler OnActionAvailabilityChanged {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // The lock is held across the COM call, so a concurrent remove or Dispose
                    // waits until the cookie is stored and the helper is listed.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    eventSink.m_OnActionAvailabilityChangedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Matches by equality on this event's delegate only; a helper holding
                            // the same delegate for a different event is not touched.
                            if (eventSink.m_OnActionAvailabilityChangedDelegate != null && 
                               (eventSink.m_OnActionAvailabilityChangedDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // Trace: one handler left anywhere gives count 1, so removing it
                                  // releases the point and nulls the list; the next add will call
                                  // Init.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Registers a dedicated sink; nothing is looked up until this or another event's add runs.
        /// </summary>
        public event _IConversationEvents_OnConversationContextAddedEventHandler OnConversationContextAdded {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Stored after Advise has returned and the cookie is saved.
                    eventSink.m_OnConversationContextAddedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnConversationContextAddedDelegate != null && 
                               (eventSink.m_OnConversationContextAddedDelegate.Equals(value))) {
                                   // Removing the helper first keeps the list consistent with the
                                   // sinks that are still advised.
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Handlers for this event are tracked in the same list as every other event.
        /// </summary>
        public event _IConversationEvents_OnConversationContextRemovedEventHandler OnConversationContextRemoved {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    // A failure in Init or Advise here propagates to the caller of +=, and nothing
                    // is added.
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    eventSink.m_OnConversationContextRemovedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnConversationContextRemovedDelegate != null && 
                               (eventSink.m_OnConversationContextRemovedDelegate.Equals(value))) {
                                   // Unadvise uses the cookie saved at add time for this same
                                   // helper.
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Same lazy setup, per-handler sink, and last-one-out teardown as the other events.
        /// </summary>
        public event _IConversationEvents_OnConversationContextLinkClickedEventHandler OnConversationContextLinkClicked {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Only this field is filled, which is how remove later recognises this helper
                    // as a link-clicked subscription.
                    eventSink.m_OnConversationContextLinkClickedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnConversationContextLinkClickedDelegate != null && 
                               (eventSink.m_OnConversationContextLinkClickedDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // Leaves the connection point alive while helpers for any event
                                  // remain.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// A second handler added here reuses the connection point found for the first.
        /// </summary>
        public event _IConversationEvents_OnInitialContextReceivedEventHandler OnInitialContextReceived {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Stored after Advise returns.
                    eventSink.m_OnInitialContextReceivedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnInitialContextReceivedDelegate != null && 
                               (eventSink.m_OnInitialContextReceivedDelegate.Equals(value))) {
                                   // Only the first equal delegate is detached; duplicates need
                                   // one remove each.
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Each += makes a new COM subscription.
        /// </summary>
        public event _IConversationEvents_OnInitialContextSentEventHandler OnInitialContextSent {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Stored after Advise returns.
                    eventSink.m_OnInitialContextSentDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnInitialContextSentDelegate != null && 
                               (eventSink.m_OnInitialContextSentDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // Trace: three helpers give count 3, so removing one unadvises
                                  // only its cookie and keeps the point.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Adding registers one more sink on the shared connection point.
        /// </summary>
        public event _IConversationEvents_OnContextDataReceivedEventHandler OnContextDataReceived {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Stored after Advise returns.
                    eventSink.m_OnContextDataReceivedDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnContextDataReceivedDelegate != null && 
                               (eventSink.m_OnContextDataReceivedDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // Count 1 means this was the last subscription of any event, so
                                  // the connection point is released.
                                  if( count <= 1) {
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
        }

        /// <summary>
        /// Same subscription scheme, keyed on the context-data-sent delegate field.
        /// </summary>
        public event _IConversationEvents_OnContextDataSentEventHandler OnContextDataSent {
            add {
                lock (this) {
                    if(m_ConnectionPoint == null) {
                        Init();
                    }
                    _IConversationEvents_SinkHelper eventSink = new _IConversationEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(eventSink, out cookie);
                    eventSink.m_dwCookie = cookie;
                    // Stored after Advise returns.
                    eventSink.m_OnContextDataSentDelegate = value;
                    m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int count = m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; ++index) {
                            _IConversationEvents_SinkHelper eventSink = (_IConversationEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (eventSink.m_OnContextDataSentDelegate != null && 
                               (eventSink.m_OnContextDataSentDelegate.Equals(value))) {
                                   m_aEventSinkHelpers.RemoveAt(index);
                                   m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                  // After this teardown, a new += on any event calls Init again,
                                  // which needs the container to still be alive.
                                  if( count <= 1) {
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
        }
    }
}
