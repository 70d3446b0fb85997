// Stand-in, for the tests under Mono only, for the parts of WPF's PresentationFramework that the
// collaboration service's windows are built from (its contact cards): the window's placement and
// life (shown, closed, held by the application's window list as WPF holds it), the content of
// panels, borders and text, buttons' and links' clicks. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows
{
    public enum WindowStyle { None, SingleBorderWindow, ThreeDBorderWindow, ToolWindow }

    public enum ResizeMode { NoResize, CanMinimize, CanResize, CanResizeWithGrip }

    /// <summary>
    /// The windows of the application, in the order they were created.
    /// </summary>
    public sealed class WindowCollection : IEnumerable
    {
        private readonly List<Window> windows = new List<Window>();

        public int Count
        {
            get { lock (this.windows) { return this.windows.Count; } }
        }

        public Window this[int index]
        {
            get { lock (this.windows) { return this.windows[index]; } }
        }

        public IEnumerator GetEnumerator()
        {
            lock (this.windows) { return this.windows.ToArray().GetEnumerator(); }
        }

        internal void Add(Window window)
        {
            lock (this.windows) { this.windows.Add(window); }
        }

        internal void Remove(Window window)
        {
            // Mono's DependencyObject has no Equals of its own: windows are told apart by reference.
            lock (this.windows) { this.windows.RemoveAll(held => ReferenceEquals(held, window)); }
        }
    }

    public partial class Application
    {
        public WindowCollection Windows { get; } = new WindowCollection();
    }

    /// <summary>
    /// A window is in its application's window list from its creation until it is closed; closing
    /// raises Closed once.
    /// </summary>
    public partial class Window
    {
        private bool closed;

        public Window()
        {
            Application.Current?.Windows.Add(this);
        }

        public event EventHandler Closed;

        public WindowStyle WindowStyle { get; set; }

        public ResizeMode ResizeMode { get; set; }

        public SizeToContent SizeToContent { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        public bool ShowInTaskbar { get; set; }

        public bool ShowActivated { get; set; }

        public bool Topmost { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public void Show()
        {
            this.IsVisible = true;
        }

        public void Close()
        {
            if (!this.closed)
            {
                this.closed = true;
                this.IsVisible = false;
                Application.Current?.Windows.Remove(this);
                this.Closed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public partial class FrameworkElement
    {
        public Thickness Margin { get; set; }

        public object Tag { get; set; }
    }
}

namespace System.Windows.Controls
{
    public partial class ContentControl
    {
        public object Content { get; set; }
    }

    public sealed class UIElementCollection : IEnumerable
    {
        private readonly List<UIElement> elements = new List<UIElement>();

        public int Count => this.elements.Count;

        public UIElement this[int index] => this.elements[index];

        public int Add(UIElement element)
        {
            this.elements.Add(element);
            return this.elements.Count - 1;
        }

        public IEnumerator GetEnumerator() => this.elements.GetEnumerator();
    }

    public partial class Panel
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }

    public partial class TextBlock
    {
        public TextBlock()
        {
        }

        public TextBlock(System.Windows.Documents.Inline inline)
        {
        }

        public string Text { get; set; }

        public FontWeight FontWeight { get; set; }
    }

    public class Decorator : FrameworkElement
    {
        public UIElement Child { get; set; }
    }

    public partial class Border
    {
        public Brush Background { get; set; }

        public Brush BorderBrush { get; set; }

        public Thickness BorderThickness { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public partial class ButtonBase
    {
#pragma warning disable 0067
        public event RoutedEventHandler Click;
#pragma warning restore 0067
    }
}

namespace System.Windows.Documents
{
    public class Inline : TextElement
    {
    }

    public class Run : Inline
    {
        public Run(string text)
        {
            this.Text = text;
        }

        public string Text { get; set; }
    }

    public class Span : Inline
    {
    }

    public class Hyperlink : Span
    {
        public Hyperlink(Inline childInline)
        {
        }

#pragma warning disable 0067
        public event RoutedEventHandler Click;
#pragma warning restore 0067
    }
}
