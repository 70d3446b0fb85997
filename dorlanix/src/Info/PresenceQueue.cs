/* tab size:4 */

#region "References"

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using SparkManager;

#endregion "References"

namespace dorlanix.Info
{
    /// <summary>
    /// Queues presence subscriptions and subscribes them on a background worker.
    /// This presence only allows 150 slots, shared with the favorite contacts.  If the limit is reached,
    /// no further subscriptions are requested until slots are freed by unsubscribing.
    /// </summary>
    public class PresenceQueue : IDisposable
    {
        /// <summary>
        /// The maximum number of presences allowed to subscribed to.
        /// </summary>
        private const int MAX_ROSTER_LIMIT = 150;

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Thread cancelled
        /// </summary>
        private bool cancelled = false;

        /// <summary>
        /// The limit is being reached.
        /// </summary>
        private bool exceeded = false;

        /// <summary>
        /// Event delegate
        /// </summary>
        private EventHandler limitExceededHandler;

        /// <summary>
        /// Event delegate
        /// </summary>
        private EventHandler processingHandler;

        /// <summary>
        /// The background worker for subscribing the users.
        /// </summary>
        private BackgroundWorker Subscriber = new BackgroundWorker();

        /// <summary>
        /// The list of subscribed users.
        /// </summary>
        private List<String> subscriptions = new List<String>();

        /// <summary>
        /// Any pending subscribes that need to be not subscribed.
        /// </summary>
        private List<String> pendingDeletes = new List<String>();

        /// <summary>
        /// The queue to subscribe presence events.
        /// </summary>
        private readonly Queue<String> queue = new Queue<String>();

        /// <summary>
        /// The lock object for thread-safe.
        /// </summary>
        private readonly Object lockObject = new Object();

        /// <summary>
        /// The notification object.
        /// </summary>
        private AutoResetEvent notification = new AutoResetEvent(false);

        /// <summary>
        /// PresenceQueue Constructor
        /// </summary>
        public PresenceQueue()
        {
            Subscriber.DoWork += Subscriber_DoWork;
            Subscriber.RunWorkerCompleted += Subscriber_RunWorkerCompleted;
            // Needed before Dispose calls CancelAsync, which throws InvalidOperationException on a
            // worker that does not support cancellation.
            Subscriber.WorkerSupportsCancellation = true;
            Subscriber.RunWorkerAsync();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PresenceQueue()
        {
            Dispose();
        }

        /// <summary>
        /// Dispose method which the consumer must call for cleanup.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // CancelAsync only sets a flag, so the event is signalled to wake the worker from
                // WaitOne; without it the worker could stay blocked and the wait below would never
                // end.
                Subscriber.CancelAsync();
                notification.Set();
                // The cancelled flag is set only by Subscriber_RunWorkerCompleted, so this waits
                // until the worker loop has fully returned before disposing it.
                while(!cancelled)
                {
                    Thread.Sleep(50);
                }
                Subscriber.Dispose();
                Clear();
                GC.SuppressFinalize(this);
                disposed = true;
            }
        }

        /// <summary>
        /// Subscribes the handles.
        /// </summary>
        /// <param name="Handles">The handles to subscribe.</param>
        public void Subscribe(String[] Handles)
        {
            // Handles passed while not logged in are dropped without being queued.
            if (EndpointManager.GetInstance().IsLoggedIn)
            {
                for (int i = 0; i < Handles.Length; i++)
                {
                    dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : QUEUE : Subscribe [ " + PresenceRegistry.NormalizeHandle(Handles[i]) + " ]");

                    lock (queue)
                    {
                        queue.Enqueue(Handles[i]);
                    }
                    // The AutoResetEvent merges repeated signals into one wake, which is enough
                    // because the worker drains the whole queue per wake.
                    notification.Set();
                }
            }
        }

        /// <summary>
        /// Unsubscribes the handles.
        /// </summary>
        /// <param name="Handles">The handles to unsubscribe.</param>
        public void Unsubscribe(String[] Handles)
        {
            for (int i = 0; i < Handles.Length; i++)
            {
                // Only handles still waiting in the queue are marked; every handle is still sent
                // in the unsubscribe request below.
                if (queue.Contains(Handles[i]))
                {
                    pendingDeletes.Add(Handles[i]);
                    notification.Set();
                }

                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : Unsubscribe [ " + PresenceRegistry.NormalizeHandle(Handles[i]) + " ]");
            }

            APIInterface.RequestSearchPresenceUnsubscribe(Handles);
        }

        /// <summary>
        /// Cancels the handles to be subscribed.
        /// </summary>
        /// <param name="Handles">The handles to be cancelled.</param>
        public void CancelSubscribe(String[] Handles)
        {
            for (int i = 0; i < Handles.Length; i++)
            {
                if (queue.Contains(Handles[i]))
                {
                    pendingDeletes.Add(Handles[i]);
                    notification.Set();
                }
            }
        }

        /// <summary>
        /// Notifies the handle has been unsubscribed.
        /// </summary>
        /// <param name="Handle">Handle to be remove.</param>
        public void NotifyUnsubscribe(String Handle)
        {
            if (subscriptions.Remove(Handle))
            {
                // A freed slot wakes the worker so a queue stopped at the limit can resume.
                notification.Set();
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : Unsubscribed [ " + Handle + " ]");
            }
        }

        /// <summary>
        /// Cleares presence queue.
        /// </summary>
        public void Clear()
        {
            dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE: QUEUE : Presence queue has been cleared.");

            // The pending deletes are cleared with the queue, so no stale cancellation applies to
            // handles queued later.
            subscriptions.Clear();
            pendingDeletes.Clear();
            queue.Clear();
        }

        /// <summary>
        /// Checks whether the limit has been reached.
        /// </summary>
        public Boolean LimitReached
        {
            get
            {
                // Favorites share the slots: 140 subscriptions plus 10 favorites gives 150, which
                // counts as reached.
                if (subscriptions.Count + GetFavoriteCount() >= MAX_ROSTER_LIMIT)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the favorite count.
        /// </summary>
        /// <returns></returns>
        private int GetFavoriteCount()
        {
            int favoriteCount = 0;
            try
            {
                foreach (var c in WindowLaunchPad.GetInstance().contactsManager.Contacts)
                {
                    // SearchID != null means the contact from search pulse, Id < 0 means external presence
                    // ignored search pulse contacts and external presence
                    if (c.SearchID == null && c.Id >= 0 && c.Favorite)
                    {
                        ++favoriteCount;
                    }
                }
                return favoriteCount;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Occurs when presence limit is reached
        /// </summary>
        public event EventHandler LimitExceeded
        {
            add 
            {
                EventHandler handler = limitExceededHandler;
                EventHandler assumed;
                // The loop retries when another thread replaced the delegate between the read and
                // the exchange, so concurrent adds are never lost.
                do
                {
                    assumed = handler;
                    EventHandler newhandler = (EventHandler) System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref limitExceededHandler, newhandler, assumed);
                } while (handler != assumed);
            } 
            remove 
            {
                EventHandler handler = limitExceededHandler;
                EventHandler assumed;
                // Same retry as in add, so concurrent removes are never lost.
                do
                {
                    assumed = handler;
                    EventHandler newhandler = (EventHandler) System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref limitExceededHandler, newhandler, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// Occurs when processing subscribe
        /// </summary>
        public event EventHandler Processing
        {
            add 
            {
                EventHandler handler = processingHandler;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler newhandler = (EventHandler) System.Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref processingHandler, newhandler, assumed);
                } while (handler != assumed);
            } 
            remove 
            {
                EventHandler handler = processingHandler;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler newhandler = (EventHandler) System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref processingHandler, newhandler, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// Subscribe presence worker
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">argument</param>
        private void Subscriber_DoWork(object sender, DoWorkEventArgs e)
        {
            String Handle;

            do
            {
                notification.WaitOne();
                do
                {
                    if (queue.Count > 0)
                    {
                        bool gotLock = false;

                        try
                        {
                            Monitor.Enter(lockObject, ref gotLock);

                            // detect if the number of roster has exceeded
                            if (LimitReached)
                            {
                                // The exceeded flag makes LimitExceeded fire once per crossing
                                // rather than once per queued handle; both handlers run on the
                                // worker thread while the lock is held.
                                if (!exceeded)
                                {
                                    exceeded = true;
                                    if (limitExceededHandler != null)
                                    {
                                        limitExceededHandler(this, new EventArgs());
                                    }
                                }

                                // Leaves only the inner drain loop; the finally still releases the
                                // lock, and the rest of the queue waits for the next signal, for
                                // example from NotifyUnsubscribe freeing a slot.
                                break;
                            }

                            // detect the processing status
                            if (exceeded)
                            {
                                exceeded = false;

                                if (processingHandler != null)
                                {
                                    processingHandler(this, new EventArgs());
                                }
                            }

                            lock (queue)
                            {
                                Handle = queue.Dequeue();
                            }

                            // A cancelled handle is skipped when dequeued and one matching pending
                            // entry is removed, so a handle queued twice but cancelled once is
                            // still subscribed on its second dequeue.
                            if (!pendingDeletes.Contains(Handle))
                            {
                                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogDebugH("PRESENCE : Subscribe [ " + PresenceRegistry.NormalizeHandle(Handle) + " ]");
                                // The normalized form is stored, so NotifyUnsubscribe frees a slot
                                // only when given a handle equal to that form.
                                subscriptions.Add(PresenceRegistry.NormalizeHandle(Handle));
                                APIInterface.RequestSearchPresenceSubscribe(new String[] { Handle });
                            }
                            else
                            {
                                pendingDeletes.Remove(Handle);
                            }
                        }
                        finally
                        {
                            if (gotLock) 
                                Monitor.Exit(lockObject);
                        }
                    }
                }
                while(queue.Count > 0);
                // Yields the rest of the time slice before cancellation is checked and the worker
                // waits again.
                Thread.Sleep(0);
            }
            while (!Subscriber.CancellationPending && !disposed);
        }

        /// <summary>
        /// Presence worker completed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">RunWorkerCompletedEventArgs information</param>
        private void Subscriber_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            cancelled = true;
        }
    }
}
