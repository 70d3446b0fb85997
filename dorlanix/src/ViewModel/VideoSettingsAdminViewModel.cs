/*
 * Presents the video codec settings of a Configuration object to a WPF view as bindable properties
 * with change notification. Most setters write to the configuration only when the value differs,
 * then announce the property along with any derived property that depends on it. Whether the
 * controls can be edited is set by the constructor argument and later by three outside events, and
 * the latest of these wins. Fixed lookup tables supply the labels for frame-rate, H.264 profile
 * and H.264 level choices.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;

namespace dorlanix.ViewModel
{
    using dorlanix.Config;

    /// <summary>
    /// Each instance subscribes to static events and to the configuration in its constructor, and
    /// detaches from the static events in its finalizer.
    /// </summary>
    class VideoSettingsAdminViewModel : ViewModelBase
    {
        /// <summary>
        /// The settings source; every property except EnableControls and the lookup tables reads
        /// and writes it directly.
        /// </summary>
        Configuration config;
        VideoData userConfig;
        bool isEnabled;

        public VideoSettingsAdminViewModel( Configuration config, dorlanix.Config.VideoData userconfig, bool bEnable )
        {
            this.config = config;
            userConfig = userconfig;
            EnableControls = bEnable;
            // These subscriptions let the application switch editing on and off after
            // construction. Each handler overwrites EnableControls, so the constructor's bEnable
            // only lasts until the first event arrives.
            WindowLaunchPad.AllowVideoSettingChangesEvent += new WindowLaunchPad.AllowVideoSettingsChangesEventManager( OnAllowVideoSettingChangesEvent );

            // When the endpoint manager is null, this instance does not subscribe and so never
            // receives remote client type events.
            if( EndpointManager.GetInstance() != null )
            {
                EndpointManager.GetInstance().RemoteClientTypeEventReceived += new EndpointManager.RemoteClientTypeEventHandler( OnRemoteClientTypeEventReceived );
            }

            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent += new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager( OnUserEnabledOrDisabledVideoEvent );
            // Changes made to the configuration elsewhere reach the view through
            // config_SettingsUpdated.
            config.SettingsUpdated += new Configuration.SettingsUpdatedEvent( config_SettingsUpdated );
        }

        ~VideoSettingsAdminViewModel()
        {
            // Detaches the handlers attached in the constructor; delegate equality matches on
            // target and method, so these new delegate objects remove the originals.
            WindowLaunchPad.AllowVideoSettingChangesEvent -= new WindowLaunchPad.AllowVideoSettingsChangesEventManager( OnAllowVideoSettingChangesEvent );
            UserControlSettingsPhone.UserEnabledOrDisabledVideoEvent -= new UserControlSettingsPhone.UserEnabledOrDisabledVideoEventManager( OnUserEnabledOrDisabledVideoEvent );
            EndpointManager.GetInstance().RemoteClientTypeEventReceived -= new EndpointManager.RemoteClientTypeEventHandler( OnRemoteClientTypeEventReceived );

        }

        #region Events
        void config_SettingsUpdated()
        {
            // An empty property name tells WPF bindings that every property may have changed, so
            // the view re-reads all values at once.
            OnPropertyChanged( String.Empty );

        }

        #endregion
        #region Properties

        public Boolean EnableControls
        {
            get { return isEnabled; }
            set
            {
                // Set without comparing, so every event raises a change notification even when the
                // value is unchanged.
                isEnabled = value;
                OnPropertyChanged( "EnableControls" );
            }
        }


        public VideoPerformanceMode VideoPerformanceMode
        {
            get { return config.VideoPerformanceMode; }
            set
            {
                // Compared before assigning so that a binding writing back the same value raises
                // no notification.
                if( false == config.VideoPerformanceMode.Equals( value ) )
                {
                    config.VideoPerformanceMode = value;
                    OnPropertyChanged( "VideoPerformanceMode" );
                }
            }
        }

        public Boolean EnableH263
        {
            get { return config.EnableH263; }

            set
            {
                if( config.EnableH263.Equals( value ) == false )
                {
                    config.EnableH263 = value;
                    OnPropertyChanged( "EnableH263" );
                    // The warning's visibility is computed from EnableH263, so it must be
                    // announced whenever EnableH263 changes.
                    OnPropertyChanged( "NoH263WarningVisibility" );
                }
            }
        }

        public Boolean EnableH2631998
        {
            get { return config.EnableH2631998; }
            set
            {
                if( config.EnableH2631998.Equals( value ) == false )
                {
                    config.EnableH2631998 = value;
                    OnPropertyChanged( "EnableH2631998" );
                }
            }
        }

        public int VideoH263MaxBitRate
        {
            get { return config.VideoH263MaxBitRate; }
            set
            {
                if( config.VideoH263MaxBitRate.Equals( value ) == false )
                {
                    config.VideoH263MaxBitRate = value;
                    OnPropertyChanged( "VideoH263MaxBitRate" );
                }
            }
        }

        public int VideoH263SQCIFMPI
        {
            get { return config.VideoH263SQCIFMPI; }
            set
            {
                if( config.VideoH263SQCIFMPI.Equals( value ) == false )
                {
                    config.VideoH263SQCIFMPI = value;
                    OnPropertyChanged( "VideoH263SQCIFMPI" );
                }
            }
        }

        public int VideoH263QCIFMPI
        {
            get { return config.VideoH263QCIFMPI; }
            set
            {
                if( config.VideoH263QCIFMPI.Equals( value ) == false )
                {
                    config.VideoH263QCIFMPI = value;
                    OnPropertyChanged( "VideoH263QCIFMPI" );
                }
            }
        }

        public int VideoH263CIFMPI
        {
            get { return config.VideoH263CIFMPI; }
            set
            {
                if( config.VideoH263CIFMPI.Equals( value ) == false )
                {
                    config.VideoH263CIFMPI = value;
                    OnPropertyChanged( "VideoH263CIFMPI" );
                }
            }
        }

        public int VideoH2634CIFMPI
        {
            get { return config.VideoH2634CIFMPI; }
            set
            {
                if( config.VideoH2634CIFMPI.Equals( value ) == false )
                {
                    config.VideoH2634CIFMPI = value;
                    OnPropertyChanged( "VideoH2634CIFMPI" );
                }
            }
        }

        public Boolean EnableH264
        {
            get { return config.EnableH264; }
            set
            {
                if( config.EnableH264.Equals( value ) == false )
                {
                    config.EnableH264 = value;
                    OnPropertyChanged( "EnableH264" );
                }
            }
        }

        public int VideoH264Profile
        {
            get { return config.VideoH264Profile; }
            set
            {
                if( config.VideoH264Profile.Equals( value ) == false )
                {
                    config.VideoH264Profile = value;
                    OnPropertyChanged( "VideoH264Profile" );
                }
            }
        }

        public int VideoH264ProfileIOP
        {
            get { return config.VideoH264ProfileIOP; }
            set
            {
                if( config.VideoH264ProfileIOP.Equals( value ) == false )
                {
                    config.VideoH264ProfileIOP = value;
                    OnPropertyChanged( "VideoH264ProfileIOP" );
                    // The hex text form is derived from this value, so it is announced together
                    // with it.
                    OnPropertyChanged( "H264ProfileIOPString" );
                }
            }
        }

        public int VideoH264Level
        {
            get { return config.VideoH264Level; }
            set
            {
                if( config.VideoH264Level.Equals( value ) == false )
                {
                    config.VideoH264Level = value;
                    OnPropertyChanged( "VideoH264Level" );
                }
            }
        }

        public Boolean VideoEnableFlickerReduction
        {
            get { return config.VideoEnableFlickerReduction; }
            set
            {
                if( config.VideoEnableFlickerReduction.Equals( value ) == false )
                {
                    config.VideoEnableFlickerReduction = value;
                    OnPropertyChanged( "VideoEnableFlickerReduction" );
                }
            }
        }

        public Boolean VideoEnableDenoising
        {
            get { return config.VideoEnableDenoising; }
            set
            {
                if( config.VideoEnableDenoising.Equals( value ) == false )
                {
                    config.VideoEnableDenoising = value;
                    OnPropertyChanged( "VideoEnableDenoising" );
                }
            }
        }

        public Boolean VideoEnableFrameUpScale
        {
            get { return config.VideoEnableFrameUpScale; }
            set
            {
                if( config.VideoEnableFrameUpScale.Equals( value ) == false )
                {
                    config.VideoEnableFrameUpScale = value;
                    OnPropertyChanged( "VideoEnableFrameUpScale" );
                }
            }
        }

        public Boolean VideoEnableInterpolateScaling
        {
            get { return config.VideoEnableInterpolateScaling; }
            set
            {
                if( config.VideoEnableInterpolateScaling.Equals( value ) == false )
                {
                    config.VideoEnableInterpolateScaling = value;
                    OnPropertyChanged( "VideoEnableInterpolateScaling" );
                }
            }
        }

        /// <summary>
        /// An integer view of the same setting as VideoPerformanceMode, for controls that bind by
        /// index. Enum.ToObject accepts any int, including values with no named member, and the
        /// change is announced under the VideoPerformanceMode name.
        /// </summary>
        public int VideoEnablePerformanceMode
        {
            get
            {
                return (int)config.VideoPerformanceMode;
            }
            set
            {
                config.VideoPerformanceMode = (VideoPerformanceMode)( Enum.ToObject( typeof( VideoPerformanceMode ), value ) );
                OnPropertyChanged( "VideoPerformanceMode" );

            }
        }

        /// <summary>
        /// Depends only on MachineData.EnableVideoDebug, which nothing here watches, so it is read
        /// when the view binds or on a full refresh.
        /// </summary>
        public Visibility VideoDebugVisibility
        {
            get
            {
                if( MachineData.EnableVideoDebug == false )
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility NoH263WarningVisibility
        {
            get
            {
                // Hidden rather than Collapsed keeps the warning's layout space reserved while
                // H.263 is on.
                if( false == EnableH263 )
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Returns the shared static table itself, so a change made by any caller affects every
        /// instance.
        /// </summary>
        public Dictionary<int, String> MPIFramerateMap
        {
            get { return frameRates; }
        }

        public Dictionary<int, String> AvailableH264Profiles
        {
            get { return h264Profiles; }
        }

        /// <summary>
        /// Getter example: 66 gives "0x42" and 5 gives "0x05"; values above 255 show more than two
        /// digits.
        /// </summary>
        public String H264ProfileIOPString
        {
            get
            {
                return String.Format( "0x{0:x2}", config.VideoH264ProfileIOP );
            }
            set
            {
                int iValue;
                // Surrounding spaces and a lowercase "0x" prefix are removed before the hex parse,
                // so " 0x1F " becomes "1F" and sets 31.
                String val = value.Trim();
                if( val.StartsWith( "0x" ) )
                    val = val.Substring( 2 );

                // On success the value goes through VideoH264ProfileIOP, so the usual compare and
                // notifications apply. On failure the text property is announced, so the view
                // drops the rejected text and shows the stored value again.
                if( int.TryParse( val, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.CurrentInfo, out iValue ) )
                {
                    VideoH264ProfileIOP = iValue;
                }
                else
                    OnPropertyChanged( "H264ProfileIOPString" );
            }
        }

        public Dictionary<int, String> AvailableH264Levels
        {
            get { return h264Levels; }
        }
        #endregion

        /// <summary>
        /// Editing is allowed only when enable is true and either IsVDICVideoSupported is false or
        /// video is not licensed. For example, enable true, supported true and licensed true gives
        /// false.
        /// </summary>
        public void OnAllowVideoSettingChangesEvent( Boolean enable, Boolean videoLicensed )
        {
            EnableControls = enable && ( ( !EndpointManager.IsVDICVideoSupported ) || ( !videoLicensed ) );
        }

        public void OnUserEnabledOrDisabledVideoEvent( bool isEnabled )
        {
            EnableControls = isEnabled;
        }

        public void OnRemoteClientTypeEventReceived( bool isVideoSupported )
        {
            // Controls are enabled exactly when the remote client reports no video support.
            EnableControls = !isVideoSupported;
        }

        #region Private variables
        /// <summary>
        /// Keys are the numbers stored in the MPI settings, each mapped to the label shown: key 2
        /// shows "15  fps" and key 0 shows "0   fps".
        /// </summary>
        static Dictionary<int, String> frameRates = new Dictionary<int, String>() { {1, "30  fps"},
                                                                                      {2, "15  fps"},
                                                                                      {3, "10  fps"},
                                                                                      {4, "7.5 fps"},
                                                                                      {0, "0   fps"}};

        /// <summary>
        /// Keys are ten times the level shown, so 31 maps to "3.1".
        /// </summary>
        static Dictionary<int, String> h264Levels = new Dictionary<int, String>() {{10, "1.0"},{11, "1.1"},
                                                                                      {12, "1.2"},{13, "1.3"},{20, "2.0"},
                                                                                      {21, "2.1"},{22, "2.2"},{30, "3.0"},
                                                                                      {31, "3.1"},{32, "3.2"},{40, "4.0"},
                                                                                      {41, "4.1"},{42, "4.2"},{50, "5.0"},
                                                                                      {51, "5.1"}};

        /// <summary>
        /// Keys are the integer profile numbers, each paired with the name shown for it.
        /// </summary>
        static Dictionary<int, String> h264Profiles = new Dictionary<int, String>() { { 66, "Baseline" }, { 77, "Main" }, { 88, "Extended" } };
        #endregion

    }
}
