/*
 * Shows one line of text and swaps a prompt in while that text is blank, re-checking whenever
 * UpdateDisplay replaces the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlLineDisplay.xaml.
    /// </summary>
    public partial class UserControlLineDisplay : UserControl
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlLineDisplay"/> class.
        /// </summary>
        public UserControlLineDisplay()
        {
            InitializeComponent();
        }
        #endregion Constructors 

        #region Methods (3) 

        public String GetDisplay()
        {
            return TextBlockDisplay.Text;
        }
        public void UpdateDisplay(String displayText)
        {

            TextBlockDisplay.Text = displayText;
            // Validate runs only from here, so the prompt's visibility before the first update
            // comes from the markup.
            Validate();
        }

        private void Validate()
        {
            // Whitespace-only text such as "  " counts as blank after Trim. Hidden keeps the
            // prompt's layout space while it is invisible.
            if (TextBlockDisplay.Text.Trim() != "")
            {
                TextBlockDisplayPrompt.Visibility = Visibility.Hidden;
            }
            else
            {
                TextBlockDisplayPrompt.Visibility = Visibility.Visible;
            }
        }

        #endregion Methods 
    }
}
