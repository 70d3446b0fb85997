/*
 * Turns on painting entirely in the paint message and optimized double buffering for a table
 * layout panel, which cuts flicker on redraw.
 */
using System.Windows.Forms;

namespace VALTETIA.UserControls
{
    public class ExTableLayoutPanel : TableLayoutPanel
    {
        public ExTableLayoutPanel()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
