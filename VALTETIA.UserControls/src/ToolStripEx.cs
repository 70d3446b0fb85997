/*
 * Holds the split button mode enum and a tool strip that lets the mouse click which activates its
 * window also reach the strip's items.
 */
using System;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// Read by SplitButtonWpf.Mode, where only Dropdown changes how clicks are handled.
    /// </summary>
    public enum SplitButtonWpfMode
    {
        None,
        Button,
        Dropdown
    }
    public class ToolStripEx : ToolStrip
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const uint mouseActivatedWindowsMessage = 33;
            const uint activateWindowKeepMouseMessage = 1;
            const uint activateWindowDiscardMouseMessage = 2;
            

            // Runs after base handling and swaps a discard-mouse result for a keep-mouse result.
            if (m.Msg == mouseActivatedWindowsMessage && m.Result == (IntPtr)activateWindowDiscardMouseMessage)
            {
                // Since we're in a mouse-activated message, we should get a mouse click (see link below)
                // (See: http://msdn.microsoft.com/en-us/library/ms648995(VS.85).aspx)

                m.Result = (IntPtr)activateWindowKeepMouseMessage;
                return;
            }
        }
    }
}
