/*
 * Checks that the browser add-in marks phone numbers in a loaded page by the rules the
 * collaboration service returns for its URL, reports its marking status, asks for a contact card
 * on hover, and that the toolbar button polls the settings panel until it closes. Open writes one
 * fixed page into a folder named for the test, makes Rules the service's URL answer, attaches the
 * helper when one is given and navigates. Marked and Text then read the result back out of the
 * document. All tests share CollaborationService.Running and the BrowserHelperEventManager
 * singleton, so the assembly runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Galdevia.Collaboration.ApplicationConfiguration;
using Galdevia.Collaboration.ApplicationInterface;
using mshtml;
using SHDocVw;
using Shared.Tests;
using VALTETIA.BrowserAddin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Browser.Tests
{
    /// <summary>
    /// Internet Explorer's part played by the browser stand-in: it loads a page into a window
    /// holding the add-in's helper or toolbar, and the add-in talks to the collaboration service.
    /// </summary>
    public partial class InternetExplorerTests
    {
        /// <summary>
        /// Numbers sit in the title, a paragraph, a script and a tel: link. The first test expects
        /// only the paragraph's number, its extension and the link to be marked, so title and
        /// script text are passed over.
        /// </summary>
        private const string Page =
            "<html><head><title>Call 020 7946 0009</title></head><body>" +
            "<p>Call 020 7946 0000 or extension 2345 today.</p>" +
            "<script>var fax = '020 7946 0001';</script>" +
            "<p>Our desk: <a href=\"tel:+442079460002\">by phone</a></p>" +
            "</body></html>";

        /// <summary>
        /// Each Open takes Interlocked.Increment of this, giving 1001, 1002 and so on, so every
        /// window gets a distinct number across tests.
        /// </summary>
        private static int windows = 1000;

        /// <summary>
        /// The service's rules: British numbers, the extensions 2000 to 2999; sites under
        /// "blocked" are not to be marked.
        /// </summary>
        private static UrlDataResponse Rules(string url)
        {
            // Blocked is derived from the URL: Open("blocked", ...) writes
            // .../Browser.Tests/blocked/page.html, whose file URL contains "/blocked/". The
            // lower-case "gb" comes back from the helper as "GB", as the first test checks.
            return new UrlDataResponse
            {
                CountryCode = "gb",
                Ranges = new List<Range> { new Range { Start = "2000", End = "2999" } },
                Patterns = new List<Pattern>(),
                PasscodeTokens = string.Empty,
                ParserTimeout = 10000,
                Blocked = url.Contains("/blocked/"),
            };
        }

        private static WebBrowserClass Open(string site, AddinBho helper)
        {
            // Set before navigating, so the helper's URL data request during the load is answered
            // by Rules.
            CollaborationService.Running.UrlDataAnswer = Rules;
            // One folder per site name keeps each test's URL distinct, and the folder name is what
            // Rules tests for blocking.
            string folder = Path.Combine(Path.GetTempPath(), "Browser.Tests", site);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "page.html");
            File.WriteAllText(path, Page);
            var browser = new WebBrowserClass(Interlocked.Increment(ref windows));
            // The helper is sited before Navigate so it sees the load. The panel test passes null
            // and attaches a toolbar instead.
            helper?.SetSite(browser);
            browser.Navigate(new Uri(path).AbsoluteUri);
            return browser;
        }

        private static List<IHTMLElement> Marked(WebBrowserClass browser)
        {
            // The elements the helper inserted with the matched-element tag, in document order.
            return ((HTMLDocument)browser.Document).getElementsByTagName(Constants.MatchedElementTag).Cast<IHTMLElement>().ToList();
        }

        private static string Text(IHTMLDOMNode node)
        {
            // Node type 3 is a text node. Other nodes concatenate their children's text
            // recursively, so a paragraph whose numbers were wrapped in marked elements still
            // reads as one string.
            return node.nodeType == 3 ? ((IHTMLDOMTextNode)node).data : string.Concat(((IHTMLDOMChildrenCollection)node.childNodes).Cast<IHTMLDOMNode>().Select(Text));
        }

        private static void WaitFor(string call)
        {
            // Polls for up to 20 seconds, waking when the service signals Called or every 500 ms.
            // The final assert makes a timeout fail with the recorded calls shown.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!CollaborationService.Running.Calls.Contains(call) && DateTime.Now < end)
            {
                CollaborationService.Running.Called.WaitOne(500);
            }

            Assert.Contains(call, CollaborationService.Running.Calls);
        }

        [Fact]
        public void PageTextIsMarkedForTheNumbersTheUrlsRulesFind()
        {
            var helper = new AddinBho();
            WebBrowserClass browser = Open("numbers", helper);

            // Each entry is class, call attribute and original text. 2345 is kept as tel:2345
            // because it falls within the 2000 to 2999 range. The link's original text is the
            // number from its href, not the words "by phone".
            Assert.Equal(
                new[]
                {
                    "GaldeviaContentElement tel:+442079460000 020 7946 0000",
                    "GaldeviaContentElement tel:2345 2345",
                    "GaldeviaAnchorElement tel:+442079460002 +442079460002",
                },
                Marked(browser).Select(m => m.className + " " + m.getAttribute(Constants.CallElementAttr, 0) + " " + m.getAttribute(Constants.OriginalTextAttr, 0)));
            // Marking must leave the paragraph's visible text unchanged.
            Assert.Equal("Call 020 7946 0000 or extension 2345 today.", Text(((HTMLDocument)browser.Document).getElementsByTagName("p").Cast<IHTMLDOMNode>().First()));
            HelperUpdatedEventArgs state = BrowserHelperEventManager.Instance.ActiveHelper;
            Assert.Equal(MarkingStatus.Success, state.Status);
            Assert.Equal("GB", state.Iso);
            Assert.Equal(browser.LocationURL, state.Url);
        }

        [Fact]
        public void BlockedPageIsLeftAlone()
        {
            WebBrowserClass browser = Open("blocked", new AddinBho());

            Assert.Empty(Marked(browser));
            // A blocked URL leaves the page unmarked, and the helper still reports a status.
            Assert.Equal(MarkingStatus.Blocked, BrowserHelperEventManager.Instance.ActiveHelper.Status);
        }

        [Fact]
        public void HoveringAMarkedNumberAsksForItsContactCard()
        {
            WebBrowserClass browser = Open("hover", new AddinBho());
            // The first marked element is the paragraph's 020 7946 0000.
            var number = (HTMLElement)Marked(browser)[0];

            number.FireEvent("onmouseover", 500, 300, 200, 100);
            // The card request carries the call URI, the browser name and the number as written in
            // the page.
            WaitFor("ShowContactCard tel:+442079460000 IE 020 7946 0000");
            number.FireEvent("onmouseout", 500, 300, 200, 100);
            WaitFor("HideContactCard tel:+442079460000");
        }

        [Theory]
        [InlineData(BrowserSettingsPanelStatus.HasCompleted, 1)]
        [InlineData(BrowserSettingsPanelStatus.HasDismissed, 0)]
        public void SettingsPanelPollStopsWhenThePanelCloses(BrowserSettingsPanelStatus closed, int reloads)
        {
            CollaborationService service = CollaborationService.Running;
            // The service is shared across tests, so polls are counted from the calls already
            // made.
            int before = service.CallCount("GetBrowserSettingsPanelStatus");
            // Answers Pending until the poll count is two past before, then the closing status.
            // The asserts expect exactly two more polls, so polling must stop once that status
            // arrives.
            service.PanelStatusAnswer = polls => polls - before < 2 ? BrowserSettingsPanelStatus.Pending : closed;
            WebBrowserClass browser = Open("panel", null);
            int loads = 0;
            // Completed closes with one page reload and dismissed with none, as the inline data
            // expects.
            browser.DocumentComplete += (object document, ref object url) => loads++;
            var toolbar = new Toolbar();
            toolbar.SetSite(new BandSite(browser));

            toolbar.Click();
            DateTime end = DateTime.Now.AddSeconds(20);
            // Waits up to 20 seconds for the two polls.
            while (service.CallCount("GetBrowserSettingsPanelStatus") < before + 2 && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }

            // The extra two seconds let any further poll or reload happen before the counts are
            // checked.
            Thread.Sleep(2000);
            Assert.Equal(before + 2, service.CallCount("GetBrowserSettingsPanelStatus"));
            Assert.Equal(reloads, loads);
        }

        /// <summary>
        /// Exposes the toolbar's button so a test can click it.
        /// </summary>
        private class Toolbar : AddinToolbar
        {
            public string Tip => this.browserAddinToolbarButton.ToolTipText;

            public void Click()
            {
                this.browserAddinToolbarButton.PerformClick();
            }
        }

        /// <summary>
        /// The browser's side of the band's site: focus reports, and the browser it belongs to.
        /// </summary>
        private class BandSite : IInputObjectSite, VALTETIA.BrowserAddin.IServiceProvider
        {
            private readonly WebBrowserClass browser;

            public BandSite(WebBrowserClass browser)
            {
                this.browser = browser;
            }

            public int OnFocusChangeIS(object punkObj, int fSetFocus)
            {
                // Returns 0, the COM success code, for every focus change.
                return 0;
            }

            public void QueryService(ref Guid guidService, ref Guid riid, out object ppvObject)
            {
                // Hands back the browser for every service and interface id, whatever the GUIDs
                // are.
                ppvObject = this.browser;
            }
        }
    }
}
