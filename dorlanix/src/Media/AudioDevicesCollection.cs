/*
 * Fills itself at construction by asking the native player how many devices exist, then fetching
 * one info structure per index and wrapping each in an AudioDevice.
 */
#region Using directives

using System.Collections.ObjectModel;
using System.Windows.Interop;
using Microsoft.Win32;

#endregion

namespace dorlanix.Media
{
    class AudioDevicesCollection : Collection<AudioDevice>
    {
        public AudioDevicesCollection()
        {
            int deviceCount = AudioPlayer.GetNumDevices();
            for (int i = 0; i < deviceCount; i++)
            {
                // Get Device Info //
                DSA_DEVICE_INFO info = new DSA_DEVICE_INFO();
                AudioPlayer.GetDeviceInfo(i, ref info);

                // Add Device //
                base.Add(new AudioDevice(info));
            }
        }
    }
}
