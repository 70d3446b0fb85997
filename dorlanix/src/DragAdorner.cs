using System;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Documents;

namespace dorlanix
{
	// Helper class for rendering an adornment when drag/dropping
	class DragAdorner : Adorner
	{
		protected UIElement owner = null;
		protected UIElement child = null;
		protected Double childCenterX = 0;
		protected Double childCenterY = 0;
		/// <summary>
		/// Both offsets are stored already shifted by the child's half size.
		/// </summary>
		private Double leftOffset = 0;    // Absolute offset supplied from the callee - to make adornment follow mouse cursor
		private Double topOffset = 0;     // ditto
		public Double scale = 1.0;

		// Allow caller to specify opacity - we use this when the adorner accompanies the mouse cursor
		public DragAdorner(UIElement owner, UIElement adornElement, Double opacity, Boolean useVisualBrush)
			: base(owner)
		{
			this.owner = owner;
			// With a visual brush the adornment is a translucent rounded copy of the element,
			// sized from its DesiredSize, so the element must be measured first. Only in this mode
			// are the center values set; otherwise they stay 0.
			if (useVisualBrush)
			{
				// Use a visual brush to render the adornment
				VisualBrush brush = new VisualBrush(adornElement);
				brush.Opacity = opacity;
				Rectangle rect = new Rectangle();
				rect.RadiusX = 3;
				rect.RadiusY = 3;
				rect.Width = adornElement.DesiredSize.Width;
				rect.Height = adornElement.DesiredSize.Height;
				this.childCenterX = adornElement.DesiredSize.Width / 2.0;
				this.childCenterY = adornElement.DesiredSize.Height / 2.0;
				rect.Fill = brush;
				this.child = rect;
			}
			else
			{
				// No visual brush; just use the actual element
				this.child = adornElement;
			}
		}

		// Adorner control may need to be positioned absolute - i.e. if the drag adornment is 
		// to follow mouse cursor around. In that case, the callee uses this setter to supply
		// an absolute offset. The "childCenter" is used to adjust placement so the adornment
		// doesn't block the actual cursor position
		public Double LeftOffset
		{
			get { return this.leftOffset; }
			set
			{
				// The cursor position is moved by half the width so the adornment is centered on
				// the cursor. Example: with a width of 80, setting 100 stores 60. Reading the
				// value back returns 60, not 100.
				this.leftOffset = value - this.childCenterX;
				UpdatePosition();
			}
		}

		public Double TopOffset
		{
			get { return this.topOffset; }
			set
			{
				this.topOffset = value - this.childCenterY;
				UpdatePosition();
			}
		}

		private void UpdatePosition()
		{
			// Re-laying out the adorner layer makes it query GetDesiredTransform again, so the new
			// offset takes effect.
			AdornerLayer adorner = this.Parent as AdornerLayer;
			if (adorner != null)
			{
				adorner.Update(this.AdornedElement);
			}
		}

		/// <summary>
		/// There is exactly one visual child, so the index is ignored.
		/// </summary>
		protected override Visual GetVisualChild(Int32 index)
		{
			return this.child;
		}

		protected override Int32 VisualChildrenCount
		{
			get { return 1; }
		}

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size constraint)
        {
            child.Arrange(new Rect(child.DesiredSize));
            return constraint;
        }

        /// <summary>
        /// The offset translation is added after the base transform, so the adornment moves by an
        /// absolute amount relative to the adorned element.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup transformGroup = new GeneralTransformGroup
            {
                Children =
                {
                    base.GetDesiredTransform(transform),
                    new TranslateTransform(leftOffset, topOffset)
                }
            };

            return transformGroup;
        }
	}
}
