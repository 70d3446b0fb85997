using System;
using System.Globalization;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// A window that shows the help pages, starting from the index page it is given. The window
    /// takes the help page's title. A localised window also follows the reading direction of the
    /// user's interface culture.
    /// </summary>
    public class HelpForm : Form
    {
        private readonly WebBrowser browser;

        public HelpForm(Uri indexHtml, bool localised)
        {
            Text = "Help";
            Width = 900;
            Height = 700;
            StartPosition = FormStartPosition.CenterScreen;
            if (localised && CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
            }

            browser = new WebBrowser { Dock = DockStyle.Fill, Url = indexHtml };
            browser.DocumentTitleChanged += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(browser.DocumentTitle))
                {
                    Text = browser.DocumentTitle;
                }
            };
            Controls.Add(browser);
        }
    }
}
