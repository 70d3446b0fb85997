namespace VALTETIA.BrowserAddin
{
    using System.Windows.Forms;

    /// <summary>
    /// Draws tool strips as the system does, without their border line.
    /// </summary>
    public class NoBorderToolStripRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
