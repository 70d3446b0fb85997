// Stand-in for the telephony engine's audio devices and call media metrics (part of APIInterface).
// There is no sound hardware here: the devices are the ones the settings file names, in
// AudioPlaybackDeviceList (speakers and headsets, which also ring) and AudioMicrophoneDeviceList,
// each a comma-separated list of names. The engine keeps the device chosen for each use, each
// device's volumes and the preference order while it runs, and reports them in its device lists.
// A playback or ringer test plays at the device's volume, the microphone level measured is the
// chosen microphone's volume, and a call's metrics are worked out from how long it has been
// established and whether it is held or muted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Galdevia.UCA.SparkManager
{
    public partial class APIInterface
    {
        /// <summary>
        /// A device's volume before any is set: the middle of the 0 to 100 range.
        /// </summary>
        private const int DefaultVolume = 50;
        private const int PacketMilliseconds = 20;

        private readonly Dictionary<string, int> volumes = new Dictionary<string, int>();
        private readonly Dictionary<int, CallMedia> callMedia = new Dictionary<int, CallMedia>();
        private readonly Dictionary<string, Timer> metricMonitors = new Dictionary<string, Timer>();
        private string activePlayback;
        private string activeMicrophone;
        private string activeRinger;
        private bool ringerEnabled = true;
        private bool ringSecondDevice;
        private string[] playbackOrder = new string[0];
        private string[] microphoneOrder = new string[0];
        private bool powerMonitor;
        private bool microphoneMonitor;
        private bool playbackTest;
        private bool ringerTest;

        /// <summary>
        /// What the engine knows of a call's media: when it was established and how long it has
        /// been held.
        /// </summary>
        private class CallMedia
        {
            public DateTime Established;
            public DateTime? HeldSince;
            public TimeSpan HeldTotal;

            public int ActiveMilliseconds(DateTime now)
            {
                TimeSpan held = HeldTotal + (HeldSince.HasValue ? now - HeldSince.Value : TimeSpan.Zero);
                return (int)(now - Established - held).TotalMilliseconds;
            }
        }

        public void RequestAudioDevices()
        {
            lock (stateLock)
            {
                List<DeviceStatus> playback = ListDevices(Configuration.Instance.AudioPlaybackDeviceList, playbackOrder);
                List<DeviceStatus> microphones = ListDevices(Configuration.Instance.AudioMicrophoneDeviceList, microphoneOrder);
                activePlayback = Chosen(activePlayback, playback);
                activeMicrophone = Chosen(activeMicrophone, microphones);
                activeRinger = Chosen(activeRinger, playback);
                // The ringer in use comes first in the ringer list.
                List<DeviceStatus> ringers = playback.OrderBy(d => d.guid != activeRinger).ToList();
                Post(new GetAudioDevicesResponse
                {
                    statusCode = ReturnCode.SUCCESS,
                    playbackList = Report(playback, activePlayback, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK),
                    microphoneList = Report(microphones, activeMicrophone, AudioDeviceType.TYPE.AUDIO_MICROPHONE),
                    ringerList = Report(ringers, activeRinger, AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING),
                    enableRingerDevice = ringerEnabled,
                    enableRingViaSecondDevice = ringSecondDevice,
                    enableRingViaSecondDeviceSpecified = true
                });
            }
        }

        public void RequestNewAudioDevices()
        {
            Post(new NotifyOfNewDevicesResponse { statusCode = ReturnCode.SUCCESS });
        }

        public void RequestChangedAudioDevices()
        {
            Post(new NotifyOfActiveDeviceChangesResponse { statusCode = ReturnCode.SUCCESS });
        }

        /// <summary>
        /// Each use takes the device named by its id or, with no id, by its name; a use given
        /// neither keeps its device. A device that is not listed refuses the whole request.
        /// </summary>
        public void SetAudioDevices(string playbackGuid, string playbackName, string microphoneGuid, string microphoneName, string ringerGuid, string ringerName, bool enableRingerDevice, bool ringSecondDevice, bool save)
        {
            lock (stateLock)
            {
                List<DeviceStatus> playback = ListDevices(Configuration.Instance.AudioPlaybackDeviceList, playbackOrder);
                List<DeviceStatus> microphones = ListDevices(Configuration.Instance.AudioMicrophoneDeviceList, microphoneOrder);
                string newPlayback = activePlayback;
                string newMicrophone = activeMicrophone;
                string newRinger = activeRinger;
                if (!(Find(playback, playbackGuid, playbackName, ref newPlayback)
                    && Find(microphones, microphoneGuid, microphoneName, ref newMicrophone)
                    && Find(playback, ringerGuid, ringerName, ref newRinger)))
                {
                    Post(new SetAudioDevicesResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = playbackName ?? microphoneName ?? ringerName });
                    return;
                }
                ringerEnabled = enableRingerDevice;
                this.ringSecondDevice = ringSecondDevice;
                ChooseDevices(newPlayback, newMicrophone, newRinger, playback, microphones);
            }
        }

        public void SetNewAudioDevices(string microphoneGuid, string microphoneName, string playbackGuid, string playbackName)
        {
            SetAudioDevices(playbackGuid, playbackName, microphoneGuid, microphoneName, null, null, ringerEnabled, ringSecondDevice, true);
        }

        /// <summary>
        /// The device lists come in this order from now on; devices the lists leave out follow.
        /// </summary>
        public void SetAudioPreferenceLists(string[] playbackList, string[] microphoneList, string[] ringerList)
        {
            lock (stateLock)
            {
                playbackOrder = playbackList ?? playbackOrder;
                microphoneOrder = microphoneList ?? microphoneOrder;
            }
        }

        /// <summary>
        /// The volume of a listed device for one use, from 0 to 100.
        /// </summary>
        public void RequestSetVolume(string guid, string name, AudioDeviceType.TYPE type, int volume, bool save, string applicationName)
        {
            lock (stateLock)
            {
                string list = type == AudioDeviceType.TYPE.AUDIO_MICROPHONE ? Configuration.Instance.AudioMicrophoneDeviceList : Configuration.Instance.AudioPlaybackDeviceList;
                string device = null;
                if (!Find(ListDevices(list, null), guid, name, ref device) || device == null || type == AudioDeviceType.TYPE.NONE || volume < 0 || volume > 100)
                {
                    Post(new SetVolumeResponse { statusCode = ReturnCode.INVALID_PARAMETER, reason = name });
                    return;
                }
                volumes[type + ":" + device] = volume;
                Post(new SetVolumeResponse { statusCode = ReturnCode.SUCCESS, reason = name });
                PostLevels();
            }
        }

        public void RequestStartPlaybackTest()
        {
            lock (stateLock)
            {
                playbackTest = activePlayback != null;
                Post(new StartPlaybackTestResponse { statusCode = playbackTest ? ReturnCode.SUCCESS : ReturnCode.OPERATION_NOT_ALLOWED });
                PostLevels();
            }
        }

        public void RequestEndPlaybackTest()
        {
            lock (stateLock)
            {
                playbackTest = false;
                Post(new EndPlaybackTestResponse { statusCode = ReturnCode.SUCCESS });
                PostLevels();
            }
        }

        public void RequestStartRingerTest()
        {
            lock (stateLock)
            {
                ringerTest = activeRinger != null;
                PostLevels();
            }
        }

        public void RequestEndRingerTest()
        {
            lock (stateLock)
            {
                ringerTest = false;
                PostLevels();
            }
        }

        public void StartPowerMonitor()
        {
            lock (stateLock)
            {
                powerMonitor = true;
                PostLevels();
            }
        }

        public void StopPowerMonitor()
        {
            powerMonitor = false;
        }

        /// <summary>
        /// With no microphone chosen there is nothing to measure.
        /// </summary>
        public void RequestStartMonitorMicrophoneLevel()
        {
            lock (stateLock)
            {
                microphoneMonitor = activeMicrophone != null;
                Post(new StartMonitorMicrophoneLevelResponse { statusCode = microphoneMonitor ? ReturnCode.SUCCESS : ReturnCode.OPERATION_NOT_ALLOWED });
                PostLevels();
            }
        }

        public void RequestEndMonitorMicrophoneLevel()
        {
            microphoneMonitor = false;
            Post(new EndMonitorMicrophoneLevelResponse { statusCode = ReturnCode.SUCCESS });
        }

        /// <summary>
        /// The metrics asked for ("audioMediaMetrics/rxMetrics | ..."), reported at the frequency
        /// asked for while a call is established, until the monitor is ended.
        /// </summary>
        public void RequestStartMetricMonitor(MetricSubFrequency.TYPE frequency, string metrics)
        {
            int period = frequency == MetricSubFrequency.TYPE.FREQ_2SR ? 500 : frequency == MetricSubFrequency.TYPE.FREQ_1SR ? 1000 : 5000;
            if (frequency == MetricSubFrequency.TYPE.NONE || string.IsNullOrEmpty(metrics))
            {
                return;
            }
            lock (metricMonitors)
            {
                RequestEndMetricMonitor(frequency, metrics);
                metricMonitors[frequency + "|" + metrics] = new Timer(state => PostMetrics(metrics), null, period, period);
            }
        }

        /// <summary>
        /// Ends the monitor started with these metrics, or else every one at that frequency.
        /// </summary>
        public void RequestEndMetricMonitor(MetricSubFrequency.TYPE frequency, string metrics)
        {
            lock (metricMonitors)
            {
                string key = frequency + "|" + metrics;
                foreach (string ended in metricMonitors.Keys.Where(k => k == key || (!metricMonitors.ContainsKey(key) && k.StartsWith(frequency + "|"))).ToList())
                {
                    metricMonitors[ended].Dispose();
                    metricMonitors.Remove(ended);
                }
            }
        }

        /// <summary>
        /// Follows the calls' media from the events the engine sends about them.
        /// </summary>
        private void ObserveCallMedia(object msg)
        {
            lock (callMedia)
            {
                DateTime now = DateTime.Now;
                CallMedia media;
                if (msg is EstablishedEvent established && !callMedia.ContainsKey(established.connectionId))
                {
                    callMedia[established.connectionId] = new CallMedia { Established = now };
                }
                else if (msg is HeldEvent held && callMedia.TryGetValue(held.connectionId, out media) && !media.HeldSince.HasValue)
                {
                    media.HeldSince = now;
                }
                else if (msg is UnheldEvent unheld && callMedia.TryGetValue(unheld.connectionId, out media) && media.HeldSince.HasValue)
                {
                    media.HeldTotal += now - media.HeldSince.Value;
                    media.HeldSince = null;
                }
                else if (msg is SessionEndedEvent ended)
                {
                    callMedia.Remove(ended.connectionId);
                }
            }
        }

        /// <summary>
        /// The metrics of the call in use: the latest established call not on hold, else the
        /// latest held one. Audio flows in 20 ms packets of G.711 while the call is not held; the
        /// microphone's sound stops while it is muted.
        /// </summary>
        private void PostMetrics(string metrics)
        {
            int connectionId;
            int activeMilliseconds;
            bool held;
            lock (callMedia)
            {
                KeyValuePair<int, CallMedia> call = callMedia.OrderBy(c => !c.Value.HeldSince.HasValue).ThenBy(c => c.Value.Established).LastOrDefault();
                if (call.Value == null)
                {
                    return;
                }
                connectionId = call.Key;
                activeMilliseconds = call.Value.ActiveMilliseconds(DateTime.Now);
                held = call.Value.HeldSince.HasValue;
            }

            Configuration settings = Configuration.Instance;
            int packets = activeMilliseconds / PacketMilliseconds;
            string ciphers = settings.MediaEncryptionParams;
            Func<MediaStates.TYPE, CommonRxTxMediaMetrics> common = state => new CommonRxTxMediaMetrics
            {
                srcAddrIP = Address,
                srcAddrPort = (settings.UserOverridePorts ? settings.UserOverridePortLow : 5004) + 2 * connectionId,
                // No far end is reached from here.
                destAddrIP = string.Empty,
                destAddrPort = -1,
                encryption = string.IsNullOrEmpty(ciphers) || ciphers == "9" ? EncryptionConfig.TYPE.NONE : EncryptionConfig.TYPE.SDES_SRTP,
                mediaFormat = new MediaFormat { codecString = "G.711MU", maxBitRate = 64000, audioFormat = new AudioFormat { sampleRate = 8000, packetSize = 8 * PacketMilliseconds } },
                mediaState = state,
                packetCount = packets,
                actualBitRate = held ? 0 : 64000,
                targetBitRate = 64000
            };

            AudioMediaMetrics audio = new AudioMediaMetrics();
            lock (stateLock)
            {
                if (metrics.Contains("audioMediaMetrics/rxMetrics"))
                {
                    audio.rxMetrics = new AudioRxMediaMetrics
                    {
                        commonRxTx = common(held ? MediaStates.TYPE.IDLE : MediaStates.TYPE.ACTIVE),
                        commonRx = new CommonRxMediaMetrics(),
                        recvNetworkQuality = held ? 0 : 4
                    };
                }
                if (metrics.Contains("audioMediaMetrics/txMetrics"))
                {
                    audio.txMetrics = new AudioTxMediaMetrics
                    {
                        commonRxTx = common(held ? MediaStates.TYPE.IDLE : audioMuted ? MediaStates.TYPE.MUTED : MediaStates.TYPE.ACTIVE),
                        commonTx = new CommonTxMediaMetrics { rtpDSCPVal = settings.AudioPhb, rtp8021pTag = settings.Audio802Priority }
                    };
                }
                if (metrics.Contains("audioMediaMetrics/realTimeMetrics"))
                {
                    int record = held || audioMuted ? 0 : Volume(AudioDeviceType.TYPE.AUDIO_MICROPHONE, activeMicrophone);
                    audio.realTimeMetrics = new AudioRealTimeMediaMetrics
                    {
                        playPower = held ? 0 : Volume(AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK, activePlayback),
                        playPowerSpecified = true,
                        recordPower = record,
                        recordPowerSpecified = true,
                        localVAD = record > 0,
                        localVADSpecified = true,
                        remoteVAD = false,
                        remoteVADSpecified = true
                    };
                }
            }
            // Video is never licensed here, so no call has a video stream to measure.
            Post(new MediaMetricEvent { audioMediaMetrics = audio, videoMediaMetrics = new VideoMediaMetrics[0] });
        }

        private void ChooseDevices(string playback, string microphone, string ringer, List<DeviceStatus> playbackList, List<DeviceStatus> microphoneList)
        {
            AudioDeviceSelectionEvent selection = new AudioDeviceSelectionEvent
            {
                activePlaybackChanged = playback != activePlayback,
                activeMicrophoneChanged = microphone != activeMicrophone,
                activeRingerChanged = ringer != activeRinger,
                selectedPlaybackDevice = NameOf(playbackList, playback),
                selectedMicrophoneDevice = NameOf(microphoneList, microphone),
                selectedRingerDevice = NameOf(playbackList, ringer)
            };
            activePlayback = playback;
            activeMicrophone = microphone;
            activeRinger = ringer;
            Post(new SetAudioDevicesResponse { statusCode = ReturnCode.SUCCESS });
            if (selection.activePlaybackChanged || selection.activeMicrophoneChanged || selection.activeRingerChanged)
            {
                Post(selection);
            }
            PostLevels();
        }

        /// <summary>
        /// The power and microphone level monitors that run report what plays and what the
        /// microphone takes in now.
        /// </summary>
        private void PostLevels()
        {
            if (powerMonitor)
            {
                Post(new VolumePowerChangeEvent
                {
                    speakerPower = playbackTest ? Volume(AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_PLAYBACK, activePlayback) : 0,
                    ringerPower = ringerTest ? Volume(AudioDeviceType.TYPE.AUDIO_DEVICE_TYPE_RING, activeRinger) : 0
                });
            }
            if (microphoneMonitor && activeMicrophone != null)
            {
                Post(new MicrophoneLevelEvent { level = Volume(AudioDeviceType.TYPE.AUDIO_MICROPHONE, activeMicrophone) });
            }
        }

        private int Volume(AudioDeviceType.TYPE type, string guid)
        {
            int volume;
            return guid != null && volumes.TryGetValue(type + ":" + guid, out volume) ? volume : DefaultVolume;
        }

        /// <summary>
        /// The devices a setting names, each with an id made from its name, in the preference
        /// order given.
        /// </summary>
        private static List<DeviceStatus> ListDevices(string names, string[] order)
        {
            List<DeviceStatus> devices = Configuration.StringToList(names, ",").Distinct()
                .Select(name => new DeviceStatus { name = name, guid = DeviceGuid(name), available = true }).ToList();
            if (order != null)
            {
                devices = devices.OrderBy(d => Array.IndexOf(order, d.guid) < 0 ? order.Length : Array.IndexOf(order, d.guid)).ToList();
            }
            return devices;
        }

        private static string DeviceGuid(string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name))).ToString("B");
            }
        }

        /// <summary>
        /// The device chosen, or the first listed when none is or the one chosen is gone.
        /// </summary>
        private static string Chosen(string chosen, List<DeviceStatus> devices)
        {
            return devices.Any(d => d.guid == chosen) ? chosen : devices.Select(d => d.guid).FirstOrDefault();
        }

        /// <summary>
        /// Takes the id of the device named into chosen; a use given neither id nor name keeps
        /// its device. False when the device is not listed.
        /// </summary>
        private static bool Find(List<DeviceStatus> devices, string guid, string name, ref string chosen)
        {
            if (string.IsNullOrEmpty(guid) && string.IsNullOrEmpty(name))
            {
                return true;
            }
            DeviceStatus device = devices.FirstOrDefault(d => string.IsNullOrEmpty(guid) ? d.name == name : d.guid == guid);
            chosen = device == null ? chosen : device.guid;
            return device != null;
        }

        private static string NameOf(List<DeviceStatus> devices, string guid)
        {
            return devices.Where(d => d.guid == guid).Select(d => d.name).FirstOrDefault() ?? string.Empty;
        }

        private DeviceStatus[] Report(List<DeviceStatus> devices, string active, AudioDeviceType.TYPE type)
        {
            return devices.Select(d => new DeviceStatus
            {
                name = d.name,
                guid = d.guid,
                available = d.available,
                state = d.guid == active,
                volume = Volume(type, d.guid),
                volumeSpecified = true
            }).ToArray();
        }
    }
}
