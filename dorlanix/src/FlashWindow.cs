using System;
using System.Runtime.InteropServices;

namespace dorlanix
{
    /// <summary>
    /// The arguments of the Windows call that flashes a window's caption and task-bar button.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FLASHWINFO
    {
        public uint cbSize;
        public IntPtr hwnd;
        public uint dwFlags;
        public uint uCount;
        public uint dwTimeout;
    }

    /// <summary>
    /// The flags of <see cref="FLASHWINFO.dwFlags"/>.
    /// </summary>
    public static class FlashWindow
    {
        public const uint FLASHW_STOP = 0;
        public const uint FLASHW_CAPTION = 1;
        public const uint FLASHW_TRAY = 2;
        public const uint FLASHW_TIMER = 4;
        public const uint FLASHW_TIMERNOFG = 12;
    }
}
