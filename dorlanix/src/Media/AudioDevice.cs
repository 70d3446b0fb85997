/*
 * Holds the name of one audio device, copied from the native device info structure when it is
 * constructed.
 */
#region Using directives

using System.Windows.Interop;
using Microsoft.Win32;

#endregion

namespace dorlanix.Media
{
    class AudioDevice
    {
        private string name;

        public string Name
        {
            get { return this.name; }
        }

        public AudioDevice(DSA_DEVICE_INFO info)
        {
            this.name = info.szName;
        }
    }
}
