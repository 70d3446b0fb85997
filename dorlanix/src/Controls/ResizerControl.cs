using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace dorlanix.Controls
{
    /// <summary>
    /// Shows its content with a grip in the lower right corner; dragging the grip sets the
    /// control's Width and Height, which the hosts save and restore as the panel size.
    /// </summary>
    public class ResizerControl : ContentControl
    {
        private const string GripName = "PART_Grip";

        static ResizerControl()
        {
            FrameworkElementFactory grip = new FrameworkElementFactory(typeof(Thumb), GripName);
            grip.SetValue(FrameworkElement.WidthProperty, 10.0);
            grip.SetValue(FrameworkElement.HeightProperty, 10.0);
            grip.SetValue(FrameworkElement.CursorProperty, Cursors.SizeNWSE);
            grip.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            grip.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);

            FrameworkElementFactory layout = new FrameworkElementFactory(typeof(Grid));
            layout.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            layout.AppendChild(grip);

            ControlTemplate template = new ControlTemplate(typeof(ResizerControl));
            template.VisualTree = layout;
            TemplateProperty.OverrideMetadata(typeof(ResizerControl), new FrameworkPropertyMetadata(template));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Thumb grip = GetTemplateChild(GripName) as Thumb;
            if (grip != null)
            {
                grip.DragDelta += new DragDeltaEventHandler(Grip_DragDelta);
            }
        }

        /// <summary>
        /// The new size starts from the rendered size when no size was set yet (NaN), and never
        /// goes below the minimum size.
        /// </summary>
        private void Grip_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double width = (Double.IsNaN(Width) ? ActualWidth : Width) + e.HorizontalChange;
            double height = (Double.IsNaN(Height) ? ActualHeight : Height) + e.VerticalChange;

            Width = Math.Max(width, MinWidth);
            Height = Math.Max(height, MinHeight);
        }
    }
}
