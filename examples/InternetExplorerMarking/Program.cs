// Plays Internet Explorer's part for the add-in (006), and no more: opens a page in a window of the
// browser stand-in with the add-in's helper in it, then shows the numbers the helper marked. The
// collaboration service must be running; it gives the page's rules.
using System;
using System.IO;
using mshtml;
using SHDocVw;
using VALTETIA.BrowserAddin;

namespace InternetExplorerMarking
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string page = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "page.html");
            string url = File.Exists(page) ? new Uri(Path.GetFullPath(page)).AbsoluteUri : page;

            var browser = new WebBrowserClass(1);
            var helper = new AddinBho();
            helper.SetSite(browser);
            browser.Navigate(url);

            Console.WriteLine("{0}: {1} {2}", helper.Url, helper.Status, helper.Iso);
            foreach (IHTMLElement number in ((HTMLDocument)browser.Document).getElementsByTagName(Constants.MatchedElementTag))
            {
                Console.WriteLine("  {0,-20} {1}", number.getAttribute(Constants.OriginalTextAttr, 0), number.getAttribute(Constants.CallElementAttr, 0));
            }

            helper.SetSite(null);
        }
    }
}
