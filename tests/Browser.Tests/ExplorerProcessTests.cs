using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galdevia.Collaboration.ApplicationConfiguration;
using mshtml;
using SHDocVw;
using Shared.Tests;
using VALTETIA.BrowserAddin;
using Xunit;

namespace Browser.Tests
{
    public partial class InternetExplorerTests
    {
        /// <summary>
        /// Internet Explorer's process as the add-in finds it: started from a folder of its own,
        /// with no configuration and so no binding redirects, the add-in loaded from where it is
        /// installed, and the events of a load raised in Internet Explorer's order.
        /// </summary>
        [Fact]
        public void TheFirstPageOfAWindowIsMarkedInInternetExplorersProcess()
        {
            CollaborationService.Running.UrlDataAnswer = Rules;
            string explorerFolder = Path.Combine(Path.GetTempPath(), "Browser.Tests", "iexplore");
            Directory.CreateDirectory(explorerFolder);
            string numbers = Path.Combine(explorerFolder, "numbers.html"), empty = Path.Combine(explorerFolder, "empty.html");
            File.WriteAllText(numbers, Page);
            File.WriteAllText(empty, string.Empty);
            string installed = new Uri(typeof(ExplorerWindow).Assembly.CodeBase).LocalPath;
            // The domain stays until the process ends, as Internet Explorer's does: Mono's
            // unloading of a domain that has held windows can bring the whole process down.
            AppDomain explorer = AppDomain.CreateDomain("iexplore", null, new AppDomainSetup { ApplicationBase = explorerFolder });
            var window = (ExplorerWindow)explorer.CreateInstanceFromAndUnwrap(installed, typeof(ExplorerWindow).FullName);
            Assert.Equal(
                new[] { "United Kingdom (+44)", "tel:+442079460000", "tel:2345", "tel:+442079460002" },
                window.Open(CollaborationService.Port, new Uri(numbers).AbsoluteUri));
            Assert.Equal(new[] { "United Kingdom (+44)" }, window.Open(CollaborationService.Port, new Uri(empty).AbsoluteUri));
        }

        /// <summary>
        /// A new window of Internet Explorer's process with the add-in's toolbar and helper in it.
        /// </summary>
        public class ExplorerWindow : MarshalByRefObject
        {
            private static int windows = 2000;

            /// <summary>
            /// Opens the page as the window's first, and gives the toolbar button's tip and the
            /// numbers marked.
            /// </summary>
            public string[] Open(int servicePort, string url)
            {
                ApplicationConfigurationManager.Instance.Configuration.ServicePort = servicePort.ToString();
                var browser = new WebBrowserClass(++windows);
                var toolbar = new Toolbar();
                toolbar.SetSite(new BandSite(browser));
                new AddinBho().SetSite(browser);
                browser.Navigate(url);

                var shown = new List<string> { toolbar.Tip };
                shown.AddRange(Marked(browser).Select(m => (string)m.getAttribute(Constants.CallElementAttr, 0)));
                return shown.ToArray();
            }
        }
    }
}
