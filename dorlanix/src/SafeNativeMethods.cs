using System;
using System.Runtime.InteropServices;

namespace dorlanix
{
    /// <summary>
    /// Windows calls with no security effect that the windows make.
    /// </summary>
    internal static class SafeNativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsWindowVisible(IntPtr hWnd);
    }
}
