using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;

using dorlanix.Config;

namespace dorlanix.HotKeys
{
    /// <summary>
    /// A hot key as the keyboard gives it: modifier keys and a key.
    /// </summary>
    public class HotKeysCombination
    {
        public HotKeysCombination(HotKey hotKey)
        {
            HotKey = hotKey;
        }

        public HotKey HotKey { get; private set; }

        public bool IsGlobal
        {
            get { return HotKey.IsGlobal; }
        }

        public Keys Key
        {
            get { return (Keys)HotKey.Key; }
        }

        public ModifierKeys Modifiers
        {
            get { return (ModifierKeys)HotKey.Modifiers; }
        }

        public string ResourceKey
        {
            get { return HotKey.ResourceKey; }
            set { HotKey.ResourceKey = value; }
        }

        public bool Match(HotKey key)
        {
            return key != null && key.Key == HotKey.Key && key.Modifiers == HotKey.Modifiers;
        }

        /// <summary>
        /// The keys as the user reads them, for example "Ctrl + Alt + A"; empty for no hot key.
        /// </summary>
        public override string ToString()
        {
            List<string> parts = new List<string>();
            if ((Modifiers & ModifierKeys.Control) != 0) parts.Add("Ctrl");
            if ((Modifiers & ModifierKeys.Alt) != 0) parts.Add("Alt");
            if ((Modifiers & ModifierKeys.Shift) != 0) parts.Add("Shift");
            if ((Modifiers & ModifierKeys.Windows) != 0) parts.Add("Win");
            if (Key != Keys.None) parts.Add(Key.ToString());
            return string.Join(" + ", parts);
        }
    }
}
