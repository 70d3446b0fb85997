/*
 * Pairs a display name with a color and the brush used to paint it, as a plain mutable holder. The
 * three values are independent, so setting Color does not change Brush.
 */
using System.Windows.Media;
using Galdevia.UCA.Logger;
using System.Windows;
using Galdevia.UCA.SparkManager;
using System.Windows.Threading;
using dorlanix.Log;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using dorlanix.Session;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    public class ColorSelection
    {
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public SolidColorBrush Brush
        {
            get { return this.brush; }
            set { this.brush = value; }
        }

        /// <summary>
        /// The only constructor overwrites all three defaults with its arguments.
        /// </summary>
        private Color color = Colors.Black;
        private string name = "";
        private SolidColorBrush brush = Brushes.Black;

        public ColorSelection(string name, Color color, SolidColorBrush brush)
        {
            this.name = name;
            this.color = color;
            this.brush = brush;
        }
    }
}
