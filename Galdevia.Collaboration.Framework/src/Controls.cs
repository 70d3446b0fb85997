using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// The button used across the collaboration windows.
    /// </summary>
    public class BaseButton : Button
    {
    }

    /// <summary>
    /// An image showing the system question icon, as used in the service's prompts.
    /// </summary>
    public class Icon : System.Windows.Controls.Image
    {
        public Icon()
        {
            Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
