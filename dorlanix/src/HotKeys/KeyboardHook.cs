using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;

using dorlanix.Config;

namespace dorlanix.HotKeys
{
    /// <summary>
    /// A pressed system-wide hot key.
    /// </summary>
    public class KeyPressedEventArgs : EventArgs
    {
        public KeyPressedEventArgs(int modifier, int key)
        {
            Modifier = (ModifierKeys)modifier;
            Key = (Keys)key;
        }

        public ModifierKeys Modifier { get; private set; }

        public Keys Key { get; private set; }
    }

    /// <summary>
    /// Registers system-wide hot keys with Windows and reports them when pressed.
    /// </summary>
    public sealed class KeyboardHook : IDisposable
    {
        private const int WM_HOTKEY = 0x0312;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        private readonly Dictionary<HotKeysEnum, int> ids = new Dictionary<HotKeysEnum, int>();
        private HotKeyWindow window;
        private int lastId;

        public event EventHandler<KeyPressedEventArgs> KeyPressed;

        /// <summary>
        /// Registers the keys of an action, in place of the keys it had; no keys only unregister.
        /// </summary>
        public void RegisterHotKey(HotKeysEnum type, ModifierKeys modifiers, Keys key)
        {
            if (window == null)
            {
                window = new HotKeyWindow(this);
            }

            int id;
            if (ids.TryGetValue(type, out id))
            {
                UnregisterHotKey(window.Handle, id);
                ids.Remove(type);
            }

            if (key == Keys.None)
            {
                return;
            }

            id = ++lastId;
            // ModifierKeys and the MOD_ flags of Windows have the same values.
            if (!RegisterHotKey(window.Handle, id, (uint)modifiers, (uint)key))
            {
                throw new InvalidOperationException("The hot key " + modifiers + " + " + key + " could not be registered.");
            }
            ids.Add(type, id);
        }

        public void Dispose()
        {
            if (window != null)
            {
                foreach (int id in ids.Values)
                {
                    UnregisterHotKey(window.Handle, id);
                }
                ids.Clear();
                window.DestroyHandle();
                window = null;
            }
        }

        private void OnKeyPressed(int modifier, int key)
        {
            EventHandler<KeyPressedEventArgs> handler = KeyPressed;
            if (handler != null)
            {
                handler(this, new KeyPressedEventArgs(modifier, key));
            }
        }

        /// <summary>
        /// The hidden window Windows sends the hot-key messages to.
        /// </summary>
        private sealed class HotKeyWindow : NativeWindow
        {
            private readonly KeyboardHook hook;

            public HotKeyWindow(KeyboardHook hook)
            {
                this.hook = hook;
                CreateHandle(new CreateParams());
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == WM_HOTKEY)
                {
                    // The low word holds the modifiers, the high word the key.
                    int lParam = m.LParam.ToInt32();
                    hook.OnKeyPressed(lParam & 0xFFFF, (lParam >> 16) & 0xFFFF);
                }
            }
        }
    }
}
