namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Marking state of a page.
    /// </summary>
    public enum MarkingStatus
    {
        /// <summary>
        /// Not known yet, or the service came back and the page needs a refresh.
        /// </summary>
        Unknown,

        /// <summary>
        /// The collaboration service did not answer.
        /// </summary>
        Offline,

        /// <summary>
        /// The page may be marked.
        /// </summary>
        Success,

        /// <summary>
        /// The page's site is blocked for marking.
        /// </summary>
        Blocked,

        /// <summary>
        /// Only custom rules are in use and none applies to the page.
        /// </summary>
        Ignored,
    }

    /// <summary>
    /// What a browser helper knows of the page it shows.
    /// </summary>
    public interface IBrowserElementContext
    {
        string Url { get; }

        string Iso { get; }

        MarkingStatus Status { get; }
    }

    /// <summary>
    /// A helper living in one browser window, reporting its page to the window's toolbar.
    /// </summary>
    public abstract class BrowserHelperElement
    {
        /// <summary>
        /// Gets the handle of the browser window the helper lives in.
        /// </summary>
        public abstract int WindowId { get; }

        /// <summary>
        /// Gets the helper's page state.
        /// </summary>
        public abstract IBrowserElementContext Context { get; }

        /// <summary>
        /// Reports the helper's current page state to its window's toolbar.
        /// </summary>
        protected void FireUpdatedEvent()
        {
            BrowserHelperEventManager.Instance.OnHelperUpdated(this);
        }
    }

    /// <summary>
    /// A helper's page state as reported to a toolbar.
    /// </summary>
    public class HelperUpdatedEventArgs : EventArgs
    {
        public HelperUpdatedEventArgs(IBrowserElementContext context)
        {
            this.Url = context.Url;
            this.Iso = context.Iso;
            this.Status = context.Status;
        }

        public string Url { get; private set; }

        public string Iso { get; private set; }

        public MarkingStatus Status { get; private set; }
    }

    /// <summary>
    /// Pairs the helpers of the process with the toolbars of their windows.
    /// </summary>
    public sealed class BrowserHelperEventManager
    {
        private static readonly BrowserHelperEventManager instance = new BrowserHelperEventManager();

        private readonly object sync = new object();

        private readonly List<BrowserHelperElement> helpers = new List<BrowserHelperElement>();

        private readonly Dictionary<int, EventHandler<HelperUpdatedEventArgs>> handlers = new Dictionary<int, EventHandler<HelperUpdatedEventArgs>>();

        private BrowserHelperElement activeElement;

        public static BrowserHelperEventManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the state last reported by a registered helper, or null before any has reported.
        /// </summary>
        public HelperUpdatedEventArgs ActiveHelper { get; private set; }

        /// <summary>
        /// Subscribes a toolbar to the reports of the helpers in its window.
        /// </summary>
        public void AddHelperUpdatedHandler(int hwnd, EventHandler<HelperUpdatedEventArgs> handler)
        {
            lock (this.sync)
            {
                EventHandler<HelperUpdatedEventArgs> current;
                this.handlers.TryGetValue(hwnd, out current);
                this.handlers[hwnd] = current + handler;
            }
        }

        internal void Register(BrowserHelperElement helper)
        {
            lock (this.sync)
            {
                if (!this.helpers.Contains(helper))
                {
                    this.helpers.Add(helper);
                }
            }
        }

        /// <summary>
        /// Forgets a helper whose browser has gone; its last report is no longer the active one.
        /// </summary>
        internal void Unregister(BrowserHelperElement helper)
        {
            lock (this.sync)
            {
                this.helpers.Remove(helper);
                if (this.activeElement == helper)
                {
                    this.activeElement = null;
                    this.ActiveHelper = null;
                }
            }
        }

        /// <summary>
        /// Makes a registered helper's state the active one and hands it to its window's toolbars.
        /// </summary>
        internal void OnHelperUpdated(BrowserHelperElement helper)
        {
            HelperUpdatedEventArgs args;
            EventHandler<HelperUpdatedEventArgs> handler;
            lock (this.sync)
            {
                if (!this.helpers.Contains(helper))
                {
                    return;
                }

                args = new HelperUpdatedEventArgs(helper.Context);
                this.activeElement = helper;
                this.ActiveHelper = args;
                this.handlers.TryGetValue(helper.WindowId, out handler);
            }

            if (handler != null)
            {
                handler(helper, args);
            }
        }
    }
}
