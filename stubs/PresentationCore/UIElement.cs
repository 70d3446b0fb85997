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
        public bool IsVisible { get; private set; }

        public bool IsEnabled { get; set; }
    }
}
