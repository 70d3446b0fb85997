namespace VALTETIA.BrowserAddin
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Galdevia.Collaboration.CustomMatching;
    using mshtml;

    /// <summary>
    /// Marks the phone numbers that a page's rules find: each number in a text node is wrapped in a
    /// marker element carrying the number to call and the text it was found as; a phone link is
    /// wrapped whole; an input field holding a number is coloured and carries the number itself.
    /// </summary>
    public static class MatchedHTMLElement
    {
        /// <summary>
        /// Colours of the input fields marked as holding a number, restored when they no longer do.
        /// </summary>
        private static readonly ConditionalWeakTable<IHTMLInputElement, SavedStyle> SavedStyles = new ConditionalWeakTable<IHTMLInputElement, SavedStyle>();

        /// <summary>
        /// Adds the style of the marker elements to the page.
        /// </summary>
        /// <param name="document">The page</param>
        public static void InsertStyleSheet(HTMLDocument document)
        {
            ((IHTMLDocument2)document).createStyleSheet(string.Empty, -1).cssText = Constants.PageStyle;
        }

        /// <summary>
        /// Wraps each number found in a text node in a marker element.
        /// </summary>
        /// <returns>true when a number was found</returns>
        public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLDOMTextNode textNode)
        {
            List<MatchedElement> matches = MatchedElement.FindElements(textNode.data, new MatchingProperties(page));
            IHTMLDOMTextNode rest = textNode;
            int restIndex = 0;
            foreach (MatchedElement match in matches)
            {
                IHTMLDOMTextNode number = (IHTMLDOMTextNode)rest.splitText(match.Index - restIndex);
                rest = (IHTMLDOMTextNode)number.splitText(match.Length);
                restIndex = match.Index + match.Length;
                Wrap(document, (IHTMLDOMNode)number, Constants.ContentClass, match.CallElement, number.data);
            }

            return matches.Count > 0;
        }

        /// <summary>
        /// Wraps a phone link in a marker element when its address holds a number.
        /// </summary>
        /// <returns>true when a number was found</returns>
        public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLAnchorElement anchor)
        {
            string address = anchor.href.Substring(anchor.protocol.Length);
            List<MatchedElement> matches = MatchedElement.FindElements(address, new MatchingProperties(page));
            if (matches.Count > 0)
            {
                Wrap(document, (IHTMLDOMNode)anchor, Constants.AnchorClass, matches[0].CallElement, address);
            }

            return matches.Count > 0;
        }

        /// <summary>
        /// Colours an input field whose value holds a number and gives it the number to call; a
        /// field marked before that no longer holds one gets its colour back.
        /// </summary>
        /// <returns>true when a number was found</returns>
        public static bool UpdateNode(WebPage page, HTMLDocument document, IHTMLInputElement input)
        {
            IHTMLElement element = (IHTMLElement)input;
            List<MatchedElement> matches = MatchedElement.FindElements(input.value, new MatchingProperties(page));
            SavedStyle saved;
            if (matches.Count == 0)
            {
                if (SavedStyles.TryGetValue(input, out saved))
                {
                    saved.Restore(element);
                    SavedStyles.Remove(input);
                }

                return false;
            }

            if (!SavedStyles.TryGetValue(input, out saved))
            {
                SavedStyles.Add(input, new SavedStyle(element.style));
            }

            element.style.color = Constants.ForegroundColorStyle;
            element.setAttribute(Constants.CallElementAttr, matches[0].CallElement, 0);
            element.setAttribute(Constants.OriginalTextAttr, input.value, 0);
            return true;
        }

        /// <summary>
        /// Puts a marker element where the node is and moves the node into it.
        /// </summary>
        private static void Wrap(HTMLDocument document, IHTMLDOMNode node, string className, string callElement, string originalText)
        {
            IHTMLElement marker = document.createElement(Constants.MatchedElementTag);
            marker.className = className;
            marker.setAttribute(Constants.CallElementAttr, callElement, 0);
            marker.setAttribute(Constants.OriginalTextAttr, originalText, 0);
            node.parentNode.insertBefore((IHTMLDOMNode)marker, node);
            ((IHTMLDOMNode)marker).appendChild(node);
        }
    }
}
