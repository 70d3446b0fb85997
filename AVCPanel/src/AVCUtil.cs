/*
 * Wraps Windows calls that the panel uses around video playback. SystemParametersInfo reads and
 * switches the screen saver, and SetThreadExecutionState holds off display and system sleep.
 */
using System;
using System.Runtime.InteropServices;

namespace AVCPanel
{
    /// <summary>
    /// Screen saver and power settings kept off while video is shown.
    /// </summary>
    public static class AVCUtil
    {
        private const uint SPI_GETSCREENSAVEACTIVE = 0x0010;
        private const uint SPI_SETSCREENSAVEACTIVE = 0x0011;
        private const uint SPIF_SENDCHANGE = 0x0002;
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        /// <summary>
        /// Two overloads: the get action writes its answer through a BOOL pointer, while the set
        /// action takes its value in param and needs no buffer.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(uint action, uint param, ref bool value, uint winIni);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(uint action, uint param, IntPtr value, uint winIni);

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);

        public static bool IsScreenSaverSet()
        {
            bool active = false;
            // Stays false when the call fails.
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref active, 0);
            return active;
        }

        public static void SetScreenSaverEnabled(bool enabled)
        {
            // SPIF_SENDCHANGE broadcasts the change to other windows. Without SPIF_UPDATEINIFILE
            // the setting is not written to the user profile.
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, enabled ? 1u : 0u, IntPtr.Zero, SPIF_SENDCHANGE);
        }

        /// <summary>
        /// While blocked, the display and the system stay on.
        /// </summary>
        public static void SetBlockPowerSaveMode(bool block)
        {
            // ES_CONTINUOUS keeps the state until the next call on this thread, so passing it
            // alone clears the earlier display and system requirements.
            SetThreadExecutionState(block ? ES_CONTINUOUS | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED : ES_CONTINUOUS);
        }
    }
}
