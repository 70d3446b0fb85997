/*
 * A Button subclass that carries four image-path strings as dependency properties and can blink.
 * BlinkImage(true) saves ImageNormal, puts ImageOver in its place and starts an endless opacity
 * animation. BlinkImage(false) restores the saved value and replaces that animation. IsBlinking
 * and m_ImageNormalTemp are the state the two calls share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

// The default styles of the client's own controls are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace dorlanix.Controls
{
    public class ImageButton : Button
    {
        /// <summary>
        /// Frame-rate cap, in frames per second, applied to the blink animation.
        /// </summary>
        public static readonly int MAX_UI_FRAMERATE = 10;
        private bool IsBlinking = false;

        public static readonly DependencyProperty ImageNormalProperty =
        DependencyProperty.Register("ImageNormal", typeof(string), typeof(ImageButton));

        public static readonly DependencyProperty ImageOverProperty =
           DependencyProperty.Register("ImageOver", typeof(string), typeof(ImageButton));

        public static readonly DependencyProperty ImageDownProperty =
          DependencyProperty.Register("ImageDown", typeof(string), typeof(ImageButton));

        public static readonly DependencyProperty ImageDisabledProperty =
         DependencyProperty.Register("ImageDisabled", typeof(string), typeof(ImageButton));

        /// <summary>
        /// Makes WPF look up this control's default style under ImageButton instead of Button, in
        /// the theme dictionary this assembly declares.
        /// </summary>
        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton),
                new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public String ImageOver
        {
            get { return (string)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public String ImageNormal
        {
            get { return (string)GetValue(ImageNormalProperty); }
            set { SetValue(ImageNormalProperty, value); }
        }

        public String ImageDown
        {
            get { return (string)GetValue(ImageDownProperty); }
            set { SetValue(ImageDownProperty, value); }
        }

        public String ImageDisabled
        {
            get { return (string)GetValue(ImageDisabledProperty); }
            set { SetValue(ImageDisabledProperty, value); }
        }

        /// <summary>
        /// Keeps ImageNormal's value from before blinking began, so stopping can put it back.
        /// </summary>
        private string m_ImageNormalTemp = "";
        public void BlinkImage(bool blink)
        {
            // Repeated calls with the same state return here; otherwise a second start would save
            // ImageOver into m_ImageNormalTemp and lose the original image.
            if (blink == IsBlinking)
            {
                return;
            }

            // Create a DoubleAnimation to do the blinking
            DoubleAnimation blinkAnimation = new DoubleAnimation();

            if (blink)
            {
                m_ImageNormalTemp = ImageNormal;
                ImageNormal = ImageOver;
                blinkAnimation.From = 1;
                blinkAnimation.To = 0.2;
                // Fading 1 to 0.2 in one second, then back with AutoReverse, makes a two-second
                // cycle that repeats forever.
                blinkAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
                blinkAnimation.AutoReverse = true;
                blinkAnimation.RepeatBehavior = RepeatBehavior.Forever;

                double framePerSecond = MAX_UI_FRAMERATE;
                Timeline.SetDesiredFrameRate(blinkAnimation, (int)framePerSecond);

                this.BeginAnimation(ImageButton.OpacityProperty, blinkAnimation);
                IsBlinking = true;
            }
            else
            {
                ImageNormal = m_ImageNormalTemp;
                // Replaces the endless Opacity animation with a single-run one before Opacity is
                // set to 1.
                blinkAnimation.RepeatBehavior = new RepeatBehavior(1);

                this.BeginAnimation(ImageButton.OpacityProperty, blinkAnimation);
                this.Opacity = 1;
                IsBlinking = false;
            }
        }
    }

}
