using System.Linq;

using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    /// <summary>
    /// The audio devices and volumes the engine last reported.
    /// </summary>
    public class AudioData
    {
        public DeviceStatus[] PlaybackDeviceList { get; private set; }

        public DeviceStatus[] RecordDeviceList { get; private set; }

        public int PlaybackVolume { get; private set; }

        public int RecordVolume { get; private set; }

        /// <summary>
        /// The name of the playback device in use; empty when there is none.
        /// </summary>
        public string PlaybackDevice
        {
            get { return GetSelectedName(PlaybackDeviceList); }
        }

        /// <summary>
        /// The name of the microphone in use; empty when there is none.
        /// </summary>
        public string RecordDevice
        {
            get { return GetSelectedName(RecordDeviceList); }
        }

        public void SetDevices(DeviceStatus[] playbackDeviceList, DeviceStatus[] recordDeviceList)
        {
            PlaybackDeviceList = playbackDeviceList;
            RecordDeviceList = recordDeviceList;
            DeviceStatus playback = GetSelected(playbackDeviceList);
            if (playback != null && playback.volumeSpecified)
            {
                PlaybackVolume = playback.volume;
            }
            DeviceStatus record = GetSelected(recordDeviceList);
            if (record != null && record.volumeSpecified)
            {
                RecordVolume = record.volume;
            }
        }

        public void SetVolume(AudioDeviceType.TYPE deviceType, int volume)
        {
            if (deviceType == AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK)
            {
                PlaybackVolume = volume;
            }
            else if (deviceType == AudioDeviceType.TYPE.AUDIO_MICROPHONE)
            {
                RecordVolume = volume;
            }
        }

        /// <summary>
        /// The device marked as in use, else the first one.
        /// </summary>
        private static DeviceStatus GetSelected(DeviceStatus[] devices)
        {
            return devices == null ? null : devices.FirstOrDefault(d => d.state) ?? devices.FirstOrDefault();
        }

        private static string GetSelectedName(DeviceStatus[] devices)
        {
            DeviceStatus device = GetSelected(devices);
            return device != null ? device.name : string.Empty;
        }
    }
}
