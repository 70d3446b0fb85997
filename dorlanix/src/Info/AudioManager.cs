/*
 * Keeps the current audio device lists and volumes in one AudioData and turns incoming updates
 * into events for listeners. Initialize only asks the engine for devices. The lists arrive later
 * through ProcessAudioDevicesUpdate, which stores them and raises AudioDevicesUpdated, and
 * ProcessVolumeUpdate does the same for volumes. Set-device responses are not stored, only
 * forwarded to SetAudioDevicesResponseReceived. Outgoing device changes go through
 * SendSetAudioDevicesRequest to the same engine instance obtained from the service locator.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;

namespace dorlanix.Info
{
    /// <summary>
    /// Carries the playback and record lists just as they were handed to the constructor; the
    /// arrays are held by reference, so a handler sees the same array objects the sender passed.
    /// </summary>
    public class AudioDevicesUpdatedEventArgs : EventArgs
    {
        private DeviceStatus[] playbackDeviceList = null;
        private DeviceStatus[] recordDeviceList = null;

        public DeviceStatus[] PlaybackDeviceList
        {
            get { return playbackDeviceList; }
        }

        public DeviceStatus[] RecordDeviceList
        {
            get { return recordDeviceList; }
        }
        public AudioDevicesUpdatedEventArgs(DeviceStatus[] playbackDeviceList
            , DeviceStatus[] recordDeviceList)
            : base()
        {
            this.playbackDeviceList = playbackDeviceList;
            this.recordDeviceList = recordDeviceList;
        }
    }

    public class VolumeUpdatedEventArgs : EventArgs
    {
        private AudioDeviceType.TYPE deviceType;
        private int volume;

        public AudioDeviceType.TYPE DeviceType
        {
            get { return deviceType; }
        }

        public int Volume
        {
            get { return volume; }
        }

        public VolumeUpdatedEventArgs(AudioDeviceType.TYPE deviceType, int volume)
            : base()
        {
            this.deviceType = deviceType;
            this.volume = volume;
        }
    }

    public class AudioManager
    {
        public delegate void AudioDevicesUpdatedEvent(object sender, AudioDevicesUpdatedEventArgs e);
        public delegate void VolumeUpdatedEvent(object sender, VolumeUpdatedEventArgs e);
        public delegate void OnSetAudioDevicesResponse(object sender, SetAudioDevicesResponse e);
        public event AudioDevicesUpdatedEvent AudioDevicesUpdated;
        public event VolumeUpdatedEvent VolumeUpdated;
        public event OnSetAudioDevicesResponse SetAudioDevicesResponseReceived;

        private AudioData audioData = new AudioData();
        private List<UserControlNotificationViewModel> deviceNotificationViewModels = new List<UserControlNotificationViewModel>();
        /// <summary>
        /// Stays false until the first device list arrives through ProcessAudioDevicesUpdate;
        /// calling Initialize alone does not set it.
        /// </summary>
        private bool isInitialized = false;
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public AudioData AudioData
        {
            get { return audioData; }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
        }



        /// <summary>
        /// Returns true in every case, so success here only means the request was issued, not that
        /// any devices are known; IsInitialized turns true once ProcessAudioDevicesUpdate runs.
        /// </summary>
        public bool Initialize()
        {
            engine.RequestAudioDevices();

            return true;
        }

        public void ProcessAudioDevicesUpdate(DeviceStatus[] playbackDeviceList, DeviceStatus[] recordDeviceList)
        {
            isInitialized = true;

            audioData.SetDevices(playbackDeviceList, recordDeviceList);

            // Raises the event with the lists as AudioData exposes them after SetDevices, not with
            // the raw arguments.
            NotifyAudioDevicesUpdated(audioData.PlaybackDeviceList, audioData.RecordDeviceList);
        }

        public void ProcessVolumeUpdate(AudioDeviceType.TYPE deviceType, int volume)
        {
            audioData.SetVolume(deviceType, volume);

            NotifyVolumeUpdated(deviceType, volume);
        }

        public void ProcessSetAudioDevicesResponse(SetAudioDevicesResponse msg)
        {
            if (SetAudioDevicesResponseReceived != null)
            {
                SetAudioDevicesResponseReceived(this, msg);
            }
        }

        /// <summary>
        /// Microphone devices fill the first guid/name pair and playback devices the second, with
        /// the other pair sent as empty strings; any other device type sends no request at all.
        /// </summary>
        public void SendSetAudioDevicesRequest(MediaDevice device, UserControlNotificationViewModel viewModel)
        {
            if (device.AudioDevType == AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK)
            {
                engine.SetNewAudioDevices("", "", device.Guid, device.Name);
            }
            else if (device.AudioDevType == AudioDeviceType.TYPE.AUDIO_MICROPHONE)
            {
                engine.SetNewAudioDevices(device.Guid, device.Name, "", "");
            }
        }

        private void NotifyAudioDevicesUpdated(DeviceStatus[] playbackDeviceList, DeviceStatus[] recordDeviceList)
        {
            // Skipped when no handler is subscribed, so an empty delegate is never invoked.
            if (AudioDevicesUpdated != null)
            {
                AudioDevicesUpdatedEventArgs e = new AudioDevicesUpdatedEventArgs(playbackDeviceList, recordDeviceList);

                AudioDevicesUpdated(this, e);
            }
        }

        private void NotifyVolumeUpdated(AudioDeviceType.TYPE deviceType, int volume)
        {
            if (VolumeUpdated != null)
            {
                VolumeUpdatedEventArgs volume_updated_args = new VolumeUpdatedEventArgs(deviceType, volume);
                VolumeUpdated(this, volume_updated_args);
            }
        }
    }
}
