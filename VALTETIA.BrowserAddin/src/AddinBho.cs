namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Galdevia.Collaboration.ClientProxy;
    using Microsoft.Win32;

    /// <summary>
    /// VALTETIA implementaion of IE Browser Helper Object 
    /// </summary>
    /// <remarks>
    /// http://msdn.microsoft.com/en-us/library/aa768301.aspx
    /// In order to make it work you need uncheck following key:
    /// Internet Exploer -> Tools -> Internet Options ->
    /// -> Advanced -> Security ->
    /// -> Enable third-party browser extensions (requires restart)
    /// Checkbox MUST be unchecked.
    /// </remarks>
    [SuppressMessage("Gendarme.Rules.Smells", "AvoidLongParameterListsRule", Justification = "Implementing Microsoft defined interface methods")]
    [SuppressMessage("Gendarme.Rules.Design.Generic", "PreferGenericsOverRefObjectRule", Justification = "Implementing Microsoft defined interface methods")]
    [SuppressMessage("Gendarme.Rules.Naming", "ParameterNamesShouldMatchOverriddenMethodRule", Justification = "Implementing Microsoft defined interface methods")]
    [SuppressMessage("Gendarme.Rules.Design", "AvoidRefAndOutParametersRule", Justification = "Implementing Microsoft defined interface methods")]
    [ComVisible(true)]
    [Guid("18AC984C-D2A5-4185-ACC9-AECE38F2C983")]
    [BandObject(BandObjectStyle.BHO)]
    public partial class AddinBho : BrowserHelperElement, IObjectWithSite, IBrowserElementContext
    {
        /// <summary>
        /// Browser control
        /// </summary>
        private SHDocVw.WebBrowser webBrowser;

        /// <summary>
        /// Container for page data
        /// </summary>
        private WebPage page;

        /// <summary>
        /// Flag for document readiness detection
        /// </summary>
        private bool documentCompleted;

        /// <summary>
        /// Flag for toolbar visibility
        /// </summary>
        private bool tabHasFocus;

        /// <summary>
        /// Flag if service is running 
        /// </summary>
        private bool serviceRunning;

        /// <summary>
        /// Variable used for clearing unused service hartbeat listeners
        /// </summary>
        private bool registered = false;

        /// <summary>
        /// Logger
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// List of urls from FRAME tags
        /// </summary>
        private List<string> urlsFromFrame = new List<string>();

        /// <summary>
        /// Register the helper object with Internet explorer
        /// </summary>
        /// <param name="t">Current type</param>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            // Called during COM registration of the assembly for this type; the registration work
            // itself is done by AddinInstaller.
            AddinInstaller.Register(t);
        }

        /// <summary>
        /// Unregister the helper object with Internet explorer
        /// </summary>
        /// <param name="t">Current type</param>
        [ComUnregisterFunction()]
        public static void Unregister(Type t)
        {
            AddinInstaller.Unregister(t);
        }

        /// <summary>
        /// Gets browser window id to link with correct toolbar
        /// </summary>
        public override int WindowId
        {
            // Before a site is attached this returns 0. Afterwards it returns the browser's HWND,
            // which is the same key the toolbar subscribes with, so a helper and the toolbar in
            // one window are paired.
            get { return null == this.webBrowser ? 0 : this.webBrowser.HWND; }
        }

        /// <summary>
        /// Gets current context of the object
        /// </summary>
        public override IBrowserElementContext Context
        {
            get { return this; }
        }

        /// <summary>
        /// Gets Url
        /// </summary>
        public string Url
        {
            // The Url, Iso and Status getters fall back to empty strings and Unknown until the
            // first page has been created.
            get { return null == this.page ? string.Empty : this.page.Url; }
        }

        /// <summary>
        /// Gets Iso coude
        /// </summary>
        public string Iso
        {
            get { return null == this.page ? string.Empty : this.page.IsoCode; }
        }

        /// <summary>
        /// Gets Marking processing status
        /// </summary>
        public MarkingStatus Status
        {
            get { return null == this.page ? MarkingStatus.Unknown : this.page.Status; }
        }
        
        /// <summary>
        /// Save a copy of the site in unsecure sustem, let monior component to do it's stuff
        /// </summary>
        /// <param name="guid">Interface identifier</param>
        /// <param name="ppvSite">Pointer to Interface. Site pointer</param>
        public void GetSite(ref Guid guid, out object ppvSite)
        {
            // Cast browser to IUnknown
            IntPtr pUnkSite = Marshal.GetIUnknownForObject(this.webBrowser);

            // Ask browser for desired interface
            IntPtr result;
            // GetIUnknownForObject adds a reference to the browser's IUnknown. It is released
            // after the query, so only the queried pointer keeps a reference. The caller receives
            // that pointer boxed as an IntPtr.
            Marshal.QueryInterface(pUnkSite, ref guid, out result);

            ppvSite = result;

            // Decrement IUnknown count
            Marshal.Release(pUnkSite);
        }

        /// <summary>
        /// Check context type and url value.
        /// </summary>
        /// <param name="context">WebBrowser type object</param>
        /// <param name="url">URL of youe Web Page</param>
        /// <returns>true if the context holds a document with a body and url is not a javascript: url</returns>
        private static bool IsHtmlPage(object context, string url)
        {
            // The result starts as true. It becomes false when the document cannot be read, when
            // there is no document or body, or when the URL is a "javascript:" URL.
            bool result = true;

            try
            {
                // Either cast throws InvalidCastException when the context is not a WebBrowser or
                // the content is not an HTML document. The catch below turns that into "not a
                // page".
                SHDocVw.WebBrowser browserDocument = (SHDocVw.WebBrowser)context;
                mshtml.HTMLDocument document = (mshtml.HTMLDocument)browserDocument.Document;
                result = document != null && document.body != null;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                logger.Error("Failed to obtain document for " + url, ce);
                result = false;
            }
            catch (System.InvalidCastException ice)
            {
                logger.Error("Failed to obtain document for " + url, ice);
                result = false;
            }

            //to not process javascript-based pages
            if (url != null && url.StartsWith("javascript:"))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Add URLs from HTML elements container to class field urlsFromFrame
        /// </summary>
        /// <param name="htmlElements">Container of HTML elements</param>
        private void AddUrlsFromHtmlElementsContainer(mshtml.IHTMLElementCollection htmlElements)
        {
            foreach (mshtml.IHTMLElement htmlElement in htmlElements)
            {
                // The src is lower-cased and then normalized, so it can be compared with the
                // normalized navigation URLs in IsUrlFromFrame. Frames showing about:blank are not
                // recorded.
                string url = htmlElement.getAttribute(@"src", 0).ToString().ToLower();

                if (!@"about:blank".Equals(url))
                {
                    this.urlsFromFrame.Add(this.normalizeUrl(url));
                }
            }
        }

        /// <summary>
        /// Found FRAME tags and save its urls to class field urlsFromFrame
        /// </summary>
        private void FindAndSaveFrameUrls()
        {
            // URLs from FRAME and IFRAME tags go into one list. The list grows on every call, and
            // entries leave it only when IsUrlFromFrame matches them.
            mshtml.HTMLDocument document = (mshtml.HTMLDocument)this.webBrowser.Document;
            this.AddUrlsFromHtmlElementsContainer(document.getElementsByTagName(@"FRAME"));
            this.AddUrlsFromHtmlElementsContainer(document.getElementsByTagName(@"IFRAME"));
        }

        /// <summary>
        /// Does url come from one of frame tags
        /// </summary>
        /// <param name="url">URL for check</param>
        /// <returns>true if url come from one of frame oftenly on FRAME iframe case</returns>
        private bool IsUrlFromFrame(object url)
        {
            string lurl = this.normalizeUrl(url.ToString());
            int lurlLen = lurl.Length;
            foreach (string surl in this.urlsFromFrame)
            {
                if (lurl.LastIndexOf(surl) == lurlLen - surl.Length)
                {
                    // A match is consumed, so each recorded frame URL accounts for one navigation.
                    // Removing inside the foreach is possible only because the method returns
                    // straight away.
                    this.urlsFromFrame.Remove(surl);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Normalize URL: lower case, without query string, without trailing slash
        /// </summary>
        /// <param name="url">Original URL</param>
        /// <returns>Normalized URL</returns>
        private string normalizeUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            // remove query string part. It is string after the '?' sign.
            string queryString = url.ToLower().Split('?')[0];
            int queryStringLenth = queryString.Length;
            // For an empty result the position is 0. LastIndexOf then returns -1, which differs
            // from 0, so "" is returned without calling Remove.
            int lastQueryStringCharPosition = 
                queryStringLenth == 0 ? 0 : queryStringLenth - 1; 
            if (queryString.LastIndexOf('/') != lastQueryStringCharPosition)
            {
                return queryString;
            }

            // remove trailing slash if needed
            return queryString.Remove(lastQueryStringCharPosition);
        }

        /// <summary>
        /// Create new DOM entity and traverse it if page status is success 
        /// </summary>
        /// <param name="context">Web browser context</param>
        /// <param name="url">URL of page</param>
        /// <returns>True if page status is success</returns>
        private bool CreateNewDomIfPageStatusSuccess(object context, object url)
        {
            // This local shadows the field. It is true only when the browser is fully loaded and
            // this event's URL is the top-level location, so a frame finishing its load does not
            // pass.
            bool documentCompleted =
                (this.webBrowser.ReadyState == SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE)
                && (this.normalizeUrl(this.webBrowser.LocationURL) == this.normalizeUrl((string)url));

            // This runs even when the page is already complete, so a matching frame URL is
            // consumed either way.
            bool isUrlFromFrame = this.IsUrlFromFrame(url);

            if (isUrlFromFrame || documentCompleted)
            {
                if (documentCompleted)
                {
                    logger.DebugFormat("----- OnDocumentComplete READYSTATE_COMPLETE for {0}", url);
                }

                if (isUrlFromFrame)
                {
                    logger.DebugFormat("----- OnDocumentComplete URL found as sourse in frame on iframe for {0}", url);
                }

                // The field is set before CreateWebPage. OnDownloadComplete reprocesses only while
                // it is true, and a top-level OnBeforeNavigate clears it.
                this.documentCompleted = true;
                this.CreateWebPage((string)url);

                if (this.page.Status == MarkingStatus.Success)
                {
                    // The context may be a frame's browser, while webBrowser is always the
                    // top-level one; both are handed to DOM.
                    DOM dom = new DOM(this.page, (SHDocVw.WebBrowser)context, this.webBrowser);
                    dom.TraverseDocumentWithStateComplete();

                    logger.DebugFormat("----- OnDocumentComplete TraverseDocument passed for {0}", url);

                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Wrapper on top of WebBrowser DocumentComplete handler which will be called when
        /// this event is fired by IWebBrowserEvents2 event source .
        /// </summary>
        /// <param name="context">web browser</param>
        /// <param name="url">URL passed in</param>
        public void OnDocumentComplete(object context, ref object url)
        {
           
            logger.DebugFormat("----- OnDocumentComplete handler starts for {0}", url);

            if (!this.RegisterIfNeeded((string)url))
            {
                return;
            }

            try
            {
                if (!IsHtmlPage(context, (string)url))
                {
                    return;
                }

                // The first attempt runs before frame URLs are collected. After
                // FindAndSaveFrameUrls reads the loaded document, a second attempt lets a URL that
                // has just been seen as a frame src be processed in the same event.
                bool isComplete = this.CreateNewDomIfPageStatusSuccess(context, url);

                this.FindAndSaveFrameUrls();

                if (!isComplete)
                {
                    this.CreateNewDomIfPageStatusSuccess(context, url);
                }
            }
            catch (InvalidCastException ice)
            {
                // A url that is not a string makes the (string) casts above throw, and that ends
                // up here.
                logger.Error(url + " is not an HTML page.", ice);
            }
            catch (ArgumentNullException ane)
            {
                logger.Error("OnDocumentComplete failure.", ane);
            }
        }
        
        /// <summary>
        /// Parses the web page data from url 
        /// </summary>
        /// <param name="url">URL of the Web Page</param>
        [SuppressMessage("Gendarme.Rules.Maintainability", "AvoidLackOfCohesionOfMethodsRule", Justification = "The message is not isolated and logic complie together", Scope = "member")]
        private void CreateWebPage(string url)
        {
            logger.Debug("CreateWebPage url = " + url);

            // The initial service state and the heartbeat subscription are set up only for the
            // first page this instance creates, so the handler is attached once.
            bool oldpageNull = null == this.page;

            this.page = new WebPage(url);

            logger.DebugFormat("----- CreateWebPage for {0}, status is {1}", url, this.page.Status);

            // The update is raised for every new page, whatever its status.
            this.FireUpdatedEvent();

            if (oldpageNull)
            {
                // Every status except Offline counts as the service running.
                this.serviceRunning = this.page.Status == MarkingStatus.Offline ? false : true;

                // Initialize and register the infor about the service
                Monitor.ServiceHeartbeat += OnServiceHeartbeat;
            }
        }
        
        /// <summary>
        /// Used to monitor service heartbeat
        /// Block the Browser control if the service is offline
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void OnServiceHeartbeat(object sender, ServiceHeartbeatEventArgs e)
        {
            // Only a change in service state is acted on. The page exists here, because the
            // subscription is made only after the first page is created and the page is never
            // cleared.
            if (null != e && e.ServiceRunning != this.serviceRunning)
            {
                logger.Debug("Service running change detected : " + e.ServiceRunning.ToString());
                this.serviceRunning = e.ServiceRunning;

                // When the service comes back the page becomes Unknown, which the toolbar shows as
                // needing a refresh. When the service stops the page becomes Offline.
                this.page.Status = this.serviceRunning ? MarkingStatus.Unknown : MarkingStatus.Offline;
                this.FireUpdatedEvent();
            }
        }

        /// <summary>
        /// Raised after all objects are loaded and sizes are calculated
        /// Here we invoke page update once again, because (sometimes) :(
        /// (sometimes) :( (all times) changing.*.php.v1. urls fires OnDocumentComplete 
        /// with Unknown status, but ready state is READYSTATE_COMPLETE already.
        /// I.e. we need fire update event on download complete.
        /// </summary>
        public void OnDownloadComplete()
        {
            logger.Debug("OnDownloadComplete page.Url = " + this.Url);

            // Download completions are ignored until DocumentComplete has processed the current
            // page, and again after a top-level navigation starts. Internet Explorer raises
            // DownloadComplete before DocumentComplete, so the window's first page has none yet.
            if (IsHtmlPage(this.webBrowser, this.Url) && this.documentCompleted)
            {
                this.page.RefreshData();
                // An Unknown result does not replace what the toolbar already shows.
                if (this.page.Status != MarkingStatus.Unknown)
                {
                    this.FireUpdatedEvent();
                }

                if (this.page.Status == MarkingStatus.Success)
                {
                    DOM dom = new DOM(this.page, this.webBrowser, this.webBrowser);
                    dom.TraverseDocumentWithStateComplete();
                }
            }
        }

        /// <summary>
        /// Raised before the navigation will start
        /// </summary>
        /// <param name="context">Current browser object</param> 
        /// <param name="url">URL of the request</param>
        /// <param name="flags">Request flags</param>
        /// <param name="targetFrameName">Target frame name of the browser window</param>
        /// <param name="postData">Post data byte stream</param>
        /// <param name="headers">Headers</param>
        /// <param name="cancel">Cancel the navigation</param>
        public void OnBeforeNavigate(object context, ref object url, ref object flags, ref object targetFrameName,
                ref object postData, ref object headers, ref bool cancel)
        {
            logger.Debug("OnBeforeNavigate url = " + url);

            if (!this.RegisterIfNeeded((string)url))
            {
                return;
            }

            // Only navigations of the top-level browser reset the flag; frame navigations leave it
            // set.
            if (IsHtmlPage(context, (string)url) && this.webBrowser.Equals(context))
            {
                this.documentCompleted = false;
            }
        }

        /// <summary>
        /// Raised when Explorer's frame is reactivated
        /// Try to read state of the windows to see if the items will be visible
        /// </summary>
        /// <param name="windowStateFlags">What has changed</param>
        /// <param name="validFlagsMask">valid flags mask</param>
        public void OnWindowStateChange(uint windowStateFlags, uint validFlagsMask)
        {
            // Focus means the flags are exactly 3; any other combination counts as unfocused. The
            // update fires only on the change from unfocused to focused.
            bool hasFocus = windowStateFlags == 3;
            if (hasFocus && !this.tabHasFocus)
            {
                this.FireUpdatedEvent();
            }

            this.tabHasFocus = hasFocus;
        }
    }
}
