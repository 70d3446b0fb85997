// Stand-in for the Internet Explorer HTML object library (the mshtml interop assembly), which is
// not on these machines. It declares only the interfaces and members that the Internet Explorer
// add-in (006) calls; the document classes beside it implement them over a page parsed by
// HtmlAgilityPack. There is no layout, script or rendering.
using System.Collections;

namespace mshtml
{
    public interface IHTMLDOMNode
    {
        int nodeType { get; }

        string nodeName { get; }

        object childNodes { get; }

        IHTMLDOMNode parentNode { get; }

        IHTMLDOMNode firstChild { get; }

        bool hasChildNodes();

        IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild);

        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);

        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }

    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
    }

    public interface IHTMLElementCollection : IEnumerable
    {
    }

    public interface IHTMLDOMTextNode
    {
        string data { get; }

        IHTMLDOMNode splitText(int offset);
    }

    public interface IHTMLElement
    {
        string tagName { get; }

        string className { get; set; }

        string id { get; }

        IHTMLElement parentElement { get; }

        IHTMLStyle style { get; }

        object getAttribute(string strAttributeName, int lFlags);

        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);

        void insertAdjacentText(string where, string text);
    }

    public interface IHTMLElement2
    {
        IHTMLRect getBoundingClientRect();

        bool attachEvent(string @event, object pdisp);
    }

    public interface IHTMLAnchorElement
    {
        string href { get; }

        string protocol { get; }
    }

    public interface IHTMLInputElement
    {
        string value { get; }
    }

    public interface IHTMLHeadElement
    {
    }

    public interface IHTMLStyle
    {
        object color { get; set; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLRect
    {
        int left { get; }

        int top { get; }

        int right { get; }

        int bottom { get; }
    }

    public interface IHTMLEventObj
    {
        int screenX { get; }

        int screenY { get; }

        int clientX { get; }

        int clientY { get; }
    }

    public interface IHTMLScreen2
    {
        int deviceXDPI { get; }

        int logicalXDPI { get; }
    }

    public interface IHTMLWindow2
    {
        object screen { get; }

        IHTMLEventObj @event { get; }
    }

    public interface IHTMLLocation
    {
        string host { get; }
    }

    public interface DispHTMLDocument
    {
        IHTMLElement body { get; }

        IHTMLWindow2 parentWindow { get; }

        IHTMLLocation location { get; }

        IHTMLElement getElementById(string v);

        IHTMLElementCollection getElementsByTagName(string v);

        IHTMLElement createElement(string eTag);
    }

    public interface HTMLDocument : DispHTMLDocument
    {
    }

    public interface IHTMLDocument2
    {
        IHTMLWindow2 parentWindow { get; }

        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
    }

    public interface IHTMLChangeSink
    {
        void Notify();
    }

    public interface IMarkupPointer
    {
        void CurrentScope(out IHTMLElement ppElemCurrent);
    }

    public interface IMarkupServices
    {
        void CreateMarkupPointer(out IMarkupPointer ppPointer);
    }

    /// <summary>
    /// The add-in reaches this interface only through a COM QueryInterface on the document, which
    /// the stand-in's documents do not answer: the stand-in runs no scripts, so its pages never
    /// change after loading and have no dirty ranges to report.
    /// </summary>
    public interface IMarkupContainer2
    {
        void RegisterForDirtyRange(IHTMLChangeSink pChangeSink, out uint pdwCookie);

        void GetAndClearDirtyRange(uint dwCookie, IMarkupPointer pIPointerBegin, IMarkupPointer pIPointerEnd);
    }
}
