// Stand-in for the Internet Explorer HTML object library: the document, its window and its nodes,
// kept over an HtmlAgilityPack parse of the page. Only what 006 calls, plus what the browser
// stand-in (SHDocVw) needs to load a page and to raise a mouse event on an element as a user would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using HtmlAgilityPack;

namespace mshtml
{
    /// <summary>
    /// A loaded page. Each parsed node has one wrapper, so the same node always compares equal.
    /// </summary>
    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2
    {
        private readonly HtmlDocument page = new HtmlDocument();
        private readonly Dictionary<HtmlNode, HTMLDOMNode> wrappers = new Dictionary<HtmlNode, HTMLDOMNode>();
        private readonly HTMLWindow window = new HTMLWindow();
        private readonly HTMLLocation url;

        public HTMLDocumentClass(string html, string url)
        {
            this.page.LoadHtml(html);
            this.url = new HTMLLocation(url);

            // Internet Explorer's parser gives every document its html and body elements, also
            // where the markup has none (an empty page too): what stands outside the head is in
            // the body.
            this.Complete(this.Complete(this.page.DocumentNode, "html", null), "body", "head");
        }

        /// <summary>
        /// The element of the name under the parent; a missing one is made, holding the parent's
        /// children but its comments and the element named to stay.
        /// </summary>
        private HtmlNode Complete(HtmlNode parent, string name, string stays)
        {
            HtmlNode element = parent.Element(name);
            if (element == null)
            {
                element = this.page.CreateElement(name);
                foreach (HtmlNode child in parent.ChildNodes.Where(c => c.Name != stays && c.NodeType != HtmlNodeType.Comment).ToList())
                {
                    child.Remove();
                    element.AppendChild(child);
                }

                parent.AppendChild(element);
            }

            return element;
        }

        public IHTMLElement body => (IHTMLElement)this.Wrap(this.page.DocumentNode.Descendants("body").FirstOrDefault());

        public IHTMLWindow2 parentWindow => this.window;

        public IHTMLLocation location => this.url;

        public IHTMLElement getElementById(string v) => (IHTMLElement)this.Wrap(this.page.GetElementbyId(v));

        public IHTMLElementCollection getElementsByTagName(string v) =>
            new HTMLCollection(this.page.DocumentNode.Descendants(v.ToLowerInvariant()).Select(this.Wrap));

        public IHTMLElement createElement(string eTag) => (IHTMLElement)this.Wrap(this.page.CreateElement(eTag));

        /// <summary>
        /// Adds a style element with the given rules at the end of the page's head.
        /// </summary>
        public IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex)
        {
            HtmlNode style = this.page.CreateElement("style");
            HtmlNode head = this.page.DocumentNode.Descendants("head").FirstOrDefault() ?? this.page.DocumentNode;
            head.AppendChild(style);
            return new HTMLStyleSheet(style);
        }

        internal HTMLDOMNode Wrap(HtmlNode node)
        {
            if (node == null)
            {
                return null;
            }

            HTMLDOMNode wrapper;
            if (!this.wrappers.TryGetValue(node, out wrapper))
            {
                wrapper = node.NodeType == HtmlNodeType.Text ? new HTMLDOMTextNode(this, node)
                    : node.Name == "a" ? new HTMLAnchorElement(this, node)
                    : node.Name == "input" ? new HTMLInputElement(this, node)
                    : node.Name == "head" ? new HTMLHeadElement(this, node)
                    : node.NodeType == HtmlNodeType.Element ? new HTMLElement(this, node)
                    : new HTMLDOMNode(this, node);
                this.wrappers.Add(node, wrapper);
            }

            return wrapper;
        }

        internal HtmlNode CreateTextNode(string text) => this.page.CreateTextNode(HtmlDocument.HtmlEncode(text));

        internal void Dispatch(HTMLElement target, string eventName, IHTMLEventObj eventObject)
        {
            this.window.@event = eventObject;
            try
            {
                target.Invoke(eventName);
            }
            finally
            {
                this.window.@event = null;
            }
        }
    }

    public class HTMLDOMNode : IHTMLDOMNode
    {
        internal HTMLDOMNode(HTMLDocumentClass document, HtmlNode node)
        {
            this.Document = document;
            this.Node = node;
        }

        internal HTMLDocumentClass Document { get; }

        internal HtmlNode Node { get; }

        public int nodeType =>
            this.Node.NodeType == HtmlNodeType.Element ? 1 : this.Node.NodeType == HtmlNodeType.Text ? 3 : this.Node.NodeType == HtmlNodeType.Comment ? 8 : 9;

        public string nodeName =>
            this.Node.NodeType == HtmlNodeType.Element ? this.Node.Name.ToUpperInvariant() : this.Node.Name;

        /// <summary>
        /// A snapshot of the children: nodes inserted while a caller walks it are not visited.
        /// </summary>
        public object childNodes => new HTMLCollection(this.Node.ChildNodes.ToList().Select(this.Document.Wrap));

        public IHTMLDOMNode parentNode => this.Document.Wrap(this.Node.ParentNode);

        public IHTMLDOMNode firstChild => this.Document.Wrap(this.Node.FirstChild);

        public bool hasChildNodes() => this.Node.HasChildNodes;

        public IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild)
        {
            HtmlNode node = Detach(newChild);
            if (refChild == null)
            {
                this.Node.AppendChild(node);
            }
            else
            {
                this.Node.InsertBefore(node, ((HTMLDOMNode)refChild).Node);
            }

            return newChild;
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            this.Node.AppendChild(Detach(newChild));
            return newChild;
        }

        public IHTMLDOMNode removeChild(IHTMLDOMNode oldChild)
        {
            this.Node.RemoveChild(((HTMLDOMNode)oldChild).Node);
            return oldChild;
        }

        private static HtmlNode Detach(IHTMLDOMNode child)
        {
            HtmlNode node = ((HTMLDOMNode)child).Node;
            node.ParentNode?.RemoveChild(node);
            return node;
        }
    }

    public class HTMLDOMTextNode : HTMLDOMNode, IHTMLDOMTextNode
    {
        internal HTMLDOMTextNode(HTMLDocumentClass document, HtmlNode node)
            : base(document, node)
        {
        }

        public string data => HtmlEntity.DeEntitize(((HtmlTextNode)this.Node).Text);

        /// <summary>
        /// Keeps the text before the offset and puts the rest in a new text node right after it.
        /// </summary>
        public IHTMLDOMNode splitText(int offset)
        {
            string text = this.data;
            HtmlNode rest = this.Document.CreateTextNode(text.Substring(offset));
            ((HtmlTextNode)this.Node).Text = HtmlDocument.HtmlEncode(text.Substring(0, offset));
            this.Node.ParentNode?.InsertAfter(rest, this.Node);
            return this.Document.Wrap(rest);
        }
    }

    public class HTMLElement : HTMLDOMNode, IHTMLElement, IHTMLElement2
    {
        private readonly List<KeyValuePair<string, object>> handlers = new List<KeyValuePair<string, object>>();

        internal HTMLElement(HTMLDocumentClass document, HtmlNode node)
            : base(document, node)
        {
        }

        public string tagName => this.Node.Name.ToUpperInvariant();

        public string className
        {
            get { return this.Node.GetAttributeValue("class", string.Empty); }
            set { this.Node.SetAttributeValue("class", value); }
        }

        public string id => this.Node.GetAttributeValue("id", string.Empty);

        public IHTMLElement parentElement => this.Document.Wrap(this.Node.ParentNode) as IHTMLElement;

        public IHTMLStyle style => new HTMLStyle(this.Node);

        public object getAttribute(string strAttributeName, int lFlags)
        {
            HtmlAttribute attribute = this.Node.Attributes[strAttributeName];
            return attribute == null ? null : HtmlEntity.DeEntitize(attribute.Value);
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags) =>
            this.Node.SetAttributeValue(strAttributeName, Convert.ToString(AttributeValue));

        public void insertAdjacentText(string where, string text)
        {
            HtmlNode node = this.Document.CreateTextNode(text);
            switch (where.ToLowerInvariant())
            {
                case "beforebegin":
                    this.Node.ParentNode.InsertBefore(node, this.Node);
                    break;
                case "afterbegin":
                    this.Node.PrependChild(node);
                    break;
                case "beforeend":
                    this.Node.AppendChild(node);
                    break;
                default:
                    this.Node.ParentNode.InsertAfter(node, this.Node);
                    break;
            }
        }

        /// <summary>
        /// No layout is done, so every element has an empty box at the page origin.
        /// </summary>
        public IHTMLRect getBoundingClientRect() => new HTMLRect();

        public bool attachEvent(string @event, object pdisp)
        {
            this.handlers.Add(new KeyValuePair<string, object>(@event, pdisp));
            return true;
        }

        /// <summary>
        /// What the browser does when the user's mouse causes the event: the window's event object
        /// holds the mouse position while each attached handler is invoked.
        /// </summary>
        public void FireEvent(string eventName, int screenX, int screenY, int clientX, int clientY) =>
            this.Document.Dispatch(this, eventName, new HTMLEventObj(screenX, screenY, clientX, clientY));

        /// <summary>
        /// Calls each handler attached for the event as a late-bound call of its default member
        /// (DISPID 0), as the browser does.
        /// </summary>
        internal void Invoke(string eventName)
        {
            foreach (KeyValuePair<string, object> handler in this.handlers.Where(h => h.Key == eventName).ToList())
            {
                MethodInfo method = handler.Value.GetType().GetMethods()
                    .First(m => m.GetCustomAttribute<DispIdAttribute>()?.Value == 0);
                method.Invoke(handler.Value, new object[method.GetParameters().Length]);
            }
        }
    }

    public class HTMLAnchorElement : HTMLElement, IHTMLAnchorElement
    {
        internal HTMLAnchorElement(HTMLDocumentClass document, HtmlNode node)
            : base(document, node)
        {
        }

        public string href => HtmlEntity.DeEntitize(this.Node.GetAttributeValue("href", string.Empty));

        /// <summary>
        /// The scheme of the link with its colon, such as "tel:"; empty for a relative link.
        /// </summary>
        public string protocol
        {
            get
            {
                int colon = this.href.IndexOf(':');
                int slash = this.href.IndexOf('/');
                return colon > 0 && (slash < 0 || colon < slash)
                    ? this.href.Substring(0, colon + 1).ToLowerInvariant()
                    : string.Empty;
            }
        }
    }

    public class HTMLInputElement : HTMLElement, IHTMLInputElement
    {
        internal HTMLInputElement(HTMLDocumentClass document, HtmlNode node)
            : base(document, node)
        {
        }

        public string value => HtmlEntity.DeEntitize(this.Node.GetAttributeValue("value", string.Empty));
    }

    public class HTMLHeadElement : HTMLElement, IHTMLHeadElement
    {
        internal HTMLHeadElement(HTMLDocumentClass document, HtmlNode node)
            : base(document, node)
        {
        }
    }

    internal class HTMLCollection : IHTMLElementCollection, IHTMLDOMChildrenCollection
    {
        private readonly List<HTMLDOMNode> items;

        public HTMLCollection(IEnumerable<HTMLDOMNode> items)
        {
            this.items = items.ToList();
        }

        public IEnumerator GetEnumerator() => this.items.GetEnumerator();
    }

    /// <summary>
    /// The color rule of an element's style attribute.
    /// </summary>
    internal class HTMLStyle : IHTMLStyle
    {
        private readonly HtmlNode node;

        public HTMLStyle(HtmlNode node)
        {
            this.node = node;
        }

        public object color
        {
            get
            {
                return this.Rules().Where(r => r[0] == "color").Select(r => r[1]).FirstOrDefault() ?? string.Empty;
            }

            set
            {
                IEnumerable<string> rules = this.Rules().Where(r => r[0] != "color").Select(r => r[0] + ": " + r[1]);
                string text = Convert.ToString(value);
                if (text.Length > 0)
                {
                    rules = rules.Concat(new[] { "color: " + text });
                }

                this.node.SetAttributeValue("style", string.Join("; ", rules));
            }
        }

        private IEnumerable<string[]> Rules() =>
            this.node.GetAttributeValue("style", string.Empty).Split(';')
                .Select(r => r.Split(new[] { ':' }, 2).Select(p => p.Trim()).ToArray())
                .Where(r => r.Length == 2);
    }

    internal class HTMLStyleSheet : IHTMLStyleSheet
    {
        private readonly HtmlNode style;

        public HTMLStyleSheet(HtmlNode style)
        {
            this.style = style;
        }

        public string cssText
        {
            get { return this.style.InnerHtml; }
            set { this.style.InnerHtml = value; }
        }
    }

    internal class HTMLRect : IHTMLRect
    {
        public int left => 0;

        public int top => 0;

        public int right => 0;

        public int bottom => 0;
    }

    internal class HTMLEventObj : IHTMLEventObj
    {
        public HTMLEventObj(int screenX, int screenY, int clientX, int clientY)
        {
            this.screenX = screenX;
            this.screenY = screenY;
            this.clientX = clientX;
            this.clientY = clientY;
        }

        public int screenX { get; }

        public int screenY { get; }

        public int clientX { get; }

        public int clientY { get; }
    }

    /// <summary>
    /// The page's window: a screen at the standard 96 DPI, and the event being dispatched.
    /// </summary>
    internal class HTMLWindow : IHTMLWindow2, IHTMLScreen2
    {
        public object screen => this;

        public IHTMLEventObj @event { get; set; }

        public int deviceXDPI => 96;

        public int logicalXDPI => 96;
    }

    internal class HTMLLocation : IHTMLLocation
    {
        private readonly string url;

        public HTMLLocation(string url)
        {
            this.url = url;
        }

        public string host => Uri.TryCreate(this.url, UriKind.Absolute, out Uri uri) ? uri.Authority : string.Empty;
    }
}
