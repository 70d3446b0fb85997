/*
 * Lets .NET code subscribe delegates to events raised by a COM object through its connection
 * points, with one provider class for each of three event interfaces. Each provider holds only a
 * weak reference to the connection point container and looks up the connection point the first
 * time a handler is added. Every added handler gets its own sink helper object, advised on the
 * connection point, and its cookie is kept in a shared list so that removal and Dispose can
 * unadvise it. When the last sink is removed, or on Dispose, the connection point is released and
 * both fields are reset, so a later add starts over with a fresh lookup. All add, remove and
 * Dispose calls lock on the provider instance.
 */
namespace CollaborationAPILib
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// _IConversationHistoryEvents_EventProvider が クラスのイベントを実装します
    /// _ConversationHistoryEvents。
    /// </summary>
    internal sealed class _IConversationHistoryEvents_EventProvider : _IConversationHistoryEvents_Event, IDisposable
    {
        // 接続ポイントコンテナ。
        private System.WeakReference m_wkConnectionPointContainer;

        // イベントシンクヘルパ。
        private System.Collections.ArrayList m_aEventSinkHelpers;

        // 「_IConversationHistoryEvents」インタフェースの接続ポイント。
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // 指定した接続ポイントコンテナのイベントプロバイダを初期化します。
        public _IConversationHistoryEvents_EventProvider(object pConnectionPointContainer)
        {
            // 接続ポイントコンテナに関する弱い参照を取得します
            m_wkConnectionPointContainer = new
            System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pConnectionPointContainer, false);
        }

        // このオブジェクトに格納されているすべてのイベントシンク引数を初期化し 
        // 指定した接続ポイントコンテナからデフォルトのソースインタフェースに関連する接続ポイントを入手します。
        private void Init()
        {
            // 初期化します。
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;

            // The sixteen bytes form the interface ID passed to FindConnectionPoint. The
            // Guid(byte[]) constructor reads its first three groups little-endian, so the array
            // order does not match the usual text form of a GUID.
            System.Guid clsid = new System.Guid(new Byte[] {239,113,121,250,65,30,159,66,140,121,218,197,248,141,68,75});

            // 「_IConversationHistoryEvents」インタフェースの接続ポイントに関するポインタを取得します。
            ((
            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref clsid, out pConnectionPoint);
            // Only the add methods call Init, while holding the lock and only when
            // m_ConnectionPoint is null. The container is read through the weak reference each
            // time, so the provider does not keep it alive, and the list is always replaced by a
            // new empty one.
            m_ConnectionPoint = pConnectionPoint;

            // イベントシンクヘルパの配列を作成します。
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 「OnHistoryItemAdded」イベントのイベントハンドラを追加します。
        public void add_OnHistoryItemAdded(_IConversationHistoryEvents_OnHistoryItemAddedEventHandler eventHandler)
        {
            // lockTaken is passed by reference so that the finally block exits the monitor only if
            // Enter actually acquired it, even when an exception interrupts Enter.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null connection point means no handler has been added yet, the last one was
                // removed, or Dispose ran. In each of these cases Init does a fresh lookup and
                // creates a new sink list before advising.
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                // Each handler gets its own sink helper and its own Advise call, even one already
                // added. Adding the same delegate twice therefore yields two sinks with two
                // cookies, and each remove call takes away one of them.
                _IConversationHistoryEvents_SinkHelper sinkHelper = new _IConversationHistoryEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the sink with the COM source and returns the cookie that
                // Unadvise needs later. If it throws, the sink is never added to the list and the
                // finally block still releases the lock.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this event's delegate field is set on the sink and the other delegate
                // fields stay null, which lets the remove methods skip sinks that belong to other
                // events of the same interface.
                sinkHelper.m_OnHistoryItemAddedDelegate = eventHandler;
                // The list keeps sinks in the order they were added, and that is the order remove
                // searches and Dispose unadvises.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // 「OnHistoryItemAdded」イベントのイベントハンドラを削除します。
        public void remove_OnHistoryItemAdded(_IConversationHistoryEvents_OnHistoryItemAddedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null list means Init never ran or the provider was already torn down, so
                // removing does nothing. A handler that was never added also falls through the
                // loop with no effect.
                if ((m_aEventSinkHelpers != null))
                {
                    // numListeners is the count before any removal, which is why the test below
                    // uses > 1: it asks whether at least one sink will remain after this one is
                    // gone.
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IConversationHistoryEvents_SinkHelper sinkHelper = ((_IConversationHistoryEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Matching uses delegate Equals, so a delegate with the same target and
                        // method as the one added will match. Only the first matching sink in list
                        // order is removed.
                        if (((sinkHelper.m_OnHistoryItemAddedDelegate != null) 
                                    && sinkHelper.m_OnHistoryItemAddedDelegate.Equals(eventHandler)))
                        {
                            // The sink leaves the list before Unadvise, and the loop always breaks
                            // right after, so the index shift caused by RemoveAt never affects
                            // iteration.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: with three sinks and a match at index 1, numListeners is 3.
                            // The sink is removed and unadvised, then the loop breaks, leaving two
                            // sinks on a live connection point. With a single sink, numListeners
                            // is 1 and execution goes on to tear everything down.
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            // Releasing the runtime callable wrapper and nulling both fields
                            // returns the provider to its starting state. The next add calls Init
                            // again, and until then remove calls do nothing because the list is
                            // null.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // 「OnPreviousHistoryRetrievalStateChanged」イベントのイベントハンドラを追加します。
        public void add_OnPreviousHistoryRetrievalStateChanged(_IConversationHistoryEvents_OnPreviousHistoryRetrievalStateChangedEventHandler eventHandler)
        {
            // The same lock-and-lazy-lookup pattern as the other add methods applies here; this
            // event's sinks share the one connection point and list with the other events of this
            // interface.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IConversationHistoryEvents_SinkHelper sinkHelper = new _IConversationHistoryEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Setting only the retrieval-state delegate marks this sink as belonging to this
                // event, and it is the field the matching remove method tests.
                sinkHelper.m_OnPreviousHistoryRetrievalStateChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // 「OnPreviousHistoryRetrievalStateChanged」イベントのイベントハンドラを削除します。
        public void remove_OnPreviousHistoryRetrievalStateChanged(_IConversationHistoryEvents_OnPreviousHistoryRetrievalStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If a handler for another event of this interface is still advised, the list is
                // non-null and the search below simply finds no match for sinks whose
                // retrieval-state delegate is null.
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IConversationHistoryEvents_SinkHelper sinkHelper = ((_IConversationHistoryEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnPreviousHistoryRetrievalStateChangedDelegate != null) 
                                    && sinkHelper.m_OnPreviousHistoryRetrievalStateChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Sinks for other events count toward numListeners too. For example,
                            // one history-item sink plus one sink here gives 2, so removing this
                            // one keeps the connection point open for the other.
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // 「OnHistoryActionAvailabilityChanged」イベントのイベントハンドラを追加します。
        public void add_OnHistoryActionAvailabilityChanged(_IConversationHistoryEvents_OnHistoryActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                // The lock is held across Init, Advise and the list insert, so a concurrent remove
                // or Dispose cannot see a sink that is advised but not yet listed.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IConversationHistoryEvents_SinkHelper sinkHelper = new _IConversationHistoryEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Here the availability delegate is the one set, and it is the only field
                // remove_OnHistoryActionAvailabilityChanged compares.
                sinkHelper.m_OnHistoryActionAvailabilityChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // 「OnHistoryActionAvailabilityChanged」イベントのイベントハンドラを削除します。
        public void remove_OnHistoryActionAvailabilityChanged(_IConversationHistoryEvents_OnHistoryActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IConversationHistoryEvents_SinkHelper sinkHelper = ((_IConversationHistoryEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnHistoryActionAvailabilityChangedDelegate != null) 
                                    && sinkHelper.m_OnHistoryActionAvailabilityChangedDelegate.Equals(eventHandler)))
                        {
                            // Removal order matters: once removed from the list, the sink can no
                            // longer be found by a later remove or unadvised twice by Dispose.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            // Reached only when this was the last listed sink of any event, so
                            // releasing the connection point here cannot cut off other handlers.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // Dispose メソッドの省略形。
        public void Dispose()
        {
            // Every advised sink is unadvised and the connection point is released before
            // finalization is suppressed.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null connection point means nothing is advised, so a second Dispose, or one
                // after the last handler was removed, does nothing inside the lock.
                if ((m_ConnectionPoint != null))
                {
                    // This loop reads Count on each pass because nothing is removed from the list.
                    // Sinks are unadvised in the order they were added, and cookies of every event
                    // of the interface are included.
                    for (int index = 0; (index < m_aEventSinkHelpers.Count); index = (index + 1))
                    {
                        m_ConnectionPoint.Unadvise(((_IConversationHistoryEvents_SinkHelper)(m_aEventSinkHelpers[index])).m_dwCookie);
                    }
                    // ReleaseComObject comes only after every cookie is unadvised, because
                    // Unadvise needs the connection point. If an Unadvise throws, the release and
                    // the field resets are skipped and the finally block only releases the lock.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    // Leaving both fields null lets a later add start over through Init, since the
                    // add methods check only m_ConnectionPoint.
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // SuppressFinalize runs after the lock is released, on every normal return, whether or
            // not anything was advised.
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// _IAVModalityEvents_EventProvider クラスの _IAVModalityEvents インターフェイスのイベントを実装し
    /// ます。
    /// </summary>
    internal sealed class _IAVModalityEvents_EventProvider : _IAVModalityEvents_Event, IDisposable
    {
        // 接続ポイントコンテナ。
        private System.WeakReference m_wkConnectionPointContainer;

        // イベントシンクヘルパ。
        private System.Collections.ArrayList m_aEventSinkHelpers;

        // _IAVModalityEvents インターフェイスの接続ポイント。
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // 指定した接続ポイントコンテナのイベントプロバイダを初期化します。
        public _IAVModalityEvents_EventProvider(object pConnectionPointContainer)
        {
            // 接続ポイントコンテナに関する弱い参照を取得します
            m_wkConnectionPointContainer = new
            System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pConnectionPointContainer, false);
        }

        // このオブジェクトに格納されているすべてのイベントシンク引数を初期化し 
        // 指定した接続ポイントコンテナからデフォルトのソースインタフェースに関連する接続ポイントを入手し
        // ます。
        private void Init()
        {
            // 初期化します。
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;

            // This byte array is the interface ID handed to FindConnectionPoint; changing any of
            // its 16 bytes would look up a different connection point.
            System.Guid clsid = new System.Guid(new Byte[] {185,253,210,172,237,152,131,66,170,232,60,217,137,235,217,174});

            // _IAVModalityEvents インターフェイスのポインタへの接続を取得します。
            ((
            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref clsid, out pConnectionPoint);
            // Init runs under the lock of the add method that called it, so two threads adding the
            // first handler at once cannot both create a connection point and a list.
            m_ConnectionPoint = pConnectionPoint;

            // イベントシンクヘルパ配列を作成します。
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // "OnModalityStateChanged" イベントのイベントハンドラを追加します。
        public void add_OnModalityStateChanged(_IAVModalityEvents_OnModalityStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                // Locking on this instance serializes every add, remove and Dispose call on this
                // provider, and it also contends with any outside code that locks on the same
                // object.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IAVModalityEvents_SinkHelper sinkHelper = new _IAVModalityEvents_SinkHelper();
                int cookie = 0;
                // The cookie is stored on the sink right after Advise because it is the only
                // handle Unadvise accepts; without it the sink could not be detached later.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the state-changed delegate is set, so this sink is found by
                // remove_OnModalityStateChanged and ignored by the other three remove methods.
                sinkHelper.m_OnModalityStateChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnModalityStateChanged" イベントのイベントハンドラを削除します。
        public void remove_OnModalityStateChanged(_IAVModalityEvents_OnModalityStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IAVModalityEvents_SinkHelper sinkHelper = ((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // The null check comes first so that sinks added for the property,
                        // contributing, stream or action events, whose state-changed delegate is
                        // null, are passed over without calling Equals.
                        if (((sinkHelper.m_OnModalityStateChangedDelegate != null) 
                                    && sinkHelper.m_OnModalityStateChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: with two sinks listed, numListeners is 2, so after this one
                            // is removed and unadvised the loop breaks and the remaining sink
                            // keeps the connection point. With one sink the provider is reset
                            // below.
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            // After this reset the next add finds m_ConnectionPoint null and calls
                            // Init, which queries the container again through the weak reference.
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnAVModalityPropertyChanged" イベントのイベントハンドラを追加します。
        public void add_OnAVModalityPropertyChanged(_IAVModalityEvents_OnAVModalityPropertyChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                // Each add makes a fresh sink even if the same handler is already advised, so each
                // added copy must be removed separately.
                _IAVModalityEvents_SinkHelper sinkHelper = new _IAVModalityEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnAVModalityPropertyChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnAVModalityPropertyChanged" イベントのイベントハンドラを削除します。
        public void remove_OnAVModalityPropertyChanged(_IAVModalityEvents_OnAVModalityPropertyChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    // Counting once before the loop is enough because the loop always breaks after
                    // its single removal.
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IAVModalityEvents_SinkHelper sinkHelper = ((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnAVModalityPropertyChangedDelegate != null) 
                                    && sinkHelper.m_OnAVModalityPropertyChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            // Release happens only when no sinks of any of this interface's events
                            // remain, since numListeners counts them all.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnIsContributingChanged" イベントのイベントハンドラを追加します。
        public void add_OnIsContributingChanged(_IAVModalityEvents_OnIsContributingChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IAVModalityEvents_SinkHelper sinkHelper = new _IAVModalityEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The contributing-changed delegate is the only one set on this sink;
                // remove_OnIsContributingChanged matches against it.
                sinkHelper.m_OnIsContributingChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnIsContributingChanged" イベントのイベントハンドラを削除します。
        public void remove_OnIsContributingChanged(_IAVModalityEvents_OnIsContributingChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IAVModalityEvents_SinkHelper sinkHelper = ((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnIsContributingChangedDelegate != null) 
                                    && sinkHelper.m_OnIsContributingChangedDelegate.Equals(eventHandler)))
                        {
                            // RemoveAt drops the sink from the list, and Unadvise on the next line
                            // uses the cookie that was saved when it was advised.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnStreamStateChanged" イベントのイベントハンドラを追加します。
        public void add_OnStreamStateChanged(_IAVModalityEvents_OnStreamStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IAVModalityEvents_SinkHelper sinkHelper = new _IAVModalityEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // This sink carries only the stream-state delegate, so removing a stream handler
                // never detaches a handler for another event.
                sinkHelper.m_OnStreamStateChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnStreamStateChanged" イベントのイベントハンドラを削除します。
        public void remove_OnStreamStateChanged(_IAVModalityEvents_OnStreamStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    // numListeners counts sinks for every event of this interface, not just
                    // stream-state handlers.
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IAVModalityEvents_SinkHelper sinkHelper = ((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnStreamStateChangedDelegate != null) 
                                    && sinkHelper.m_OnStreamStateChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnActionAvailabilityChanged" イベントのイベントハンドラを追加します。
        public void add_OnActionAvailabilityChanged(_IAVModalityEvents_OnActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IAVModalityEvents_SinkHelper sinkHelper = new _IAVModalityEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the action-availability delegate is set; this event name also exists on the
                // channel interface, but that provider keeps its own sinks and connection point.
                sinkHelper.m_OnActionAvailabilityChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnActionAvailabilityChanged" イベントのイベントハンドラを削除します。
        public void remove_OnActionAvailabilityChanged(_IAVModalityEvents_OnActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IAVModalityEvents_SinkHelper sinkHelper = ((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnActionAvailabilityChangedDelegate != null) 
                                    && sinkHelper.m_OnActionAvailabilityChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            // The wrapper is released only after the last sink's Unadvise, so no
                            // remaining cookie refers to a released connection point.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // Dispose メソッドの省略形。
        public void Dispose()
        {
            // Every advised sink is unadvised and the connection point is released before
            // finalization is suppressed.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // A null connection point also means the list is null, so the loop below never
                // runs on a null list.
                if ((m_ConnectionPoint != null))
                {
                    for (int index = 0; (index < m_aEventSinkHelpers.Count); index = (index + 1))
                    {
                        // Each listed sink's cookie is unadvised, whatever event it was added for.
                        m_ConnectionPoint.Unadvise(((_IAVModalityEvents_SinkHelper)(m_aEventSinkHelpers[index])).m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Finalization is suppressed even when nothing was advised, after the lock has been
            // released.
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// _IChannelEvents_EventProvider クラスの _IChannelEvents インターフェイスのイベントを実装します
    /// 。
    /// </summary>
    internal sealed class _IChannelEvents_EventProvider : _IChannelEvents_Event, IDisposable
    {
        // 接続ポイントコンテナ。
        private System.WeakReference m_wkConnectionPointContainer;

        // イベントシンクヘルパ。
        private System.Collections.ArrayList m_aEventSinkHelpers;

        // _IChannelEvents インターフェイスの接続ポイント。
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // 指定した接続ポイントコンテナのイベントプロバイダを初期化します。
        public _IChannelEvents_EventProvider(object pConnectionPointContainer)
        {
            // 接続ポイントコンテナに関する弱い参照を取得します
            m_wkConnectionPointContainer = new
            System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pConnectionPointContainer, false);
        }

        // このオブジェクトに格納されているすべてのイベントシンク引数を初期化し 
        // 指定した接続ポイントコンテナからデフォルトのソースインタフェースに関連する接続ポイントを入手し
        // ます。
        private void Init()
        {
            // 初期化します。
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;

            // The interface ID for this provider's connection point is built from these 16 bytes,
            // read by the Guid(byte[]) constructor.
            System.Guid clsid = new System.Guid(new Byte[] {232,186,169,12,40,221,41,73,168,33,77,0,241,18,3,204});

            // _IChannelEvents インターフェイスのポインタへの接続を取得します。
            ((
            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref clsid, out pConnectionPoint);
            // The result of FindConnectionPoint is stored as is; the add methods advise on it
            // immediately after Init returns.
            m_ConnectionPoint = pConnectionPoint;

            // イベントシンクヘルパ配列を作成します。
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // "OnStateChanged" イベントのイベントハンドラを追加します。
        public void add_OnStateChanged(_IChannelEvents_OnStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Lazy lookup: the connection point is found only when the first handler for
                // either channel event is added, and again after a full reset.
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IChannelEvents_SinkHelper sinkHelper = new _IChannelEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Setting only the state-changed delegate ties this sink to remove_OnStateChanged.
                sinkHelper.m_OnStateChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnStateChanged" イベントのイベントハンドラを削除します。
        public void remove_OnStateChanged(_IChannelEvents_OnStateChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IChannelEvents_SinkHelper sinkHelper = ((_IChannelEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Sinks for the action-availability event have a null state-changed
                        // delegate and are skipped by this check.
                        if (((sinkHelper.m_OnStateChangedDelegate != null) 
                                    && sinkHelper.m_OnStateChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // This provider has two events, so a sink of the other event keeps
                            // numListeners above 1 and keeps the connection point alive.
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnActionAvailabilityChanged" イベントのイベントハンドラを追加します。
        public void add_OnActionAvailabilityChanged(_IChannelEvents_OnActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IChannelEvents_SinkHelper sinkHelper = new _IChannelEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The action-availability delegate is stored after Advise, while the lock still
                // blocks removal of this sink.
                sinkHelper.m_OnActionAvailabilityChangedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // "OnActionAvailabilityChanged" イベントのイベントハンドラを削除します。
        public void remove_OnActionAvailabilityChanged(_IChannelEvents_OnActionAvailabilityChangedEventHandler eventHandler)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((m_aEventSinkHelpers != null))
                {
                    int numListeners = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < numListeners); index = (index + 1))
                    {
                        _IChannelEvents_SinkHelper sinkHelper = ((_IChannelEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Only the first sink whose delegate equals the handler is removed; a
                        // second copy of the same handler stays advised.
                        if (((sinkHelper.m_OnActionAvailabilityChangedDelegate != null) 
                                    && sinkHelper.m_OnActionAvailabilityChangedDelegate.Equals(eventHandler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((numListeners > 1))
                            {
                                break;
                            }
                            // Reached only when this was the only sink, so after the release both
                            // fields are reset and the next add looks up the connection point
                            // again.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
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
                    System.Threading.Monitor.Exit(this);
                }
            }

        }

        // Dispose メソッドの省略形。
        public void Dispose()
        {
            // Every advised sink is unadvised and the connection point is released before
            // finalization is suppressed.
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Dispose is guarded by the same lock as add and remove, so no sink can be added
                // or removed while cookies are being unadvised.
                if ((m_ConnectionPoint != null))
                {
                    for (int index = 0; (index < m_aEventSinkHelpers.Count); index = (index + 1))
                    {
                        m_ConnectionPoint.Unadvise(((_IChannelEvents_SinkHelper)(m_aEventSinkHelpers[index])).m_dwCookie);
                    }
                    // Release comes after the loop has unadvised every listed cookie on this
                    // connection point.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            // Called on every normal return, even when no handler was ever added.
            System.GC.SuppressFinalize(this);
        }
    }
}
