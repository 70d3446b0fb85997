namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Runtime.InteropServices;
    using mshtml;

    /// <summary>
    /// Hands an HTML element's event to a .NET handler: the browser calls the default member of the
    /// object attached to the element, which calls the handler with this proxy as sender.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class HtmlEventProxy
    {
        private readonly EventHandler eventHandler;

        private HtmlEventProxy(IHTMLElement2 htmlElement, EventHandler eventHandler)
        {
            this.HTMLElement = htmlElement;
            this.eventHandler = eventHandler;
        }

        /// <summary>
        /// Gets the element the event is attached to.
        /// </summary>
        public IHTMLElement2 HTMLElement { get; private set; }

        /// <summary>
        /// Attaches a handler to an element's event, such as "onmouseover".
        /// </summary>
        public static HtmlEventProxy Create(string eventName, IHTMLElement htmlElement, EventHandler eventHandler)
        {
            HtmlEventProxy proxy = new HtmlEventProxy((IHTMLElement2)htmlElement, eventHandler);
            proxy.HTMLElement.attachEvent(eventName, proxy);
            return proxy;
        }

        /// <summary>
        /// Called by the browser when the event fires.
        /// </summary>
        [DispId(0)]
        public void Invoke()
        {
            this.eventHandler(this, EventArgs.Empty);
        }
    }
}
