/*
 * Runs a modal dialog that edits one dialing-rule pattern held in the supplied view model. OK is
 * enabled only while the pattern text passes the view model's static check, which runs on load and
 * on each text change; OK then writes every field back into the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using sydelor.ViewModel;

namespace sydelor
{
    public partial class WindowDialingRulesPattern : Window
    {
        public WindowDialingRulesPattern(WindowDialingRulesPatternViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");

            // The DataContext is set before InitializeComponent so the bindings can resolve
            // against the view model as the controls are created.
            DataContext = viewModel;

            InitializeComponent();
        }

        private void VerifyOkAllowed()
        {
            // TextChanged may fire during initialization before the window is loaded, so those
            // calls are skipped and Window_Loaded runs the check once instead.
            if (IsLoaded)
            {
                ButtonOk.IsEnabled = WindowDialingRulesPatternViewModel.IsPatternValid(TextBoxPattern.Text);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxPattern.Focus();
            VerifyOkAllowed();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, but the source updates below still
            // run in this handler.
            DialogResult = true;

            //NOTE: need to force values, otherwise existing data  will be trashed when we close
            TextBoxPattern.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ComboBoxType.GetBindingExpression(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty).UpdateSource();
            TextBoxPrefix.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            NumberTextBoxDeleteLength.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            NumberTextBoxMinLength.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            NumberTextBoxMaxLength.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        private void TextBoxPattern_TextChanged(object sender, TextChangedEventArgs e)
        {
            VerifyOkAllowed();
        }
    }
}
