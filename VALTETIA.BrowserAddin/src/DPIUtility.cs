namespace VALTETIA.BrowserAddin
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Converts screen positions between the standard 96 DPI and the screen's own.
    /// </summary>
    public class DPIUtility
    {
        /// <summary>
        /// Scales a 96 DPI position to the screen's DPI in place; at 120 DPI, (100, 40) becomes (125, 50).
        /// </summary>
        /// <param name="point">The position to scale</param>
        public void getScaledCoordinates(ref Point point)
        {
            using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
            {
                point.X = (int)(point.X * screen.DpiX / 96);
                point.Y = (int)(point.Y * screen.DpiY / 96);
            }
        }
    }
}
