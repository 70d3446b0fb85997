// Stand-in, for the tests under Mono only, for WPF's System.Windows.UIElement and Media.Visual
// (PresentationCore), the bases the window stand-ins need; Mono's own WindowsBase supplies
// DependencyObject beneath them.
namespace System.Windows.Media
{
    public class Visual : DependencyObject
    {
    }
}

namespace System.Windows
{
    public class UIElement : System.Windows.Media.Visual
    {
        public bool IsVisible { get; protected set; }

        /// <summary>
        /// There is no mouse: it is over no element, and it leaves none.
        /// </summary>
        public bool IsMouseOver => false;

#pragma warning disable 0067
        public event System.Windows.Input.MouseEventHandler MouseLeave;
#pragma warning restore 0067

        public bool IsEnabled { get; set; }

        public bool Focus()
        {
            return false;
        }
    }
}

namespace System.Windows
{
    public class ContentElement : DependencyObject
    {
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Animatable : DependencyObject { }
    public class DoubleAnimation : Animatable { }
}

namespace System.Windows.Media
{
    public abstract class Brush : System.Windows.Media.Animation.Animatable { }
    public sealed class SolidColorBrush : Brush { }
    public class FontFamily { }
    public class Typeface { }
    public abstract class Transform : System.Windows.Media.Animation.Animatable { }
    public sealed class RotateTransform : Transform { }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : System.Windows.Media.Animation.Animatable { }
    public sealed class BitmapImage : BitmapSource { }
}

namespace System.Windows
{
    public sealed class DataObject { }

    public class RoutedEventArgs : EventArgs { }
}

namespace System.Windows.Interop
{
    public class HwndSource { }
}
