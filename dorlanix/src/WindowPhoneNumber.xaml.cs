/*
 * Lets the user edit a phone number's name and text. The view model is the data context that the
 * XAML bindings use. Each keystroke asks the view model whether OK may be enabled. OK pushes both
 * text boxes into the view model through their bindings and then closes the dialog with a true
 * result. A static field tracks the open window until it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Dialog that adds or edits one of the user's phone numbers. The number is written to the
    /// view model's phone number only on OK.
    /// </summary>
    public partial class WindowPhoneNumber : Window
    {
        private static WindowPhoneNumber instance;

        private readonly WindowPhoneNumberViewModel viewModel;

        private WindowPhoneNumber(WindowPhoneNumberViewModel viewModel)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Opens over the given window; the one open dialog at a time.
        /// </summary>
        public static WindowPhoneNumber Create(Window owner, WindowPhoneNumberViewModel viewModel)
        {
            // The text-changed and OK handlers both use the view model, so a null one is refused
            // before any window is built.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // Each call replaces the tracked window, so GetInstance returns the newest one;
            // Window_Closed sets it back to null.
            instance = new WindowPhoneNumber(viewModel);
            instance.Owner = owner;
            instance.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            return instance;
        }

        public static WindowPhoneNumber GetInstance()
        {
            return instance;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs for either text box, so the view model judges both fields together on every
            // change.
            viewModel.VerifyOkAllowed(this, TextBoxNumber.Text, TextBoxName.Text);
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Both values reach the view model before DialogResult closes the dialog, so the
            // caller sees the edited text once ShowDialog returns true.
            TextBoxName.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            TextBoxNumber.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            DialogResult = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
