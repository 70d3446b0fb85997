// Stand-in, for the tests under Mono only, for the WPF controls of PresentationFramework that the
// client's windows hold as fields: Mono loads a class only when the types of all its fields
// resolve, so each control type the tested code's classes name must exist. Nothing of the
// controls is used below the windows.
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
    }

    public class UserControl : ContentControl
    {
    }

    public class ItemsControl : Control
    {
    }

    public class MenuItem : ItemsControl
    {
    }

    public class TextBox : Control
    {
    }
}
