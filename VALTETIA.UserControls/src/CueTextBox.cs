using System.Drawing;
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    /// <summary>
    /// A text box that shows a grey hint while it is empty and has no focus.
    /// </summary>
    public class CueTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;

        private string cueText;

        public string CueText
        {
            get { return cueText; }
            set
            {
                cueText = value;
                // Repaints so a changed hint shows at once.
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The hint is drawn after the native paint, on top of it, and only while the box is
            // empty, unfocused and a hint is set.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && !string.IsNullOrEmpty(cueText))
            {
                using (var graphics = CreateGraphics())
                {
                    TextRenderer.DrawText(graphics, cueText, Font, ClientRectangle, SystemColors.GrayText, BackColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus changes repaint, so the hint disappears on focus and returns when focus is
            // lost.
            Invalidate();
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
