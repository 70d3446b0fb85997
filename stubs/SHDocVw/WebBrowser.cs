// Stand-in for the Internet Explorer browser control library (the SHDocVw interop assembly), which
// is not on these machines. It declares only the members that the Internet Explorer add-in (006)
// calls. WebBrowserClass plays the browser window: it loads a page into the mshtml stand-in and
// raises the navigation events an add-in subscribes to, in Internet Explorer's order.
using System;
using System.Net;
using mshtml;

namespace SHDocVw
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4,
    }

    public enum tagREFRESH_CONSTANTS
    {
        REFRESH_NORMAL = 0,
        REFRESH_IFEXPIRED = 1,
        REFRESH_COMPLETELY = 3,
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel);

    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);

    public delegate void DWebBrowserEvents2_DownloadCompleteEventHandler();

    public delegate void DWebBrowserEvents2_WindowStateChangedEventHandler(uint dwWindowStateFlags, uint dwValidFlagsMask);

    public interface WebBrowser
    {
        int HWND { get; }

        object Document { get; }

        tagREADYSTATE ReadyState { get; }

        string LocationURL { get; }

        event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;

        event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
    }

    /// <summary>
    /// One browser window with one page.
    /// </summary>
    public class WebBrowserClass : WebBrowser
    {
        public WebBrowserClass(int hwnd)
        {
            this.HWND = hwnd;
        }

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;

        /// <summary>
        /// Never raised: the stand-in's one window keeps its state.
        /// </summary>
#pragma warning disable 0067
        public event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
#pragma warning restore 0067

        public int HWND { get; }

        public object Document { get; private set; }

        public tagREADYSTATE ReadyState { get; private set; }

        public string LocationURL { get; private set; }

        /// <summary>
        /// Loads the page at the URL (a file or web address), as when the user opens it, unless a
        /// BeforeNavigate2 handler cancels. As in Internet Explorer, DownloadComplete comes when the
        /// page is downloaded and parsed, before DocumentComplete tells that it is complete.
        /// </summary>
        public void Navigate(string url)
        {
            object location = url, flags = null, target = null, postData = null, headers = null;
            bool cancel = false;
            this.BeforeNavigate2?.Invoke(this, ref location, ref flags, ref target, ref postData, ref headers, ref cancel);
            if (cancel)
            {
                return;
            }

            this.ReadyState = tagREADYSTATE.READYSTATE_LOADING;
            string html;
            using (WebClient client = new WebClient())
            {
                html = client.DownloadString(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url) : new Uri(System.IO.Path.GetFullPath(url)));
            }

            this.Document = new HTMLDocumentClass(html, url);
            this.LocationURL = url;
            this.ReadyState = tagREADYSTATE.READYSTATE_INTERACTIVE;
            this.DownloadComplete?.Invoke();
            this.ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
            this.DocumentComplete?.Invoke(this, ref location);
        }

        /// <summary>
        /// Loads the current page again.
        /// </summary>
        public void Refresh2(ref object Level)
        {
            this.Navigate(this.LocationURL);
        }

        /// <summary>
        /// There are no browser bars in the stand-in, so there is nothing to show or hide.
        /// </summary>
        public void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize)
        {
        }
    }
}
