/*
 * Font chooser dialog kept as one shared window. Instance creates it on demand, while GetInstance
 * only returns the current one, which may be null. Save asks the view model to save and then
 * closes; Cancel closes without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using Galdevia.UCA.Logger;
using dorlanix.ViewModel;
using System.Resources;
using dorlanix.Log;
using System.Windows.Media.Effects;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowFontChooser.xaml
    /// </summary>
    public partial class WindowFontChooser : Window
    {
        public static WindowFontChooser GetInstance()
        {
            return instance;
        }

        public static WindowFontChooser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowFontChooser();
                }
                return instance;
            }
        }

        // members
        private static WindowFontChooser instance = null;

        /// <summary>
        /// Each window gets its own view model, so unsaved choices are discarded when the window
        /// closes.
        /// </summary>
        private WindowFontChooserViewModel viewModel;


        public WindowFontChooser()
        {
            InitializeComponent();
            this.viewModel = new WindowFontChooserViewModel();
            this.DataContext = viewModel;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.Save();
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clearing the static reference makes the next Instance call build a fresh window, since a
        /// closed WPF window cannot be shown again.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        /// <summary>
        /// Pressing the left button anywhere on the window body drags the window.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

    }
}
