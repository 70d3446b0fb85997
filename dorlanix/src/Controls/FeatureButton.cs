using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Threading;

namespace dorlanix.Controls
{
    /// <summary>
    /// A button used on the main screen for feature buttons
    /// </summary>
    public class FeatureButton : Button
    {
        // Constants ///////////////////////////////////////////////////////////////////
        public static readonly int MAX_UI_FRAMERATE = 10;

        // Dependency properties ///////////////////////////////////////////////////////
        public static readonly DependencyProperty LedOffVisibilityProperty = DependencyProperty.Register("LedOffVisibility", typeof(Visibility), typeof(FeatureButton));
        public static readonly DependencyProperty LedGreenVisibilityProperty = DependencyProperty.Register("LedGreenVisibility", typeof(Visibility), typeof(FeatureButton));
        public static readonly DependencyProperty LedRedVisibilityProperty = DependencyProperty.Register("LedRedVisibility", typeof(Visibility), typeof(FeatureButton));
        public static readonly DependencyProperty LedOpacityProperty = DependencyProperty.Register("LedOpacity", typeof(Double), typeof(FeatureButton));

        public static readonly DependencyPropertyKey IsTextTrimmedKey = DependencyProperty.RegisterReadOnly("IsTextTrimmed", typeof(bool), typeof(FeatureButton),
            new PropertyMetadata(false));
        public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedKey.DependencyProperty;


        // Public attributes ///////////////////////////////////////////////////////////
        public Visibility LedOffVisibility
        {
            get { return (Visibility)GetValue(LedOffVisibilityProperty); }
            set { SetValue(LedOffVisibilityProperty, value); }
        }

        public Visibility LedGreenVisibility
        {
            get { return (Visibility)GetValue(LedGreenVisibilityProperty); }
            set { SetValue(LedGreenVisibilityProperty, value); }
        }

        public Visibility LedRedVisibility
        {
            get { return (Visibility)GetValue(LedRedVisibilityProperty); }
            set { SetValue(LedRedVisibilityProperty, value); }
        }

        public double LedOpacity
        {
            get { return (double)GetValue(LedOpacityProperty); }
            set { SetValue(LedOpacityProperty, value); }
        }

        public bool IsTextTrimmed
        {
            get { return (bool)GetValue(IsTextTrimmedProperty); }
        }


        // Private attributes //////////////////////////////////////////////////////////
        private bool flashing = false;

        /// <summary>
        /// Static constructor
        /// </summary>
        static FeatureButton()
        {
        }

        /// <summary>
        /// FlashLed starts continual flashing of the led when flash is true.
        /// flashing is terminated when flash is false
        /// </summary>
        /// <param name="flash">true to start the led, false to stop</param>
        public void FlashLed(bool flash)
        {
            // Repeated calls with the same state return early, so a running flash is not restarted
            // and stopping an idle LED does nothing.
            if (flash == flashing)
            {
                return;
            }

            DoubleAnimation flashAnim = new DoubleAnimation();

            // Opacity fades from 1 to 0 over 500 ms and back, so one blink takes 1 s and repeats
            // until FlashLed(false) is called.
            if (flash)      // Start flashing
            {
                flashing = true;        // Flag this
                flashAnim.From = 1.0;
                flashAnim.To = 0.0;
                flashAnim.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                flashAnim.AutoReverse = true;
                flashAnim.RepeatBehavior = RepeatBehavior.Forever;
                // Implement Desired Framerate for WPF Animations with Timeline.DesiredFramerate Property
                int desiredFramerate = 2;

                // The requested rate never exceeds MAX_UI_FRAMERATE (10). At 2 frames per second
                // each 500 ms fade is drawn in about one frame.
                if (desiredFramerate > MAX_UI_FRAMERATE) desiredFramerate = MAX_UI_FRAMERATE;

                Timeline.SetDesiredFrameRate(flashAnim, desiredFramerate);
                BeginAnimation(LedOpacityProperty, flashAnim);
            }
            else            // Stop flashing
            {
                flashing = false;       // Flag this
                // A new animation on the same property replaces the endless one. With no From or
                // To it runs toward the base value, which the next line sets to 1.0 so the LED
                // ends fully on.
                flashAnim.RepeatBehavior = new RepeatBehavior(1);
                BeginAnimation(LedOpacityProperty, flashAnim);
                LedOpacity = 1.0;
            }


        }


        /// <summary>
        /// The available width changes with the size, so the trimmed state is recomputed after
        /// every size change.
        /// </summary>
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            SetIsTextTrimmed();
        }


        /// <summary>
        /// Determine whether the feature text will be trimmed because it is too long to
        /// fit in the button. If so, then set the IsTextTrimmed property accordingly
        /// </summary>
        private void SetIsTextTrimmed()
        {
            // Assumes the template is applied and contains a TextBlock named FeatureText.
            TextBlock ft = (TextBlock)this.Template.FindName("FeatureText", this);

            // Without trimming no ellipsis is ever shown, so the text never counts as trimmed.
            if (ft.TextTrimming == TextTrimming.None)
            {
                SetValue(IsTextTrimmedKey, false);
                return;
            }

            // Measure the untrimmed text with the TextBlock's font settings.
            Typeface typeFace = new Typeface(ft.FontFamily, ft.FontStyle, ft.FontWeight, ft.FontStretch);
            FormattedText formattedText = new FormattedText(ft.Text, Thread.CurrentThread.CurrentCulture,
                                       ft.FlowDirection, typeFace, ft.FontSize, ft.Foreground);

            // Now calculate if we need to trim.
            formattedText.MaxTextWidth = ft.ActualWidth;
            formattedText.Trimming = TextTrimming.None;
            // The text is wrapped at the block's width with trimming off, so text taller than the
            // block would be cut. For example, two lines about 16 high in a 20-high block count as
            // trimmed.
            SetValue(IsTextTrimmedKey, (formattedText.Height > ft.ActualHeight));
        }
    }
}
