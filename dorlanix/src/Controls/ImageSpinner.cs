/*
 * An Image that rotates around its centre while IsSpinning is true, but only while it is loaded
 * and visible. Changes to IsSpinning, to visibility and to load state all lead to
 * UpdateSpinningState, which starts or removes a repeating rotation animation on the image's
 * render transform.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;

namespace dorlanix.Controls
{
    public class ImageSpinner : Image
    {
        public bool IsSpinning
        {
            get { return (bool)GetValue(IsSpinningProperty); }
            set { SetValue(IsSpinningProperty, value); }
        }


        public static readonly DependencyProperty IsSpinningProperty =
            DependencyProperty.Register("IsSpinning", typeof(bool), typeof(ImageSpinner), new FrameworkPropertyMetadata(false, OnSpinningStateChanged));

        private DoubleAnimation doubleAnimation;
        private RotateTransform rotateTransform;
        
        public ImageSpinner()
        {
            // The 0.5, 0.5 origin makes the image pivot on its centre rather than on its top-left
            // corner.
            this.RenderTransformOrigin = new Point(0.5, 0.5);
            rotateTransform = new RotateTransform();
            rotateTransform.Angle = 0;
            this.RenderTransform = rotateTransform;

            // One full turn from 0 to 360 degrees each second, repeated forever.
            doubleAnimation = new DoubleAnimation();
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            doubleAnimation.From = 0;
            doubleAnimation.To = 360;
            doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;

            // Caps the animation at 8 frames per second, so the turn advances in visible steps
            // while redraws are limited.
            Timeline.SetDesiredFrameRate(doubleAnimation, 8);

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ImageSpinner_IsVisibleChanged);
            this.Loaded += new RoutedEventHandler(ImageSpinner_Loaded);
            this.Unloaded += new RoutedEventHandler(ImageSpinner_Unloaded);
        }

        private static void OnSpinningStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageSpinner spinner = (ImageSpinner)obj;
            spinner.UpdateSpinningState();
        }

        private void UpdateSpinningState()
        {
            // Nothing starts before Loaded; the Loaded handler calls this again, so a value set in
            // XAML takes effect once the control is in the tree.
            if (this.IsLoaded == true)
            {
                if (IsSpinning == true && this.IsVisible == true)
                {
                    StartSpinning();
                }
                else
                {
                    StopSpinning();
                }
            }
        }

        private void StartSpinning()
        {
            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, doubleAnimation);
        }

        private void StopSpinning()
        {
            // Passing null removes the animation, so Angle falls back to its base value of 0, and
            // the next start begins again from 0.
            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, null);
        }

        private void ImageSpinner_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsSpinning == true)
            {
                UpdateSpinningState();
            }
        }

        private void ImageSpinner_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSpinningState();
        }

        private void ImageSpinner_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the spin without clearing IsSpinning, so the Loaded handler starts it again if
            // the control is loaded again.
            if (IsSpinning == true)
            {
                StopSpinning();
            }
        }
    }
}
