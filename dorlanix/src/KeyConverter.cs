using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace dorlanix
{
    /// <summary>
    /// KeyConverter - Utility to convert WPF Key to Unicode character using native methods.
    /// Solves issues with dead keys on internationalized keyboards, which causes
    /// Key.Oem... codes to appear with resulting unicode character of 0.  Specifically,
    /// on European keyboards, the ']' for Spanish keyboard comes up as an ASCII char 0.
    /// </summary>
    class KeyConverter
    {
        [DllImport("user32.dll")]
        public static extern int ToUnicode(
              uint wVirtKey,
              uint wScanCode,
              byte[] lpKeyState,
              [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff,
              int cchBuff,
              uint wFlags);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyboardState);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, uint virtualKeyToChar);
        /// <summary>
        /// Mapping type 2 is passed to MapVirtualKey as the translation mode for the scan code.
        /// </summary>
        static uint virtualKeyToChar = 2;

        /// <summary>
        /// Return a character (first character only, if a multiple are there) from a Key press.
        /// </summary>
        public static char GetCharacterFromKeyPressed(Key keyPressed)
        {
            char pressedKeyChar = ' ';

            int virtualKey = KeyInterop.VirtualKeyFromKey(keyPressed);
            byte[] keyboardState = new byte[256];
            // The current keyboard state is passed so that shift and other modifier states affect
            // the translated character.
            GetKeyboardState(keyboardState);
            uint scanCode = MapVirtualKey((uint)virtualKey, virtualKeyToChar);
            // Room for two characters; a longer result is cut to the buffer and only the first
            // character is returned.
            StringBuilder stringBuilder = new StringBuilder(2);
            int result = ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0);

            // Dead keys and untranslated keys fall through to the default space character.
            switch (result)
            {
                case -1:
                    // -1 Dead key
                    break;
                case 0:
                    // 0 No translation
                    break;
                case 1:
                default: // Could be a multi-character key (Dead-keys)
                    pressedKeyChar = stringBuilder[0];
                    break;
            }

            return pressedKeyChar;
        }
    }
}
