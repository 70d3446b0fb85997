/*
 * Pairs a device name with a DeviceStatus for device-detection updates. The constructor sets both
 * and marks the device available, and all three properties can still be changed afterward.
 */
using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Provides status updates for device detection
    /// </summary>
    public class AudioDevice
    {
        public AudioDevice(string name, DeviceStatus status)
        {
            DeviceName = name;
            Status = status;
            IsAvailable = true; // default to available
        }
        public string DeviceName
        {
            get;
            set;
        }

        public bool IsAvailable
        {
            get;
            set;
        }

        public DeviceStatus Status
        {
            get;
            set;
        }
    }
}
