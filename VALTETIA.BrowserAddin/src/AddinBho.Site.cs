namespace VALTETIA.BrowserAddin
{
    using Galdevia.Collaboration.ClientProxy;

    /// <summary>
    /// The helper's site: the browser hands itself in when the helper is loaded and null when it
    /// goes.
    /// </summary>
    public partial class AddinBho
    {
        /// <summary>
        /// Leaves the previous browser's events and listeners, and follows the new browser's.
        /// </summary>
        /// <param name="site">The browser, or null when the helper is unloaded</param>
        public void SetSite(object site)
        {
            if (null != this.webBrowser)
            {
                this.webBrowser.DocumentComplete -= this.OnDocumentComplete;
                this.webBrowser.DownloadComplete -= this.OnDownloadComplete;
                this.webBrowser.BeforeNavigate2 -= this.OnBeforeNavigate;
                this.webBrowser.WindowStateChanged -= this.OnWindowStateChange;
                if (this.registered)
                {
                    BrowserHelperEventManager.Instance.Unregister(this);
                    Monitor.ServiceHeartbeat -= this.OnServiceHeartbeat;
                    this.registered = false;
                }
            }

            this.webBrowser = site as SHDocVw.WebBrowser;
            if (null != this.webBrowser)
            {
                this.webBrowser.DocumentComplete += this.OnDocumentComplete;
                this.webBrowser.DownloadComplete += this.OnDownloadComplete;
                this.webBrowser.BeforeNavigate2 += this.OnBeforeNavigate;
                this.webBrowser.WindowStateChanged += this.OnWindowStateChange;
            }
        }

        /// <summary>
        /// Registers the helper with its window's toolbar on its first navigation.
        /// </summary>
        /// <param name="url">URL of the navigation</param>
        /// <returns>false when there is no browser or no URL to handle</returns>
        private bool RegisterIfNeeded(string url)
        {
            if (null == this.webBrowser || null == url)
            {
                return false;
            }

            if (!this.registered)
            {
                BrowserHelperEventManager.Instance.Register(this);
                this.registered = true;
            }

            return true;
        }
    }
}
