using System.Runtime.InteropServices;

namespace dorlanix.Media
{
    /// <summary>
    /// A playback device as the native audio library describes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct DSA_DEVICE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;
    }

    /// <summary>
    /// The state the native audio library reports for the open sound file.
    /// </summary>
    public enum PlaybackState
    {
        STATE_STOPPED,
        STATE_PAUSED,
        STATE_RUNNING,
        STATE_CLOSED
    }
}
