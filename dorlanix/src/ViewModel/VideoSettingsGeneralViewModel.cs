/*
 * View model for the general video settings, exposing video flags and picture-in-picture options
 * as bindable properties. Most setters write straight into the shared Configuration, and the
 * screen-saver and full-screen ones into the user's VideoData, raising notifications only when the
 * value differs. The boolean PIP properties are views over the enum-valued ones, so changing an
 * enum also notifies its derived flags. Static events from the launch pad and the phone settings
 * control, and an endpoint manager event, toggle EnableControls and AllowEditing, while a
 * configuration update refreshes every binding.
 */
using System;
using System.Windows.Input;

using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info;

namespace dorlanix.ViewModel {
    class VideoSettingsGeneralViewModel : ViewModelBase {
        /// <summary>
        /// config holds the video and PIP settings and userConfig the per-user screen-saver and
        /// full-screen flags; the setters assign into these objects directly.
        /// </summary>
        private Configuration config;
        private VideoData userConfig;
        private bool isEnabled;
        /// <summary>
        /// Starts true; the constructor overwrites it, and remote client type events later set it
        /// to the inverse of video support.
        /// </summary>
        private bool allowEditing = true;

        public VideoSettingsGeneralViewModel(Configuration config, VideoData userconfig, bool bEnable, bool bAllowEditing) {
            this.config = config;
            this.userConfig = userconfig;
            EnableControls = bEnable;
            AllowEditing = bAllowEditing;
            // RelayCommand receives IsVideoWindowNotVisible, which is true while the video window
            // is missing or hidden, and OpenVideoWindow as the action.
            OpenVideoWindowCommand = new RelayCommand(IsVideoWindowNotVisible, OpenVideoWindow);
            WindowLaunchPad.AllowVideoSettingChangesEvent += new WindowLaunchPad.AllowVideoSettingsChangesEventManager(OnAllowVideoSettingChangesEvent);
            // The endpoint manager subscription is skipped when no instance exists; the other two
            // events are static and always subscribed.
            if (EndpointManager.GetInstance() != null) {
                EndpointManager.GetInstance().RemoteClientTypeEventReceived += new EndpointManager.RemoteClientTypeEventHandler(OnRemoteClientTypeEventReceived);
            }
            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent += new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager(OnUserEnabledOrDisabledVideoEvent);
            config.SettingsUpdated += config_SettingsUpdated;
        }

        ~VideoSettingsGeneralViewModel() {
            // Removing a freshly created delegate matches the one added in the constructor,
            // because delegate equality compares target and method.
            WindowLaunchPad.AllowVideoSettingChangesEvent -= new WindowLaunchPad.AllowVideoSettingsChangesEventManager(OnAllowVideoSettingChangesEvent);
            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent -= new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager(OnUserEnabledOrDisabledVideoEvent);
            EndpointManager.GetInstance().RemoteClientTypeEventReceived -= new EndpointManager.RemoteClientTypeEventHandler(OnRemoteClientTypeEventReceived);
        }

        #region Public Methods
        private bool IsVideoWindowNotVisible(Object param) {
            return ((WindowVideo.GetInstance() == null) || (!WindowVideo.GetInstance().IsVisible));
        }

        /// <summary>
        /// Views the video window
        /// </summary>
        /// <param name="param">param</param>
        public void OpenVideoWindow(Object param) {
            // Reuses the existing video window or creates one from the launch pad instance; if
            // creation returns null nothing is shown.
            WindowVideo widow = WindowVideo.GetInstance();
            if (widow == null) {
                widow = WindowVideo.Create(WindowLaunchPad.GetInstance());

            }

            if (widow != null) {
                widow.UserHiddenWindow = false;
                widow.ShowVideoWindow(true);
            }
        }
        #endregion

        private void config_SettingsUpdated() {
            // An empty property name tells WPF bindings that every property may have changed, so
            // all values are reread after the configuration updates.
            OnPropertyChanged(string.Empty);
        }

        public bool EnableControls {
            get { return isEnabled; }
            set {
                isEnabled = value;
                OnPropertyChanged("EnableControls");
            }
        }

        public bool VideoEnabled {
            get { return config.EnableVideo; }
            set {
                // Each setter writes through only on a real change, so binding the same value back
                // raises no notification.
                if (!config.EnableVideo.Equals(value)) {
                    config.EnableVideo = value;
                    OnPropertyChanged("VideoEnabled");
                }
            }
        }

        public bool VideoAutoStart {
            get { return config.VideoAutoStart; }
            set {
                if (!config.VideoAutoStart.Equals(value)) {
                    config.VideoAutoStart = value;
                    OnPropertyChanged("VideoAutoStart");
                }
            }
        }

        public Galdevia.UCA.SparkManager.VideoPerformanceMode VideoPerformance {
            get { return config.VideoPerformanceMode; }
            set {
                if (!config.VideoPerformanceMode.Equals(value)) {
                    config.VideoPerformanceMode = value;
                    OnPropertyChanged("VideoPerformance");
                }
            }
        }

        public Galdevia.UCA.SparkManager.PIPWindowVisibility PIPVisibility {
            get { return config.VideoPIPVisibility; }
            set {
                if (!config.VideoPIPVisibility.Equals(value)) {
                    config.VideoPIPVisibility = value;
                    OnPropertyChanged("PIPVisibility");
                    // IsPIPVisible is derived from this enum, so its binding is refreshed too.
                    OnPropertyChanged("IsPIPVisible");
                }
            }
        }

        public Galdevia.UCA.SparkManager.PIPWindowSize PIPSize {
            get { return config.VideoPIPWindowSize; }
            set {
                if (!config.VideoPIPWindowSize.Equals(value)) {
                    config.VideoPIPWindowSize = value;
                    // The three size flags are derived from PIPSize and are notified along with
                    // it.
                    OnPropertyChanged("PIPSize");
                    OnPropertyChanged("IsPIPSmall");
                    OnPropertyChanged("IsPIPMedium");
                    OnPropertyChanged("IsPIPLarge");
                }
            }
        }

        public Galdevia.UCA.SparkManager.PIPWindowMobility PIPMobility {
            get { return config.VideoPIPMobility; }
            set {
                if (!config.VideoPIPMobility.Equals(value)) {
                    config.VideoPIPMobility = value;
                    OnPropertyChanged("PIPMobility");
                    OnPropertyChanged("IsFixedPIP");
                }
            }
        }

        public bool ScreenSaverDisabled {
            // Stored in the per-user VideoData, not in the shared Configuration.
            get { return userConfig.DisableScreenSaverOnVideoCall; }
            set {
                if (!userConfig.DisableScreenSaverOnVideoCall.Equals(value)) {
                    userConfig.DisableScreenSaverOnVideoCall = value;
                    OnPropertyChanged("ScreenSaverDisabled");
                }
            }
        }

        public bool StretchFullScreenVideo {
            get {
                return userConfig.StretchFullScreenVideo;
            }
            set {
                if (!userConfig.StretchFullScreenVideo.Equals(value)) {
                    userConfig.StretchFullScreenVideo = value;
                    OnPropertyChanged("StretchFullScreenVideo");
                }
            }
        }

        public bool ShowFullScreenWarning {
            get {
                return userConfig.ShowFullScreenWarning;
            }
            set {
                if (!userConfig.ShowFullScreenWarning.Equals(value)) {
                    userConfig.ShowFullScreenWarning = value;
                    OnPropertyChanged("ShowFullScreenWarning");
                }
            }
        }
        public bool AllowEditing {
            get {
                return allowEditing;
            }
            set {
                allowEditing = value;
                OnPropertyChanged("AllowEditing");
            }
        }

        public bool IsPIPVisible {
            get {
                // Any visibility other than startInvisible and alwaysInvisible counts as visible.
                // Setting true stores startVisible and false stores startInvisible, so an
                // alwaysInvisible value becomes startVisible when set true.
                return (PIPVisibility != PIPWindowVisibility.startInvisible && PIPVisibility != PIPWindowVisibility.alwaysInvisible);
            }
            set {
                if (value)
                    PIPVisibility = PIPWindowVisibility.startVisible;
                else
                    PIPVisibility = PIPWindowVisibility.startInvisible;
            }
        }

        public bool IsPIPSmall {
            get {
                return PIPSize == PIPWindowSize.small;
            }
            set {
                // Setting false is ignored, so clearing one size flag leaves PIPSize unchanged;
                // only setting another flag true changes it.
                if (value)
                    PIPSize = PIPWindowSize.small;
            }
        }
        public bool IsPIPMedium {
            get {
                return PIPSize == PIPWindowSize.medium;
            }
            set {
                if (value)
                    PIPSize = PIPWindowSize.medium;
            }
        }

        public bool IsPIPLarge {
            get {
                return PIPSize == PIPWindowSize.large;
            }
            set {
                if (value)
                    PIPSize = PIPWindowSize.large;
            }
        }

        public bool IsFixedPIP {
            get {
                return PIPMobility == PIPWindowMobility.fixedOnly;
            }
            set {
                // True stores fixedOnly and false userManaged; the getter treats any value other
                // than fixedOnly as not fixed.
                if (value)
                    PIPMobility = PIPWindowMobility.fixedOnly;
                else
                    PIPMobility = PIPWindowMobility.userManaged;
            }
        }

        public ICommand OpenVideoWindowCommand { get; set; }

        public void OnAllowVideoSettingChangesEvent(bool enable, bool videoLicensed) {
            // The videoLicensed flag is not used; only enable reaches EnableControls.
            EnableControls = enable;
        }

        public void OnUserEnabledOrDisabledVideoEvent (bool isEnabled) {
            this.EnableControls = isEnabled;
        }

        public void OnRemoteClientTypeEventReceived (bool isVideoSupported) {
            // Editing is allowed only when the remote client reports no video support.
            AllowEditing = !isVideoSupported;
        }
    }
}
