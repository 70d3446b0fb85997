/*
 * Backs the advanced video settings view, reading and writing most values straight through the
 * shared Configuration and the login display flag through VideoData. The constructor sets whether
 * controls are enabled, and after that whichever of several events fires last overwrites it: the
 * launch pad's allow-changes event, the phone settings video toggle and the remote client type
 * event. Camera data follows a request and response loop with the engine. The constructor asks for
 * camera info, a USB change touching video asks again, and each GetVideoCameraInfoResponse
 * rebuilds AvailableCameras. A configuration change refreshes every bound property at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Log;
using AVCPanel;

namespace dorlanix.ViewModel
{
    public class VideoSettingsAdvancedViewModel : ViewModelBase
    {
        /// <summary>
        /// Entries with these names arrive in the engine's camera list but are filtered out by
        /// UpdateAvailableCameras; AUTO is then added back with a localised label.
        /// </summary>
        readonly private String CAMERA_AUTO = "AUTO";
        readonly private String CAMERA_NONE = "NONE";

        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        private Configuration config;
        private VideoData userConfig;
        private bool isEnabled;
        private bool isCameraSelectionEnabled;
        private Dictionary<String, String> availableCameras;
        private String videoPreferredCamera;

        /// <summary>
        /// The full set of selectable rates, keyed by value with the display text as the value;
        /// MaxBitRateOptions filters a copy on each read and never changes this shared table.
        /// </summary>
        private static Dictionary<int, string> maxBitRates = new Dictionary<int, string> {
                {240000, "240000"},
                {134976, "134976"},
                {49984,"49984"},
                {19968, "19968"},
                { 13952, "13952" },
                 { 9984, "9984" },
                 { 3968, "3968" },
                 { 3072, "3072" },
                 { 2560, "2560" },
                 { 1984, "1984" },
                 { 1920, "1920" },
                 { 1536, "1536" },
                 { 1024, "1024" },
                 { 768, "768" },
                 { 640, "640" },
                 { 512, "512" },
                 { 384, "384" },
                 { 256, "256" },
                 { 128, "128" },
            };

        public VideoSettingsAdvancedViewModel(Configuration config, VideoData userconfig, bool bEnable, bool bEnableCameraSelection)
        {
            this.config = config;
            userConfig = userconfig;
            EnableControls = bEnable;
            EnableCameraSelection = bEnableCameraSelection;
            WindowLaunchPad.AllowVideoSettingChangesEvent += new WindowLaunchPad.AllowVideoSettingsChangesEventManager(OnAllowVideoSettingChangesEvent);

            // EndpointManager may not exist yet, so its handler is attached only when an instance
            // is returned.
            if (Info.EndpointManager.GetInstance() != null)
            {
                Info.EndpointManager.GetInstance().RemoteClientTypeEventReceived += new Info.EndpointManager.RemoteClientTypeEventHandler(OnRemoteClientTypeEventReceived);
            }

            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent += new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager(OnUserEnabledOrDisabledVideoEvent);
            OptimiseVideoWindowSizeCommand = new Info.RelayCommand(IsVideoWindowVisible, OptimiseVideoWindow);

            // Setup
            config.SettingsUpdated += new Configuration.SettingsUpdatedEvent(config_SettingsUpdated);

            // The handler is attached before the request so the camera info response is handled
            // when it comes back.
            engine.MessageReceived += new EventHandler<ReceivedEventArgs>(OnMessageReceived);
            engine.RequestGetVideoCameraInfo();
        }


        /// <summary>
        /// Removing a freshly created delegate works because delegate removal matches on target and
        /// method, not on the delegate object itself.
        /// </summary>
        ~VideoSettingsAdvancedViewModel()
        {
            WindowLaunchPad.AllowVideoSettingChangesEvent -= new WindowLaunchPad.AllowVideoSettingsChangesEventManager(OnAllowVideoSettingChangesEvent);
            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent -= new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager(OnUserEnabledOrDisabledVideoEvent);

            Info.EndpointManager.GetInstance().RemoteClientTypeEventReceived -= new Info.EndpointManager.RemoteClientTypeEventHandler(OnRemoteClientTypeEventReceived);
        }

        public bool EnableControls
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("EnableControls"); // Update UI
            }
        }

        public bool EnableCameraSelection
        {
            get { return isCameraSelectionEnabled; }
            set
            {
                isCameraSelectionEnabled = value;
                OnPropertyChanged("EnableCameraSelection"); // Update UI
            }
        }

        public String VideoPreferredCamera
        {
            get { return videoPreferredCamera; }
            set
            {
                // A null current value always counts as a change; otherwise an equal value skips
                // both the configuration write and the notification.
                if (videoPreferredCamera == null || !videoPreferredCamera.Equals(value))
                {
                    videoPreferredCamera = value;
                    config.VideoPreferredCamera = value; // Update Settings
                    OnPropertyChanged("VideoPreferredCamera"); // Update UI
                }
            }
        }

        /// <summary>
        /// No local copy is kept: reads and writes go to the shared configuration, so a change made
        /// elsewhere shows up once config_SettingsUpdated refreshes the bindings.
        /// </summary>
        public int UserSessionMaxBitRate
        {
            get
            {
                return config.UserSessionMaxBitRate;
            }
            set
            {
                if (!config.UserSessionMaxBitRate.Equals(value))
                {
                    config.UserSessionMaxBitRate = value; // Update Settings
                    OnPropertyChanged("UserSessionMaxBitRate"); // Update UI
                }
            }
        }

        public VideoCPUPriority VideoCPUPriority
        {
            get
            {
                return config.VideoCPUPriority;
            }
            set
            {
                if (!config.VideoCPUPriority.Equals(value))
                {
                    config.VideoCPUPriority = value; // Update Settings
                    OnPropertyChanged("VideoCPUPriority"); // Update UI

                    // The three option flags all derive from this value, so each is announced
                    // again to refresh every one of them.
                    OnPropertyChanged("IsCPUPriorityFavorOthers"); // Update UI
                    OnPropertyChanged("IsCPUPriorityFavorVideo"); // Update UI
                    OnPropertyChanged("IsCPUPriorityBalanced"); // Update UI
                }
            }
        }

        public bool DisplayVideoOnLogin
        {
            get
            {
                return userConfig.DisplayVideoOnLogin;
            }
            set
            {
                if (!userConfig.DisplayVideoOnLogin.Equals(value))
                {
                    userConfig.DisplayVideoOnLogin = value;
                    OnPropertyChanged("DisplayVideoOnLogin"); // Update UI
                }
            }
        }

        public Dictionary<String, String> AvailableCameras
        {
            get
            {
                return availableCameras;
            }
            set
            {
                availableCameras = value;
                OnPropertyChanged("AvailableCameras");
            }
        }

        /// <summary>
        /// A copy is filtered so the static table is untouched and nothing is removed from the
        /// collection being iterated. Example: with SessionMaxBitRate 2000, 2560 and above are
        /// dropped and 1984 down to 128 remain; a rate equal to the limit is kept.
        /// </summary>
        public Dictionary<int, string> MaxBitRateOptions
        {
            get
            {
                Dictionary<int, string> max_bit_rates = new Dictionary<int, string>(maxBitRates);
                foreach (int rate in maxBitRates.Keys)
                {
                    if (rate > config.SessionMaxBitRate)
                    {
                        max_bit_rates.Remove(rate);
                    }
                }
                return max_bit_rates;
            }
        }

        public bool IsCPUPriorityFavorOthers
        {
            get
            {
                return VideoCPUPriority == VideoCPUPriority.VIDEO_CPU_FAVOR_OTHER_COMMS;
            }
            set
            {
                // Only true writes. False is ignored, so clearing this flag never changes the
                // priority; only setting another flag does.
                if (value)
                {
                    VideoCPUPriority = VideoCPUPriority.VIDEO_CPU_FAVOR_OTHER_COMMS;
                }
            }
        }

        public bool IsCPUPriorityBalanced
        {
            get
            {
                return VideoCPUPriority == VideoCPUPriority.VIDEO_CPU_BALANCED;
            }
            set
            {
                if (value)
                {
                    VideoCPUPriority = VideoCPUPriority.VIDEO_CPU_BALANCED;
                }
            }
        }

        public bool IsCPUPriorityFavorVideo
        {
            get
            {
                return VideoCPUPriority == VideoCPUPriority.VIDEO_CPU_FAVOR_VIDEO;
            }
            set
            {
                if (value)
                {
                    VideoCPUPriority = VideoCPUPriority.VIDEO_CPU_FAVOR_VIDEO;
                }
            }
        }

        public System.Windows.Input.ICommand OptimiseVideoWindowSizeCommand { get; set; }

        public void OnAllowVideoSettingChangesEvent(bool enable, bool videoLicensed)
        {
            // Example: enable true with VDIC video supported and licensed gives false; enable true
            // with VDIC video unsupported gives true whatever the licence.
            EnableControls = enable && (!Info.EndpointManager.IsVDICVideoSupported || !videoLicensed);
        }

        public void OnUserEnabledOrDisabledVideoEvent(bool isEnabled)
        {
            this.EnableControls = isEnabled;

            this.EnableCameraSelection = isEnabled;
        }

        private void OnMessageReceived(object sender, ReceivedEventArgs e)
        {
            try
            {
                // Engine messages may arrive off the UI thread. In that case the call queues
                // itself again on the dispatcher and returns, so the handling below always runs on
                // the UI thread.
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new EventHandler<ReceivedEventArgs>(OnMessageReceived), sender, e);
                    return;
                }

                if (e.msg is CameraSelectionChangeEvent)
                {
                    CameraSelectionChangeEvent ev = (CameraSelectionChangeEvent)e.msg;
                }
                else if (e.msg is USBDeviceChangeEvent)
                {
                    USBDeviceChangeEvent ev = (USBDeviceChangeEvent)e.msg;

                    // Only changes that involve video trigger a new camera query, and its response
                    // comes back through this same handler.
                    if (ev.mediaTypesChanged.Contains(MediaType.TYPE.VIDEO))
                    {
                        engine.RequestGetVideoCameraInfo();
                    }
                }
                else if (e.msg is GetVideoCameraInfoResponse)
                {
                    GetVideoCameraInfoResponse camInfo = (GetVideoCameraInfoResponse)e.msg;
                    UpdateAvailableCameras(camInfo.cameraList);
                }
            }
            catch (Exception)
            {
                // Any exception from the handling, including one thrown while building the camera
                // dictionary, is logged here and not rethrown.
                DorlaNixLogger.LoggerInstance.LogError("Error Parsing Spark Messages");
            }
        }

        private void config_SettingsUpdated()
        {
            // An empty property name tells WPF bindings that all properties changed, so every
            // value read from the configuration is reloaded.
            OnPropertyChanged(String.Empty);
        }

        public void OptimiseVideoWindow(object param)
        {
            DorlaNixLogger.LoggerInstance.LogWarn("Optimising Video Window Not Implemented!");
        }

        public bool IsVideoWindowVisible(object param)
        {
            return (WindowVideo.GetInstance() != null && WindowVideo.GetInstance().IsVisible);
        }

        public void OnRemoteClientTypeEventReceived(bool isVideoSupported)
        {
            // When the remote client supports video, both the controls and camera selection are
            // disabled; otherwise both are enabled.
            EnableControls = !isVideoSupported;
            EnableCameraSelection = !isVideoSupported;
        }

        private void UpdateAvailableCameras(ICollection<String> cameraList)
        {
            Dictionary<String, String> availCameras = new Dictionary<String, String>();
            bool isChecked = false;
            String prefCamera = config.VideoPreferredCamera;

            // Writes the field, not the property, so the configuration keeps its value. The
            // selection is cleared and announced before AvailableCameras is replaced and restored
            // afterwards, which lets a bound selector match the preference against the new keys.
            videoPreferredCamera = null;
            OnPropertyChanged("VideoPreferredCamera");

            string label_camera_check = FindStringResource("String_LabelCameraSelectedCheck", "");

            foreach (String s in cameraList)
            {
                // isChecked records whether the preference is still in the reported list, even
                // when it is one of the filtered names. Example: a preference of NONE that the
                // engine reports sets isChecked but is filtered out, so it ends up absent from the
                // dictionary.
                if (s.Equals(prefCamera))
                {
                    isChecked = true;
                }

                // A name reported twice makes Add throw, and that exception reaches the message
                // handler's catch.
                if (!s.Equals(CAMERA_AUTO) && !s.Equals("-----") && !s.Equals(CAMERA_NONE))
                {
                    availCameras.Add(s, s);
                }
            }

            // Keeps a missing preferred camera selectable with a disconnected suffix; an unset or
            // AUTO preference is skipped, as AUTO is added below. If prefCamera is the separator
            // and not in the list, the later Add of the same key throws.
            if (!isChecked && prefCamera != null && !prefCamera.Equals(CAMERA_AUTO))
            {
                availCameras.Add(prefCamera, String.Format("{0} {1}", prefCamera, FindStringResource("String_LabelCamDisconnectedSuffix", "")));
            }

            // The separator and the AUTO entry are added after the camera names, so they are
            // present even when the engine reports no cameras.
            availCameras.Add("-----", "-----");
            availCameras.Add(CAMERA_AUTO, FindStringResource("String_LabelAutoCamera", ""));

            AvailableCameras = availCameras;

            videoPreferredCamera = prefCamera;
            OnPropertyChanged("VideoPreferredCamera");
        }
    }
}
