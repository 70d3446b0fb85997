/*
 * A text box that refuses each piece of typed input that int.Parse cannot read, so letters, a lone
 * minus sign or a decimal point are dropped while digits pass.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace sydelor.Controls
{
    public class NumberTextBox : TextBox
    {
        static NumberTextBox()
        {
        }

        public NumberTextBox()
        {
            PreviewTextInput += NumberTextBox_PreviewTextInput;
        }

        void NumberTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                try
                {
                    // The parsed value is thrown away; only whether parsing succeeds decides if
                    // the input is kept.
                    int.Parse(e.Text);
                }
                catch
                {
                    e.Handled = true;
                }
            }
        }
    }
}
