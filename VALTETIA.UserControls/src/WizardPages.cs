using System;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// The pages of a wizard: a tab control whose tab headers are hidden at run time, so the
    /// wizard's own buttons move between pages through SelectedIndex.
    /// </summary>
    public class WizardPages : TabControl
    {
        private const int TCM_ADJUSTRECT = 0x1328;

        protected override void WndProc(ref Message m)
        {
            // Answering the request to fit the display area to the headers leaves no room for
            // them; the designer still shows them.
            if (m.Msg == TCM_ADJUSTRECT && !DesignMode)
            {
                m.Result = (IntPtr)1;
                return;
            }

            base.WndProc(ref m);
        }
    }
}
