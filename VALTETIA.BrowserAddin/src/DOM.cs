/*
 * Scans a browser document for text nodes, supported links and input elements, passes each to
 * MatchedHTMLElement.UpdateNode, and when anything matched inserts a stylesheet and wires hover
 * handlers that show or hide a contact card through Proxy. A timer set to the page's parser
 * timeout marks the structure as broken if scanning takes too long; that flag is shared with the
 * timer thread under a reader-writer lock and aborts recursion. After the first full scan a marker
 * element stops the document from being scanned again, and the object registers itself with the
 * markup container for dirty-range notifications. Notify then rescans only the smallest element
 * covering each changed range, and does nothing until StartChangeNotification has stored the
 * container and cookie.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

using Galdevia.Collaboration.ClientProxy;

using log4net;
using mshtml;
using SHDocVw;
using Timer = System.Timers.Timer;

namespace VALTETIA.BrowserAddin
{
  /// <summary>
  /// Implements IHTMLChangeSink so the registered markup container can call Notify whenever part of
  /// the document changes.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Design", "AvoidRefAndOutParametersRule", Justification = "Call to external method requires the use of out parameter.")]
  public class DOM : IHTMLChangeSink
  {
    #region private fields
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Supplies the URL for logging, the parser timeout and the page state handed to every
    /// UpdateNode call.
    /// </summary>
    private readonly WebPage currentPage;
    private HTMLDocument document;
    private HTMLDocument parentDocument;
    /// <summary>
    /// Returned by RegisterForDirtyRange and passed back to GetAndClearDirtyRange to identify this
    /// registration's pending changes.
    /// </summary>
    private uint cookie;
    private IMarkupContainer2 markupContainer;
    private WebBrowser webBrowser;
    private WebBrowser parentWebBrowser;

    /// <summary>
    /// Guards brokenStructure, which the timer writes on a thread-pool thread while traversal reads
    /// it on the browser thread.
    /// </summary>
    private readonly ReaderWriterLockSlim lockSlim;
    private readonly Timer parseTimer;
    /// <summary>
    /// Only ever set to true, so once the timeout fires every later traversal by this object stops
    /// at its first child check.
    /// </summary>
    private bool brokenStructure;
    private string currentContactQuery;
    #endregion

    public DOM(WebPage wp, WebBrowser browser, WebBrowser parentBrowser)
    {
      webBrowser = browser;
      parentWebBrowser = parentBrowser;
      currentPage = wp;
      document = (HTMLDocument)webBrowser.Document;
      parentDocument = (HTMLDocument)parentWebBrowser.Document;
      lockSlim = new ReaderWriterLockSlim();

      // The interval is ParserTimeout in milliseconds; the timer is only started when a full scan
      // begins.
      parseTimer = new Timer(currentPage.ParserTimeout);
      parseTimer.Elapsed += parseTimer_Elapsed;
    }

    private void parseTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      lockSlim.EnterWriteLock();
      logger.Error("Traversing Failure: " + currentPage.Url + ": page structure is broken. Cannot proceed with with the page recognition.");
      brokenStructure = true;
      lockSlim.ExitWriteLock();
    }

    /// <summary>
    /// Traverses a complete document if the state of the document is Complete.
    /// </summary>
    public void TraverseDocumentWithStateComplete()
    {
      // A null body means the document has nothing to scan yet, so neither the scan nor the
      // notification setup happens.
      IHTMLDOMNode body = (IHTMLDOMNode)(document).body;
      if (body != null &&
          ((DispHTMLDocument)document).getElementById("2F19252A-461E-49a1-A2AB-184E5DD900AB-DOM-LOCK") == null) // check if the dom has already been updated
      {
        //Start the timer that is used for document traversing. If the traversing exceeds the timeout,
        //then we consider that the page structure if broken and we cannot continue with recognition.
        parseTimer.Start();
        // True when at least one node anywhere under body was updated.
        if (TraverseDocument((IHTMLDOMNode)((DispHTMLDocument)document).body))
        {
          // If the timer fired while scanning, the partly updated page is not styled or wired.
          lockSlim.EnterReadLock();
          if (!brokenStructure)
          {
            UpdatePage();
          }
          lockSlim.ExitReadLock();
        }
        //Stop the timer
        parseTimer.Dispose();

        // Runs even when nothing matched, so the marker always prevents a second full scan and
        // later changes still arrive through Notify.
        LockDom();
        StartChangeNotification();
      }
    }

    /// <summary>
    /// Traverses the document DOM recursivelly looking for the text nodes.
    /// </summary>
    /// <param name="currentElement">the current DOM node</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    private bool TraverseDocument(IHTMLDOMNode currentElement)
    {
      // Node type 3 is a text node and 1 an element; comments and other node types fall through
      // and yield false.
      var result = false;
      try
      {
        if (currentElement.nodeType == 3)
        {
          result = MatchedHTMLElement.UpdateNode(currentPage, document, (IHTMLDOMTextNode)currentElement);
        }
        else if (currentElement.nodeType == 1 && !BlockedElement(currentElement))
        {
          // Supported links and input elements are handled as a whole, so their children are never
          // visited.
          if (IsTelHref(currentElement))
          {
            result = MatchedHTMLElement.UpdateNode(currentPage, document, (IHTMLAnchorElement)currentElement);
          }
          else if (currentElement is IHTMLInputElement)
          {
            result = MatchedHTMLElement.UpdateNode(currentPage, document, (IHTMLInputElement)currentElement);
          }
          else
          {
            foreach (IHTMLDOMNode node in (IHTMLDOMChildrenCollection)currentElement.childNodes)
            {
              // A null parent skips nodes that an earlier update in this loop detached from the
              // tree.
              if (node.parentNode != null)
              {
                // OR-ing keeps the result true once any child matched, e.g. children returning
                // false, true, false give true.
                result |= TraverseDocument(node);
                lockSlim.EnterReadLock();
                // The broken flag is checked after each child so a timeout ends the whole
                // recursion promptly; the false return also stops the caller from updating the
                // page.
                if (brokenStructure)
                {
                  lockSlim.ExitReadLock();
                  return false;
                }
                lockSlim.ExitReadLock();
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        // Errors are logged and swallowed, and the method returns whatever children matched before
        // the failure.
        logger.Error("Traversing Failure:" + currentPage.Url + ":", e);
      }
      return result;
    }

    /// <summary>
    /// Notificate that the document change.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    private void StartChangeNotification()
    {
      try
      {
        // because of a weird casting problem DocumentComplete.pDisp cannot cast to IHTMLDocument2
        // which is requried by the cast from IHTMLDOcument2 to IMarkupContainer2. So now we query for
        // the interface IID_IHTMLDocument2
        IHTMLDocument2 rawObject = (IHTMLDocument2)webBrowser.Document;
        // GetIUnknownForObject adds a reference, which is released after the queried pointer has
        // been wrapped.
        IntPtr knownObject = Marshal.GetIUnknownForObject(rawObject);
        IntPtr markupContainerPtr = IntPtr.Zero;
        Guid markupContainerGUID = new Guid("3050F648-98B5-11CF-BB82-00AA00BDCE0B");
        Marshal.QueryInterface(knownObject, ref markupContainerGUID, out markupContainerPtr);
        // A separate runtime wrapper is created for the queried interface, so the raw pointer can
        // be released right after.
        var obj = Marshal.GetUniqueObjectForIUnknown(markupContainerPtr);
        Marshal.Release(knownObject);
        Marshal.Release(markupContainerPtr);
        markupContainer = (IMarkupContainer2)obj;
        // Registers this object as the change sink; the cookie identifies the registration for
        // later range queries.
        markupContainer.RegisterForDirtyRange(this, out cookie);
      }
      catch (Exception e)
      {
        // On failure markupContainer stays null, so Notify ignores every change to this document.
        logger.Error("Setup notification Error:", e);
      }
    }

    /// <summary>
    /// Update the document with styles and modify 'matched' html tags so that they can be highlighted.
    /// </summary>
    private void UpdatePage()
    {
      // The stylesheet is inserted on each call, including each call made from Notify.
      MatchedHTMLElement.InsertStyleSheet(document);
      try
      {
        foreach (var element in ((DispHTMLDocument)document).getElementsByTagName("avayaelement"))
        {
          var elm = (IHTMLElement)element;
          // The hover-bound attribute marks elements already wired, so repeated calls from Notify
          // do not attach duplicate mouse handlers.
          if ((elm.className == "GaldeviaContentElement" || elm.className == "GaldeviaAnchorElement") &&
              string.IsNullOrEmpty(elm.getAttribute("GaldeviaHoverBound", 0) as string))
          {
            elm.setAttribute("GaldeviaHoverBound", "1", 0);
            HtmlEventProxy.Create("onmouseover", elm, MouseOverHandler);
            HtmlEventProxy.Create("onmouseout", elm, MouseOutHandler);
          }
        }
      }
      catch (UnauthorizedAccessException e)
      {
        logger.Warn("Update Page Unauth " + currentPage.Url + ":", e);
      }
    }

    /// <summary>
    /// Notificate that the document change.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    public void Notify()
    {
      try
      {
        // The documents are reread on every notification rather than relying on the references
        // taken in the constructor.
        document = (HTMLDocument)webBrowser.Document;
        parentDocument = (HTMLDocument)parentWebBrowser.Document;
        var markupServices = ((IHTMLDocument2)webBrowser.Document) as IMarkupServices;
        if (markupServices == null)
        {
          logger.Error("Failed to obtain IMarkupServices object.");
          return;
        }
        IMarkupPointer startPoint = null;
        IMarkupPointer endPoint = null;
        // Both pointers must exist before GetAndClearDirtyRange can position them on the changed
        // range.
        markupServices.CreateMarkupPointer(out startPoint);
        markupServices.CreateMarkupPointer(out endPoint);

        if (startPoint != null && endPoint != null && markupContainer != null)
        {
          LookForElement(startPoint, endPoint);
        }
      }
      catch (Exception e)
      {
        logger.Error("Failure in Notify:", e);
      }
    }

    private void LookForElement(IMarkupPointer startPoint, IMarkupPointer endPoint)
    {
      // Positions the pointers at the changed range and clears it, so the next notification
      // reports only newer changes.
      markupContainer.GetAndClearDirtyRange(cookie, startPoint, endPoint);
      IHTMLElement traverseElement = null;

      IHTMLElement startScope = null;
      IHTMLElement finishScope = null;
      // Each scope is the element that encloses the corresponding pointer.
      startPoint.CurrentScope(out startScope);
      endPoint.CurrentScope(out finishScope);
      // On hosts whose name contains google, changes scoped to table bodies, forms or cells are
      // ignored entirely.
      if (document.location.host.Contains("google"))
      {
        if (startScope.tagName.Equals("TBODY") || finishScope.tagName.Equals("TBODY") || startScope.tagName.Equals("FORM") || finishScope.tagName.Equals("TD"))
        {
          return;
        }
      }
      // When both ends share one element, or there is no end element, that element is rescanned
      // unless blocked; matched elements are rescanned even if blocked.
      if (startScope == finishScope || finishScope == null)
      {
        if (!BlockedElement(startScope as IHTMLDOMNode) || startScope.tagName == "avayaelement")
        {
          traverseElement = startScope;
        }
      }
      else if (startScope is IHTMLHeadElement)
      {
        if (!BlockedElement(finishScope as IHTMLDOMNode))
        {
          traverseElement = finishScope;
        }
      }
      else
      {
        // Otherwise the nearest common ancestor of both ends is rescanned.
        traverseElement = TraverseElement(traverseElement, startScope, finishScope, document);
      }
      if (traverseElement != null)
      {
        // When we found the element that is previous updated in the page, it means this is a dynamic added SPAN
        // to existed elements.  In this case, we need to update this previous updated element again. 
        if (traverseElement.tagName == "avayaelement")
        {
          // The matched element is flattened back to text and its parent becomes the element to
          // rescan.
          traverseElement = UpdateMatchedElement(traverseElement);
        }

        if (TraverseDocument((IHTMLDOMNode)traverseElement))
        {
          currentContactQuery = string.Empty;
          UpdatePage();
        }
      }
    }

    /// <summary>
    /// Finds the deepest element shared by the ancestor chains of both ends. For chains
    /// html&gt;body&gt;div&gt;p and html&gt;body&gt;div&gt;span, the first mismatch is at index 3,
    /// so start[2], the div, is returned; when one chain is a prefix of the other, the deepest
    /// element of the shorter chain is returned. On google hosts any table, row, cell or form
    /// ancestor yields null, so nothing is rescanned; the incoming traverseElement value is
    /// ignored.
    /// </summary>
    private static IHTMLElement TraverseElement(IHTMLElement traverseElement, IHTMLElement startElement, IHTMLElement endElement, HTMLDocument document)
    {
      var start = new List<IHTMLElement>();
      var finish = new List<IHTMLElement>();
      for (var item = startElement; item != null; item = item.parentElement)
      {
        start.Add(item);
        if (document.location.host.Contains("google"))
        {
          if (item.tagName.Equals("TBODY") || item.tagName.Equals("TD") || item.tagName.Equals("TR") || item.tagName.Equals("FORM"))
          {
            return null;
          }
        }
      }
      for (var item = endElement; item != null; item = item.parentElement)
      {
        finish.Add(item);
        if (document.location.host.Contains("google"))
        {
          if (item.tagName.Equals("TBODY") || item.tagName.Equals("TD") || item.tagName.Equals("TR") || item.tagName.Equals("TABLE"))
          {
            return null;
          }
        }
      }

      // Reversing puts the root first so both chains can be compared position by position.
      start.Reverse();
      finish.Reverse();

      var index = 0;
      var size = Math.Min(start.Count, finish.Count);
      for (; index < size; index++)
      {
        if (start[index] != finish[index])
        {
          break;
        }
      }

      traverseElement = start[index - 1];

      return traverseElement;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    private void MouseOverHandler(object sender, EventArgs e)
    {
      try
      {
        IHTMLElement2 elm = ((HtmlEventProxy)sender).HTMLElement;
        // The event is read from the window at handler time to get the current mouse coordinates.
        IHTMLEventObj hoverEvent = ((DispHTMLDocument)document).parentWindow.@event;
        string galdeviaCallData = (string)(elm as IHTMLElement).getAttribute("GaldeviaCallElement", 0);
        string originalText = (string)(elm as IHTMLElement).getAttribute("OriginalText", 0);
        // Elements without call data produce no contact card.
        if (!string.IsNullOrEmpty(galdeviaCallData))
        {
          try
          {
            var zoomFac = GetZoomFactor();
            // The browser major version selects whether positions are scaled by the zoom factor.
            int browserMajorVersion = VALTETIA.Common.InternetExplorerInstallation.GetIEMajorVersion();
            var box = elm.getBoundingClientRect();
            Point contactCardPos = GetContactCardPosition(hoverEvent, elm, box, browserMajorVersion, zoomFac);
            Size contactCardSize = GetContactCardSize(box, zoomFac);
            logger.Debug(string.Format("Mouse event data :screenX = {0}, screenY = {1}, clientX = {2}, clientY ={3}", hoverEvent.screenX, hoverEvent.screenY, hoverEvent.clientX, hoverEvent.clientY));
            logger.Debug(string.Format("Box({0},{1},{2},{3})", box.left, box.right, box.top, box.bottom));
            logger.Debug(string.Format("ShowContactCard({0}, {1}, {2}, {3}, {4}, {5})", contactCardPos.X, contactCardPos.Y, contactCardSize.Width, contactCardSize.Height, galdeviaCallData, originalText));
            // All numbers are passed as strings; the constant arguments are passed as they stand.
            Proxy.ShowContactCard(
                contactCardPos.X.ToString(),
                contactCardPos.Y.ToString(),
                contactCardSize.Width.ToString(),
                contactCardSize.Height.ToString(),
                "90",
                galdeviaCallData,
                "IE",
                originalText);
          }
          catch (UnauthorizedAccessException err)
          {
            logger.Warn("MouseOver Event Unauth " + currentPage.Url + ":", err);
          }
        }
      }
      catch (Exception ex)
      {
        logger.Error("MouseOver Event Handler Error", ex);
      }
    }

    /// <summary>
    /// Calculates the position of the Contact Call Card for IE8/9/10
    /// </summary>
    /// <param name="ev"> The Event which causes current call. This event is raised when mouse hover over a phone number text on the page</param>
    /// <param name="elm">The element under mouse.  In this solution, the element is a span element  </param>
    /// <param name="box">The span contextual boundaries ( defined by position ). Pass the bounding rectangle of the element</param>
    /// <param name="IEMajorVersion">Internet Explorer version (IE8, IE9, IE10)</param>
    /// <param name="zoomFactor">Screen DPI ratio</param>
    private Point GetContactCardPosition(IHTMLEventObj ev, IHTMLElement2 elm, IHTMLRect box, int IEMajorVersion, double zoomFactor)
    {
      // Calculate the distance between the coordinates
      int distanceX = ev.screenX - ev.clientX;
      // Screen minus client coordinates gives the offset of the viewport on screen, e.g. screenX
      // 500 and clientX 200 give 300.
      int distanceY = ev.screenY - ev.clientY;

      int contactX, contactY;

      // For IE 11 there is actual logic, and we don't need to calculation for DPI factor
      if (IEMajorVersion >= 11)
      {
        // On version 11 and later no scaling applies: box.left 40 plus offset 300 gives X 340.
        contactX = box.left + distanceX;
        contactY = box.top + distanceY;
      }
      else
      {
        // With zoom 1.25 the same values give (40 + 300) * 1.25 = 425, truncated toward zero by
        // the int cast.
        contactX = (int)((box.left + distanceX) * zoomFactor);
        contactY = (int)((box.top + distanceY) * zoomFactor);
      }

      return new Point(contactX, contactY);
    }

    /// <summary>
    /// Determines the size of the Contact Call Card.
    /// </summary>
    /// <param name="box"> The span contextual boundaries ( defined by position ). Pass the bounding rectangle of the element</param>
    /// <param name="zoomFac">Screen DPI ratio</param>
    private Size GetContactCardSize(IHTMLRect box, double zoomFac)
    {
      // Size is scaled for every browser version, e.g. a box 80 wide at zoom 1.25 gives 100.
      int boxWidth = (int)((box.right - box.left) * zoomFac);
      int boxHeight = (int)((box.bottom - box.top) * zoomFac);
      return new Size(boxWidth, boxHeight);
    }

    /// <summary>
    /// This function will calculate the DPI ratio
    /// </summary>
    private double GetZoomFactor()
    {
      IHTMLDocument2 htmlDocument = (IHTMLDocument2)webBrowser.Document;
      IHTMLWindow2 window = htmlDocument.parentWindow;
      IHTMLScreen2 screen = (IHTMLScreen2)window.screen;

      // Device DPI over logical DPI, e.g. 120 / 96 = 1.25; the double cast avoids integer
      // division, which would give 1.
      var zoomFactor = (screen.deviceXDPI / (double)screen.logicalXDPI);
      logger.DebugFormat("The screen deviceXDPI = {0}, screen logicalXDPI = {1}, Zoom factor calculated as: {2}", screen.deviceXDPI, screen.logicalXDPI, zoomFactor);

      return zoomFactor;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    private void MouseOutHandler(object sender, EventArgs e)
    {
      try
      {
        IHTMLElement elm = ((HtmlEventProxy)sender).HTMLElement as IHTMLElement;
        IHTMLEventObj hoverEvent = ((DispHTMLDocument)document).parentWindow.@event;
        string galdeviaCallData = (string)elm.getAttribute("GaldeviaCallElement", 0);
        if (!string.IsNullOrEmpty(galdeviaCallData))
        {
          try
          {
            // Hides the card identified by the same call data that showed it.
            Proxy.HideContactCard(galdeviaCallData);
          }
          catch (UnauthorizedAccessException err)
          {
            logger.Warn("MouseOut Event Unauth " + currentPage.Url + ":", err);
          }
        }
      }
      catch (Exception ex)
      {
        logger.Error("MouseOut Event Handler Error", ex);
      }
    }

    private void LockDom()
    {
      // The fixed id is the one checked before a full scan, so its presence marks the document as
      // already processed.
      IHTMLElement element = ((DispHTMLDocument)document).createElement("avayabrowseraddinlock");
      element.setAttribute("id", "2F19252A-461E-49a1-A2AB-184E5DD900AB-DOM-LOCK", 0);
      // The marker goes under the html element, outside body, so scans starting at body never
      // visit it.
      IHTMLDOMNode html = (IHTMLDOMNode)((DispHTMLDocument)document).body.parentElement;
      if (html.hasChildNodes() && html.firstChild != null)
      {
        html.insertBefore((IHTMLDOMNode)element, html.firstChild);
      }
      else
      {
        html.appendChild((IHTMLDOMNode)element);
      }
    }

    /// <summary>
    /// Determines if the node is blocked for traversing.
    /// </summary>
    /// <param name="currentElement">the current DOM node</param>
    /// <returns>true is the node is blocked, false otherwise</returns>
    private static bool BlockedElement(IHTMLDOMNode currentElement)
    {
      // A null node counts as blocked; otherwise the lower-cased tag name, the class and then the
      // id are each checked against the exclusion lists.
      var blocked = true;

      if (currentElement != null)
      {
        blocked = Constants.ExcludedTags.Contains(currentElement.nodeName.ToLower()) ||
                  Constants.ExcludedClass.Contains(((IHTMLElement)currentElement).className);
        if (!blocked && currentElement is IHTMLElement)
        {
          blocked = Constants.ExcludedIds.Contains(((IHTMLElement)currentElement).id);
        }
      }

      return blocked;
    }

    /// <summary>
    /// Check for hrefs pointing to an allowed protocol
    /// </summary>
    /// <param name="elm"></param>
    private static bool IsTelHref(IHTMLDOMNode elm)
    {
      bool result = false;

      // Only anchors whose protocol appears in SupportedHrefs qualify; any other node yields
      // false.
      if (elm is IHTMLAnchorElement)
      {
        var anchor = (IHTMLAnchorElement)elm;
        if (Constants.SupportedHrefs.Contains(anchor.protocol))
        {
          result = true;
        }
      }

      return result;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gendarme.Rules.Exceptions", "DoNotSwallowErrorsCatchingNonSpecificExceptionsRule", Justification = "This is intended change,thus should not be marked")]
    private static IHTMLElement UpdateMatchedElement(IHTMLElement elm)
    {
      // Collects only the direct text children, inserts that text just before the element, removes
      // the element and returns its parent; on failure the element itself is returned.
      IHTMLElement result = elm;
      try
      {
        var body = (IHTMLDOMNode)elm;
        var text = string.Empty;
        foreach (IHTMLDOMNode bodyNode in (IHTMLDOMChildrenCollection)body.childNodes)
        {
          if (bodyNode.nodeType == 3)
          {
            text += ((IHTMLDOMTextNode)bodyNode).data;
          }
        }

        elm.insertAdjacentText("beforeBegin", text);
        var parent = body.parentNode;
        // Removal comes after insertion so the text takes the element's place among the parent's
        // children.
        body.parentNode.removeChild(body);
        result = parent as IHTMLElement;
      }
      catch (Exception e)
      {
        logger.Error("UpdateMatchedElement failure:", e);
      }

      return result;
    }
  }
}
