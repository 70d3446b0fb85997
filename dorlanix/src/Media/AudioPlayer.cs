/*
 * Exposes the native dsaudio playback library through static methods. Open checks that the path is
 * non-empty and exists, turns the optional window into a native handle, records the path in file
 * and then calls dsaOpen with WM_AUDIO_PLAYER_NOTIFY. The Play overloads fill in defaults for the
 * native Play, and Close clears the recorded path. State and IsPaused query the native state on
 * every read rather than caching it. OpenAndPlay shows the expected order: Open first, then Play.
 */
#region Using directives

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

#endregion

namespace dorlanix.Media
{
    /// <summary>
    /// Wraps the native audio playback library.
    /// </summary>
    class AudioPlayer
    {
        /// <summary>
        /// WM_APP starts the range of window message numbers that Windows leaves for an
        /// application's own messages; the notify message sits one above it.
        /// </summary>
        const int WM_APP = 0x8000;

        public const uint WM_AUDIO_PLAYER_NOTIFY = WM_APP + 1;
        
        const string dsaudio = "dsaudio.dll";

        #region DLL Imports

        /// <summary>
        /// All imports use the C calling convention; file and device names are marshalled as LPTStr
        /// strings.
        /// </summary>
        [DllImport (dsaudio, EntryPoint="dsaOpen", CallingConvention=CallingConvention.Cdecl)]
        private static 
            extern int dsaOpen([MarshalAs(UnmanagedType.LPTStr)] string file, 
                               [MarshalAs(UnmanagedType.LPTStr)] string device,
                               IntPtr handle, uint msg);

        [DllImport (dsaudio, EntryPoint="dsaClose", CallingConvention=CallingConvention.Cdecl)]
        static extern int dsaClose();

        [DllImport (dsaudio, EntryPoint="dsaPlay", CallingConvention=CallingConvention.Cdecl)]
        public static extern int Play(bool loop, Int64 length);

        [DllImport (dsaudio, EntryPoint="dsaPause", CallingConvention=CallingConvention.Cdecl)]
        public static extern int Pause();

        [DllImport (dsaudio, EntryPoint="dsaResume", CallingConvention=CallingConvention.Cdecl)]
        public static extern int Resume();

        [DllImport (dsaudio, EntryPoint="dsaStop", CallingConvention=CallingConvention.Cdecl)]
        public static extern int Stop();

        [DllImport (dsaudio, EntryPoint="dsaGetState", CallingConvention=CallingConvention.Cdecl)]
        static extern int dsaGetState();

        [DllImport (dsaudio, EntryPoint="dsaHandleEvent", CallingConvention=CallingConvention.Cdecl)]
        public static extern int HandleEvent();
        

        [DllImport (dsaudio, EntryPoint="dsaGetNumDevices", CallingConvention=CallingConvention.Cdecl)]
        public static extern int GetNumDevices();

        [DllImport (dsaudio, EntryPoint="dsaGetDeviceInfo", CallingConvention=CallingConvention.Cdecl)]
        public static extern int GetDeviceInfo(int dev, ref DSA_DEVICE_INFO device); 		

        #endregion

        /// <summary>
        /// Open sets this before calling dsaOpen, so it holds the path whatever the native open
        /// returns; Close resets it to empty.
        /// </summary>
        static private string file = "";

        /// <summary>
        /// Gets the currently playing file name
        /// </summary>
        public static string File
        {
            get { return AudioPlayer.file; }
        }

        /// <summary>
        /// Indicates whether the sound is paused
        /// </summary>
        public static bool IsPaused
        {
            get { return AudioPlayer.GetState() == PlaybackState.STATE_PAUSED; }
        }

        /// <summary>
        /// Gets the playback state
        /// </summary>
        public static PlaybackState State
        {
            get { return AudioPlayer.GetState(); }
        }  

        /// <summary>
        /// Returns -1 without calling the native library when the path is empty, null (FileInfo
        /// throws) or names no existing file, because each of these errors is thrown and then
        /// swallowed by the catch. Otherwise it returns dsaOpen's result. A null window passes
        /// IntPtr.Zero as the handle.
        /// </summary>
        public static int Open(string file, string device, Window window)
        {
            try
            {
                if (file == "")
                    throw new Exception("Invalid file path");

                // Check file //
                FileInfo info = new FileInfo(file);
                if (!info.Exists)
                    throw new Exception("File not found");

                // Open with callback handler //
                IntPtr handle = IntPtr.Zero;
                if (window != null)
                    handle = new WindowInteropHelper(window).Handle;
                AudioPlayer.file = file;
                return dsaOpen(file, device, handle, WM_AUDIO_PLAYER_NOTIFY);
            }
            catch (Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// When Open fails with -1, Play does not run and -1 reaches the caller; otherwise the
        /// Play result does.
        /// </summary>
        static public int OpenAndPlay(string file, string device, Window window, bool loop, int time)
        {
            if (AudioPlayer.Open(file, device, window) == -1)
                return -1;
            return AudioPlayer.Play(loop, time);
        }

        static public int Close()
        {
            AudioPlayer.file = "";
            return dsaClose();
        }

        /// <summary>
        /// These overloads fill in loop false and length 0 where they are not given; for example
        /// Play(500) calls the native Play(false, 500), widening the int to Int64.
        /// </summary>
        static public int Play()
        {
            return AudioPlayer.Play(false, 0);
        }

        static public int Play(bool loop)
        {
            return AudioPlayer.Play(loop, 0);
        }

        static public int Play(int time) { return AudioPlayer.Play(false, time); }
        /// <summary>
        /// Casts the raw native result straight to PlaybackState, so a value with no matching
        /// member becomes an unnamed enum value rather than an error.
        /// </summary>
        static PlaybackState GetState()
        {
            return (PlaybackState)dsaGetState();
        }
    }
}
