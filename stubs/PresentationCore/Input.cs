// Stand-in, for the tests under Mono only, for the input events, routed event handler, font weights,
// brushes and window sizing of WPF's PresentationCore that the service's contact cards are built
// with.
namespace System.Windows
{
    public enum SizeToContent { Manual, Width, Height, WidthAndHeight }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct FontWeight
    {
        internal FontWeight(int weight)
        {
            Weight = weight;
        }

        internal int Weight { get; }
    }

    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight(400);

        public static FontWeight Bold => new FontWeight(700);
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Media
{
    public static class Brushes
    {
        public static SolidColorBrush White => new SolidColorBrush();

        public static SolidColorBrush Gray => new SolidColorBrush();
    }
}
