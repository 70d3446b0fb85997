namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Runtime.InteropServices;
    using SHDocVw;

    /// <summary>
    /// The band's site: the browser hands it in when the band is created and takes it back with null.
    /// </summary>
    public partial class BandObject
    {
        /// <summary>
        /// Service and interface id of the browser application that hosts the band's site.
        /// </summary>
        private static Guid webBrowserAppId = new Guid("0002DF05-0000-0000-C000-000000000046");

        /// <summary>
        /// IUnknown, asked of the service so the answer can be wrapped as the browser class.
        /// </summary>
        private static Guid unknownId = new Guid("00000000-0000-0000-C000-000000000046");

        /// <summary>
        /// Keeps the site for focus reports, finds the browser behind it and tells the subclass.
        /// </summary>
        /// <param name="pUnkSite">Site of the band, or null when the band is removed</param>
        public virtual void SetSite(object pUnkSite)
        {
            this.HostExplorer = null;
            this.BandObjectSite = pUnkSite as IInputObjectSite;
            if (this.BandObjectSite != null)
            {
                object browser;
                ((IServiceProvider)pUnkSite).QueryService(ref webBrowserAppId, ref unknownId, out browser);
                this.HostExplorer = browser as WebBrowserClass ?? (WebBrowserClass)Marshal.CreateWrapperOfType(browser, typeof(WebBrowserClass));
                this.OnExplorerAttached(EventArgs.Empty);
            }
        }
    }
}
