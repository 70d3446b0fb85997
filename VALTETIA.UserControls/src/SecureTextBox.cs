/*
 * A single-line masked text box that keeps the typed characters in a SecureString while its
 * visible text holds only the password character. WndProc sends character messages to CharInput
 * and drops cut and paste messages, so the clipboard reaches neither text. CharInput keeps the
 * SecureString aligned, index by index, with the masked text.
 */
using System;
using System.Windows.Forms;
using System.Security;

namespace VALTETIA.UserControls
{
    public class SecureTextBox : TextBox
    {
        private enum WndMsg
        {
            Char = 0x102,
            Cut = 0x300,
            Paste = 0x302
        }

        /// <summary>
        /// The control owns this string, and the SecureText setter disposes and replaces it.
        /// </summary>
        private SecureString secureString = new SecureString();

        public SecureString SecureText
        {
            get
            {
                return this.secureString;
            }

            // Shows one '*' per character of the new string, disposes the old one and keeps the
            // given instance. A null value throws at value.Length.
            set
            {
                this.Text = new string('*', value.Length);
                this.secureString.Dispose();
                this.secureString = value;
            }
        }
        protected override void OnCreateControl()
        {
            this.AcceptsReturn = true;
            this.AcceptsTab = false;
            this.Multiline = false;
            if (this.PasswordChar == 0)
                this.PasswordChar = '*';
        }

        protected override void WndProc(ref Message msg)
        {
            switch ((WndMsg)msg.Msg)
            {
                case WndMsg.Char:
                    this.CharInput(ref msg);
                    break;
                case WndMsg.Cut:
                case WndMsg.Paste:
                    break;
                default:
                    base.WndProc(ref msg);
                    break;
            }
        }

        private void CharInput(ref Message msg)
        {
            int index = this.SelectionStart;
            int len = this.SelectionLength;
            int prevLen = this.TextLength;
            char c = (char)(int)msg.WParam;
            // Despite its name, this is true for printable characters and for 0x7f, and false for
            // other control characters and for surrogate halves.
            bool controlChar = c == '\x007f' || (char.IsControl(c) == false && char.IsHighSurrogate(c) == false && char.IsLowSurrogate(c) == false);
            
            if (controlChar)
            {
                // remove the selected chars
                if (len > 0)
                {
                    // Removing from the highest index down keeps the lower indices valid. For
                    // example, a selection starting at 1 with length 2 removes index 2, then index
                    // 1.
                    for (int i = index + len - 1; i >= index; i--)
                        this.secureString.RemoveAt(i);
                }
               
				this.secureString.InsertAt(this.SelectionStart, c);
                c = this.PasswordChar;
                // The base control receives the mask character instead of the real one.
                msg.WParam = new IntPtr(c);
            }

            base.WndProc(ref msg);

            if (controlChar == false)
            {
                // A deletion such as backspace shows up as shorter text. With the caret at 3 and
                // no selection, index becomes 2 and one character is removed.
                if (this.TextLength < prevLen)
                {
                    // remove one char
                    if (len == 0)
                    {
                        index -= 1;
                        len = 1;
                    }

                    for (int i = index + len - 1; i >= index; i--)
                        this.secureString.RemoveAt(i);
                }
                else if (this.TextLength == 0)
                {
                    this.secureString.Clear();
                    this.Text = string.Empty;
                }
            }
        }
    }
}
