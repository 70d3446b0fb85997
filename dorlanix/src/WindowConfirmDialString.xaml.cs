using System;
using System.Windows;
using System.Windows.Input;

namespace dorlanix
{
    /// <summary>
    /// The number the engine's dialing rules made of a dial string, next to what was dialed.
    /// </summary>
    public class ConfirmDialString
    {
        public ConfirmDialString(string targetFormatted, string targetOriginal)
        {
            TargetFormatted = targetFormatted;
            TargetOriginal = targetOriginal;
        }

        public string TargetFormatted { get; set; }

        public string TargetOriginal { get; private set; }
    }

    /// <summary>
    /// Asks the user to confirm, or correct, the number the dialing rules produced before it is
    /// called. One window at a time.
    /// </summary>
    public partial class WindowConfirmDialString : Window
    {
        private static WindowConfirmDialString instance;

        private ConfirmDialString confirmDialString;

        private WindowConfirmDialString()
        {
            InitializeComponent();
        }

        public static WindowConfirmDialString Create()
        {
            instance = new WindowConfirmDialString();
            return instance;
        }

        public static WindowConfirmDialString GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The number the user confirms is written back to the given dial string on OK.
        /// </summary>
        public void Initialize(ref ConfirmDialString dialString)
        {
            confirmDialString = dialString;
            TextBoxDialString.Text = dialString.TargetFormatted;
            TextBlockOriginal.Text = dialString.TargetOriginal;
            TextBoxDialString.Focus();
            TextBoxDialString.SelectAll();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (confirmDialString != null)
            {
                confirmDialString.TargetFormatted = TextBoxDialString.Text.Trim();
            }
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
