// Stand-in, for the tests under Mono only, for WPF's System.Windows.Window and FrameworkElement
// (PresentationFramework): Mono has no WPF, and classes below the windows name Window in their
// signatures and fields (the admin tool's IConfigDoc, the client's managers), so they cannot load
// without types of these names. The tests pass null wherever a window is asked for.
namespace System.Windows
{
    public partial class FrameworkElement : UIElement
    {
        public object FindResource(object resourceKey)
        {
            throw new ResourceReferenceKeyNotFoundException("'" + resourceKey + "' resource not found.", resourceKey);
        }
    }

    public class ResourceReferenceKeyNotFoundException : InvalidOperationException
    {
        public ResourceReferenceKeyNotFoundException(string message, object resourceKey)
            : base(message)
        {
            Key = resourceKey;
        }

        public object Key { get; private set; }
    }

    public class Style
    {
    }

    public partial class Window : System.Windows.Controls.ContentControl
    {
    }
}
