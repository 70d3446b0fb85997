/*
 * Carries a matched hot key's resource string and its key combination as event data, both set by
 * the constructor and left settable.
 */
using System;

namespace dorlanix.HotKeys
{
    public class MatchHotKeyEventArgs : EventArgs
    {
        public string HotKeyResourceString { get; set; }

        public HotKeysCombination Combination { get; set; }

        public MatchHotKeyEventArgs(string hotKeyName, HotKeysCombination combination)
        {
            this.HotKeyResourceString = hotKeyName;
            this.Combination = combination;
        }
    }
}
