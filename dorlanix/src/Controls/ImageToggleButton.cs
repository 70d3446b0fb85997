using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace dorlanix.Controls
{
    /// <summary>
    /// Image button class
    /// </summary>
    public class ImageToggleButton : ToggleButton
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes static members of the <see cref="ImageToggleButton"/> class.
        /// </summary>
        static ImageToggleButton()
        {
            // Without this override the control would use the plain ToggleButton template, and the
            // image properties would not be used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(typeof(ImageToggleButton)));
        }
        #endregion Constructors 

        #region Properties (5) 

        /// <summary>
        /// The image normal property
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty =
            DependencyProperty.Register("ImageNormal", typeof(String), typeof(ImageToggleButton));

        /// <summary>
        /// The image over property
        /// </summary>
        public static readonly DependencyProperty ImageOverProperty =
            DependencyProperty.Register("ImageOver", typeof(String), typeof(ImageToggleButton));

        /// <summary>
        /// The image down property
        /// </summary>
        public static readonly DependencyProperty ImageDownProperty =
            DependencyProperty.Register("ImageDown", typeof(String), typeof(ImageToggleButton));

        /// <summary>
        /// The image disabled property
        /// </summary>
        public static readonly DependencyProperty ImageDisabledProperty =
            DependencyProperty.Register("ImageDisabled", typeof(String), typeof(ImageToggleButton));

        /// <summary>
        /// The image checked property
        /// </summary>
        public static readonly DependencyProperty ImageCheckedProperty =
            DependencyProperty.Register("ImageChecked", typeof(String), typeof(ImageToggleButton));

        /// <summary>
        /// Gets or sets the image over.
        /// </summary>
        /// <value>The image over.</value>
        public string ImageOver
        {
            get { return (string)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image normal.
        /// </summary>
        /// <value>The image normal.</value>
        public string ImageNormal
        {
            get { return (string)GetValue(ImageNormalProperty); }
            set { SetValue(ImageNormalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image down.
        /// </summary>
        /// <value>The image down.</value>
        public string ImageDown
        {
            get { return (string)GetValue(ImageDownProperty); }
            set { SetValue(ImageDownProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image disabled.
        /// </summary>
        /// <value>The image disabled.</value>
        public string ImageDisabled
        {
            get { return (string)GetValue(ImageDisabledProperty); }
            set { SetValue(ImageDisabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image checked.
        /// </summary>
        /// <value>The image checked.</value>
        public string ImageChecked
        {
            get { return (string)GetValue(ImageCheckedProperty); }
            set { SetValue(ImageCheckedProperty, value); }
        }

        #endregion Properties 
    }
}
