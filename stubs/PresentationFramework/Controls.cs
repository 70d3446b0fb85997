// Stand-in, for the tests under Mono only, for the WPF controls of PresentationFramework that the
// client's windows hold as fields, the main window's named elements among them: Mono loads a class
// only when the types of all its fields resolve, so each control type the tested code's classes
// name must exist. Nothing of the controls is used below the windows.
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public partial class ContentControl : Control
    {
    }

    public class UserControl : ContentControl
    {
    }

    public class ItemsControl : Control
    {
    }

    /// <summary>
    /// In this stub MenuItem derives straight from ItemsControl. In WPF it derives from
    /// HeaderedItemsControl, so a menu item here is not a HeaderedItemsControl.
    /// </summary>
    public class MenuItem : ItemsControl
    {
    }

    /// <summary>
    /// TextBox derives from Control here, not from TextBoxBase as in WPF, so in this stub a text
    /// box is not a TextBoxBase.
    /// </summary>
    public class TextBox : Control
    {
    }

    public partial class TextBlock : FrameworkElement
    {
    }

    public class Separator : Control
    {
    }

    public partial class Panel : FrameworkElement
    {
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
    }

    public class ComboBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public class RowDefinition : DefinitionBase
    {
    }

    public class DefinitionBase : System.Windows.FrameworkContentElement
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public partial class ButtonBase : System.Windows.Controls.ContentControl
    {
    }

    public class ToggleButton : ButtonBase
    {
    }

    public class Selector : System.Windows.Controls.ItemsControl
    {
    }
}

namespace System.Windows.Documents
{
    public class Adorner : System.Windows.FrameworkElement
    {
    }
}

namespace System.Windows
{
    public class FrameworkContentElement : ContentElement
    {
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Implemented by the generated code of the user controls whose markup hooks events in styles
    /// or templates.
    /// </summary>
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}

namespace System.Windows.Controls
{
    public partial class Border : Decorator { }
    public class Image : FrameworkElement { }
    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton { }
    public class RadioButton : System.Windows.Controls.Primitives.ToggleButton { }
    public class ColumnDefinition : DefinitionBase { }
    public class ComboBoxItem : ListBoxItem { }
    public class ListBox : System.Windows.Controls.Primitives.Selector { }
    public class ListBoxItem : ContentControl { }
    public class ListView : ListBox { }
    public class ListViewItem : ListBoxItem { }
    public class DockPanel : Panel { }
    public class HeaderedContentControl : ContentControl { }
    public class HeaderedItemsControl : ItemsControl { }
    public class Expander : HeaderedContentControl { }
    public class GroupBox : HeaderedContentControl { }
    public class TabItem : HeaderedContentControl { }
    public class TabControl : System.Windows.Controls.Primitives.Selector { }
    public class GridViewColumn : DependencyObject { }
    public class GridViewColumnHeader : System.Windows.Controls.Primitives.ButtonBase { }
    public class MediaElement : FrameworkElement { }
    public class PasswordBox : Control { }
    public class ProgressBar : System.Windows.Controls.Primitives.RangeBase { }
    public class Slider : System.Windows.Controls.Primitives.RangeBase { }
    public class RichTextBox : System.Windows.Controls.Primitives.TextBoxBase { }
    public class ScrollViewer : ContentControl { }
    public class TreeView : ItemsControl { }
    public class TreeViewItem : HeaderedItemsControl { }
    /// <summary>
    /// ContextMenu derives from ItemsControl directly here. WPF puts MenuBase between the two.
    /// </summary>
    public class ContextMenu : ItemsControl { }
    public class ContentPresenter : FrameworkElement { }
    public class ControlTemplate : FrameworkTemplate { }
    public class DataTemplate : FrameworkTemplate { }
    public class FrameworkTemplate { }
}

namespace System.Windows.Controls.Primitives
{
    public class RangeBase : System.Windows.Controls.Control { }
    public class TextBoxBase : System.Windows.Controls.Control { }
    public class UniformGrid : System.Windows.Controls.Panel { }
    public class Thumb : System.Windows.Controls.Control { }
}

namespace System.Windows.Documents
{
    public class FlowDocument : System.Windows.FrameworkContentElement { }
    public class TextElement : System.Windows.FrameworkContentElement { }
    public class Block : TextElement { }
    public class Paragraph : Block { }
    public class TextRange { }
    public class TextSelection : TextRange { }
    public class AdornerLayer : System.Windows.FrameworkElement { }
}

namespace System.Windows.Shapes
{
    public class Shape : System.Windows.FrameworkElement { }
    public class Rectangle : Shape { }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : System.Windows.Media.Animation.Animatable { }
    /// <summary>
    /// ParallelTimeline derives from Timeline here. In WPF it derives from TimelineGroup, which in
    /// turn derives from Timeline.
    /// </summary>
    public class ParallelTimeline : Timeline { }
    public class Storyboard : ParallelTimeline { }
    public class TriggerAction : DependencyObject { }
    public class BeginStoryboard : TriggerAction { }
}

namespace System.Windows.Media
{
    public class MediaTimeline : System.Windows.Media.Animation.Timeline { }
}

namespace System.Windows
{
    public class FrameworkElementFactory { }

    public enum WindowStartupLocation { Manual, CenterScreen, CenterOwner }
}

namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper { }
}

namespace System.Windows.Data
{
    public class BindingExpressionBase { }
    public sealed class BindingExpression : BindingExpressionBase { }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }

    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture);
    }
}
