/*
 * Turns the video media metrics of a call into bindable statistics for a WPF statistics view: bit
 * rates, frame rates, jitter, packet loss, resolutions, traffic state, destination, encryption and
 * a derived quality rating per direction. OnStatisticsUpdate is the entry point for each sample
 * and feeds the Rx, Tx and common update helpers. Each helper writes through property setters that
 * raise PropertyChanged, so the view refreshes only the values that changed. Packet counts and
 * fast-update counters from the previous sample are kept in fields, because traffic state and the
 * fast-update rating compare each sample with the one before. Display text comes from application
 * resources, so Application.Current must be available whenever stats are reset or updated.
 */
using System;
using System.Net;
using System.Windows;
using AVCPanel;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// View model for video streaming statistics data.
    /// </summary>
    internal class VideoStatisticsViewModel : ViewModelBase
    {
        /// <summary>
        /// Application video quality status levels.
        /// </summary>
        public enum QualityStatus
        {
            /// <summary>
            /// The numeric values matter: the Rx and Tx ratings are built by averaging the integers
            /// of three sub-ratings, so Unknown (0) lowers an average and VeryGood (5) is the top
            /// of the scale. RxQualityAsInt and TxQualityAsInt expose these same integers.
            /// </summary>
            Unknown = 0,
            VeryPoor,
            Poor,
            Average,
            Good,
            VeryGood
        }

        /// <summary>
        /// Video resolutions in pixels.
        /// </summary>
        private enum VideoResolutions
        {
            /// <summary>
            /// X and Y members form width/height pairs. Several members share a number (1080, 720,
            /// 576), which C# allows. GetVideoResolution always compares width and height together,
            /// so those shared values never make two formats match the same frame size.
            /// </summary>
            WFullHDX = 1920,   // Wide Full HD 16:9  x
            WFullHDY = 1080,   //                    y
            FullHDX = 1440,   // Full HD 4:3        x
            FullHDY = 1080,   //                    y
            XGAX = 1024,    // XGA 4:3            x
            XGAY = 768,     //                    y
            WideHDX = 1280,   // Wide HD 16:9       x
            WideHDY = 720,    //                    y
            HDX = 960,    // HD  4:3            x
            HDY = 720,    //                    y
            SDX = 720,    // SD  4:3            x
            SDY = 576,    //                    y
            FourCIFX = 704,    // 4CIF  4:3          x
            FourCIFY = 576,    //                    y
            VGAX = 640,    // VGA 4:3            x
            VGAY = 480,    //                    y
            CIFX = 352,    // CIF 4:3            x
            CIFY = 288,    //                    y
            QVGAX = 320,    // QVGA 4:3           x
            QVGAY = 240,    //                    y
            QCIFX = 176,    // QCIF 4:3           x
            QCIFY = 144,    //                    y
            SQCIFX = 128,    // SQCIF 16:9         x
            SQCIFY = 96     //                    y
        }

        /// <summary>
        /// Video traffic states.
        /// </summary>
        private enum TrafficState
        {
            /// <summary>
            /// GetTrafficState produces these values and GetRxTrafficString and GetTxTrafficString
            /// turn them into text. Unknown is also returned when packets are still flowing while
            /// the media state reports muted.
            /// </summary>
            Unknown = 0,
            Active,
            NotActive,
            Muted
        }

        /// <summary>
        /// Stays null when the constructor gets no manager. UpdateCamera then falls back to the
        /// "camera not connected" text, and no camera-change event is ever subscribed.
        /// </summary>
        private IVideoManager videoManager;

        /// <summary>
        /// Last packet count seen to rise, per direction. GetTrafficState updates it through a ref
        /// parameter, and ResetStats sets it back to 0.
        /// </summary>
        private int numRxPackets;
        private int numTxPackets;

        /// <summary>
        /// Fast-update counter from the previous sample, per direction, so the quality rating can
        /// use the growth between samples. A stored value of -1 makes the next sample skip the
        /// fast-update rating, which then counts as Unknown.
        /// </summary>
        private int rxFastUpdates;
        private int txFastUpdates;

        private string cameraName; // Name of camera (e.g. 3D HD, Logitech)
        private string destIPAddress; // Destination IP address
        private string txResolution; // Tx resolution in pixels i.e. 1920x1080
        private string rxResolution; // Rx resolution in pixels i.e. 1920x1080
        private string txResolutionType; // Tx resolution type i.e. 720p-WFHD, 1080p, etc.
        private string rxResolutionType; // Rx resolution type i.e. 720p-WFHD, 1080p, etc.
        private string rxTraffic; // Rx traffic state, i.e. transmitting, not transmitting, muted
        private string txTraffic; // Tx traffic state
        private int destPort; // Destination port

        // Bit rate
        private int rxActualBitRate; // Rx actual bit rate in kb/s
        private int rxTargetBitRate; // Rx target bit rate in kb/s
        private int txActualBitRate; // Tx actual bit rate in kb/s
        private int txTargetBitRate; // Tx target bit rate in kb/s

        // Frame rate
        private int rxActualFrameRate; // Rx actual frame rate in Frames Per Second (FPS)
        private int rxTargetFrameRate; // Rx target frame rate in Frames Per Second (FPS)
        private int txActualFrameRate; // Tx actual frame rate in Frames Per Second (FPS)
        private int txTargetFrameRate; // Tx target frame rate in Frames Per Second (FPS)

        // Jitter
        private int rxJitter; // Rx jitter, interarrival jitter along RFC3550 in ms.
        private int txJitter; // Tx jitter, interarrival jitter along RFC3550 in ms.

        // Packet loss
        private int rxPacketLoss; // Rx portion of lost packets
        private int txPacketLoss; // Tx portion of lost packets

        // Quality
        private QualityStatus txQuality; // Tx quality status
        private QualityStatus rxQuality; // Rx quality status

        // Encryption
        private Nullable<bool> isVideoEncrypted;    // indicates if media is encrypted or not
        private string encryption;                  // Encryption settings (not supported, no encryption, etc...)

        /// <summary>
        /// The event subscription happens only for a non-null manager. ResetStats runs in every
        /// case, so all bound properties start with localized "unknown" or zero values and the
        /// camera name is filled in.
        /// </summary>
        public VideoStatisticsViewModel(IVideoManager videoMgr)
        {
            if (videoMgr != null)
            {
                videoManager = videoMgr;
                videoManager.CameraSelectionStateChanged += videoManager_CameraSelectionStateChanged;
            }

            ResetStats();
        }

        /// <summary>
        /// Removes the camera-selection handler during finalization, if a manager was given, so the
        /// manager keeps no delegate that points back to this instance.
        /// </summary>
        ~VideoStatisticsViewModel()
        {
            if (videoManager != null)
            {
                videoManager.CameraSelectionStateChanged -= videoManager_CameraSelectionStateChanged;
            }
        }

        /// <summary>
        /// Resets video statistics to default values.
        /// </summary>
        public void ResetStats()
        {
            // Looked up once and reused for every text field that has no real value yet.
            // FindResource throws if the key is missing, so this resource must be present in the
            // application dictionaries.
            String unknown = Application.Current.FindResource("String_LabelUnknown").ToString();

            // These are the baselines for GetTrafficState and the fast-update rating. After a
            // reset, the first sample counts as active if it has any packets, and its fast-update
            // count is compared against 0.
            numRxPackets = 0;
            numTxPackets = 0;
            rxFastUpdates = 0;
            txFastUpdates = 0;

            // Values go through the properties, not the fields, so every changed value raises
            // PropertyChanged and bound controls show the reset state.
            TxResolution = unknown;
            RxResolution = unknown;

            TxResolutionType = unknown;
            RxResolutionType = unknown;

            RxActualBitRate = 0;

            RxActualFrameRate = 0;

            RxJitter = 0;

            RxPacketLoss = 0;

            RxQuality = QualityStatus.Unknown;

            RxTargetBitRate = 0;

            RxTargetFrameRate = 0;

            // Both directions start as not receiving / not transmitting, not as unknown, until a
            // sample shows packets rising.
            RxTraffic = GetRxTrafficString(TrafficState.NotActive);

            TxActualBitRate = 0;

            TxActualFrameRate = 0;

            TxJitter = 0;

            TxPacketLoss = 0;

            TxQuality = QualityStatus.Unknown;

            TxTargetBitRate = 0;

            TxTargetFrameRate = 0;

            TxTraffic = GetTxTrafficString(TrafficState.NotActive);

            DestinationIPAddress = IPAddress.Any.ToString();

            DestinationPort = 0;

            // Setting null also raises IsVideoEncryptedAsString, so the yes/no text disappears
            // from the view.
            IsVideoEncrypted = null;

            Encryption = unknown;

            // Runs last so the camera name is read again from the manager, or replaced by the
            // not-connected text, on every reset.
            UpdateCamera();
        }

        #region Properties (Bindings)

        /// <summary>
        /// The setter is private, so only UpdateCamera changes this value. Views can only read it.
        /// </summary>
        public string SelectedCameraName
        {
            get
            {
                return cameraName;
            }
            private set
            {
                // Returning early on an equal value stops PropertyChanged from firing when a
                // sample repeats the previous value. Every private setter in this region uses the
                // same pattern.
                if (value == cameraName)
                {
                    return;
                }

                cameraName = value;
                OnPropertyChanged("SelectedCameraName");
            }
        }

        public string DestinationIPAddress
        {
            get
            {
                return destIPAddress;
            }
            private set
            {
                if (value == destIPAddress)
                {
                    return;
                }

                destIPAddress = value;
                OnPropertyChanged("DestinationIPAddress");
            }
        }

        public int DestinationPort
        {
            get
            {
                return destPort;
            }
            private set
            {
                if (value == destPort)
                {
                    return;
                }

                destPort = value;
                OnPropertyChanged("DestinationPort");
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter is public and has no equality check, so every
        /// assignment raises both notifications, even when the value is unchanged.
        /// </summary>
        public Nullable<bool> IsVideoEncrypted
        {
            get
            {
                return isVideoEncrypted;
            }
            set
            {
                isVideoEncrypted = value;

                OnPropertyChanged("IsVideoEncrypted");
                // The string form is computed from this value, so it must be notified together
                // with it or the view would keep stale yes/no text.
                OnPropertyChanged("IsVideoEncryptedAsString");
            }
        }
        /// <summary>
        /// Public setter with no equality check. Each statistics sample raises PropertyChanged for
        /// it once.
        /// </summary>
        public string Encryption
        {
            get
            {
                return encryption;
            }
            set
            {
                encryption = value;

                OnPropertyChanged("Encryption");
            }
        }

        public string TxResolution
        {
            get
            {
                return txResolution;
            }
            private set
            {
                if (value == txResolution)
                {
                    return;
                }

                txResolution = value;
                OnPropertyChanged("TxResolution");
            }
        }

        public string RxResolution
        {
            get
            {
                return rxResolution;
            }
            private set
            {
                if (value == rxResolution)
                {
                    return;
                }

                rxResolution = value;
                OnPropertyChanged("RxResolution");
            }
        }

        public string TxResolutionType
        {
            get
            {
                return txResolutionType;
            }
            private set
            {
                if (value == txResolutionType)
                {
                    return;
                }

                txResolutionType = value;
                OnPropertyChanged("TxResolutionType");
            }
        }

        public string RxResolutionType
        {
            get
            {
                return rxResolutionType;
            }
            private set
            {
                if (value == rxResolutionType)
                {
                    return;
                }

                rxResolutionType = value;
                OnPropertyChanged("RxResolutionType");
            }
        }

        public string RxTraffic
        {
            get
            {
                return rxTraffic;
            }
            private set
            {
                if (value == rxTraffic)
                {
                    return;
                }

                rxTraffic = value;
                OnPropertyChanged("RxTraffic");
            }
        }

        public string TxTraffic
        {
            get
            {
                return txTraffic;
            }
            private set
            {
                if (value == txTraffic)
                {
                    return;
                }

                txTraffic = value;
                OnPropertyChanged("TxTraffic");
            }
        }

        public int RxActualBitRate
        {
            get
            {
                return rxActualBitRate;
            }
            private set
            {
                if (value == rxActualBitRate)
                {
                    return;
                }

                rxActualBitRate = value;
                OnPropertyChanged("RxActualBitRate");
            }
        }

        public int RxTargetBitRate
        {
            get
            {
                return rxTargetBitRate;
            }
            private set
            {
                if (value == rxTargetBitRate)
                {
                    return;
                }

                rxTargetBitRate = value;
                OnPropertyChanged("RxTargetBitRate");
            }
        }

        public int TxActualBitRate
        {
            get
            {
                return txActualBitRate;
            }
            private set
            {
                if (value == txActualBitRate)
                {
                    return;
                }

                txActualBitRate = value;
                OnPropertyChanged("TxActualBitRate");
            }
        }

        public int TxTargetBitRate
        {
            get
            {
                return txTargetBitRate;
            }
            private set
            {
                if (value == txTargetBitRate)
                {
                    return;
                }

                txTargetBitRate = value;
                OnPropertyChanged("TxTargetBitRate");
            }
        }

        public int RxActualFrameRate
        {
            get
            {
                return rxActualFrameRate;
            }
            private set
            {
                if (value == rxActualFrameRate)
                {
                    return;
                }

                rxActualFrameRate = value;
                OnPropertyChanged("RxActualFrameRate");
            }
        }

        public int RxTargetFrameRate
        {
            get
            {
                return rxTargetFrameRate;
            }
            private set
            {
                if (value == rxTargetFrameRate)
                {
                    return;
                }

                rxTargetFrameRate = value;
                OnPropertyChanged("RxTargetFrameRate");
            }
        }

        public int TxActualFrameRate
        {
            get
            {
                return txActualFrameRate;
            }
            private set
            {
                if (value == txActualFrameRate)
                {
                    return;
                }

                txActualFrameRate = value;
                OnPropertyChanged("TxActualFrameRate");
            }
        }

        public int TxTargetFrameRate
        {
            get
            {
                return txTargetFrameRate;
            }
            private set
            {
                if (value == txTargetFrameRate)
                {
                    return;
                }

                txTargetFrameRate = value;
                OnPropertyChanged("TxTargetFrameRate");
            }
        }

        public int RxJitter
        {
            get
            {
                return rxJitter;
            }
            private set
            {
                if (value == rxJitter)
                {
                    return;
                }

                rxJitter = value;
                OnPropertyChanged("RxJitter");
            }
        }

        public int TxJitter
        {
            get
            {
                return txJitter;
            }
            private set
            {
                if (value == txJitter)
                {
                    return;
                }

                txJitter = value;
                OnPropertyChanged("TxJitter");
            }
        }

        public int RxPacketLoss
        {
            get
            {
                return rxPacketLoss;
            }
            private set
            {
                if (value == rxPacketLoss)
                {
                    return;
                }

                rxPacketLoss = value;
                OnPropertyChanged("RxPacketLoss");
            }
        }

        public int TxPacketLoss
        {
            get
            {
                return txPacketLoss;
            }
            private set
            {
                if (value == txPacketLoss)
                {
                    return;
                }

                txPacketLoss = value;
                OnPropertyChanged("TxPacketLoss");
            }
        }

        public QualityStatus RxQuality
        {
            get
            {
                return rxQuality;
            }
            private set
            {
                if (value == rxQuality)
                {
                    return;
                }

                rxQuality = value;

                // RxQualityAsString and RxQualityAsInt are computed from rxQuality, so all three
                // names are raised together. Otherwise bindings to the derived forms would not
                // refresh.
                OnPropertyChanged("RxQuality");
                OnPropertyChanged("RxQualityAsString");
                OnPropertyChanged("RxQualityAsInt");
            }
        }

        public QualityStatus TxQuality
        {
            get
            {
                return txQuality;
            }
            private set
            {
                if (value == txQuality)
                {
                    return;
                }

                txQuality = value;

                // Same as the Rx case: the derived string and integer views of txQuality must be
                // notified together with it.
                OnPropertyChanged("TxQuality");
                OnPropertyChanged("TxQualityAsString");
                OnPropertyChanged("TxQualityAsInt");
            }
        }

        /// <summary>
        /// Looked up from resources on each read, with no caching. It changes only when RxQuality's
        /// setter announces it.
        /// </summary>
        public String RxQualityAsString
        {
            get
            {
                return ConvertQualityStatusToString(RxQuality);
            }
        }

        public String TxQualityAsString
        {
            get
            {
                return ConvertQualityStatusToString(TxQuality);
            }
        }

        /// <summary>
        /// Exposes the raw enum integer, 0 for Unknown up to 5 for VeryGood, for bindings that need
        /// a number, for example to pick an indicator level.
        /// </summary>
        public int RxQualityAsInt
        {
            get
            {
                return (int)RxQuality;
            }
        }

        public int TxQualityAsInt
        {
            get
            {
                return (int)TxQuality;
            }
        }

        /// <summary>
        /// Read-only. Returns "" for null, or the localized yes/no text followed by ", ".
        /// </summary>
        public String IsVideoEncryptedAsString
        {
            get
            {
                return ConvertIsVideoEncryptedToString(IsVideoEncrypted);
            }
        }

        #endregion Properties (Bindings)

        /// <summary>
        /// Updates video statistic data.
        /// </summary>
        /// <param name="metric">Video media metric.</param>
        public void OnStatisticsUpdate(VideoMediaMetrics metric)
        {
            // A null sample is ignored and all properties keep their last values. Non-null metrics
            // are assumed to carry their Rx, Tx and session parts.
            if (metric != null)
            {
                // The session round-trip time is shared by both directions; each quality rating
                // halves it to get a one-way latency. The Rx and Tx helpers do not depend on each
                // other's results, so their order only affects the order of change notifications.
                UpdateRxStatistics(metric.rxMetrics, metric.sessionMetrics.RTT);
                UpdateTxStatistics(metric.txMetrics, metric.sessionMetrics.RTT);
                UpdateCommonStatistics(metric.rxMetrics, metric.txMetrics);
            }
        }

        #region Event handlers

        /// <summary>
        /// Handles change of video stream.
        /// </summary>
        /// <param name="isAcquireCameraMode">
        /// Indicates whether SPARK should sent SDP with send/receive or inactive attribute.
        /// If "true", send/receive attribute is used and SPARK can send video if video call is in progress.
        /// </param>
        /// <param name="selectedCamera">Name of the camera that user select (Spark will not change camera)</param>
        void videoManager_CameraSelectionStateChanged(bool isAcquireCameraMode, string selectedCamera)
        {
            // The event arguments are not used; the camera name is always read again from the
            // manager, so the view matches the manager's current state.
            UpdateCamera();
        }

        #endregion Event handlers

        #region Helper methods

        /// <summary>
        /// Updates the name of the camera.
        /// </summary>
        private void UpdateCamera()
        {
            // An empty or missing camera name is treated the same as having no manager, and the
            // view shows the localized not-connected text.
            if (videoManager != null && !String.IsNullOrEmpty(videoManager.SelectedCameraName))
            {
                SelectedCameraName = videoManager.SelectedCameraName;
            }
            else
            {
                SelectedCameraName = Application.Current.FindResource("String_LabelCameraNotConnectedText").ToString();
            }
        }

        /// <summary>
        /// Updates common statistics.
        /// </summary>
        /// <param name="rxStats">Rx statistics.</param>
        /// <param name="txStats">Tx statistics.</param>
        private void UpdateCommonStatistics(VideoRxMediaMetrics rxStats, VideoTxMediaMetrics txStats)
        {
            // Destination address and port come only from the Tx side of the sample.
            DestinationIPAddress = txStats.commonRxTx.destAddrIP;
            DestinationPort = txStats.commonRxTx.destAddrPort;

            // Encryption state and its text both come only from the Rx side.
            // Utility.GetEncryptionStatus produces the nullable flag shown by IsVideoEncrypted.
            IsVideoEncrypted = Utility.GetEncryptionStatus(rxStats.commonRxTx.encryption);
            Encryption = GetEncryptionString(rxStats.commonRxTx.encryption);

            // Turns raw dimensions into "WxH" text. For example, width 1280 and height 720 become
            // "1280x720".
            TxResolution = String.Format("{0}x{1}", txStats.videoOnlyRxTx.resolutionWidth, txStats.videoOnlyRxTx.resolutionHeight);
            RxResolution = String.Format("{0}x{1}", rxStats.videoOnlyRxTx.resolutionWidth, rxStats.videoOnlyRxTx.resolutionHeight);

            // The type label needs an exact width/height match. For example, 1280x720 gives the
            // Wide HD label, while 1280x736 gives the unknown label.
            TxResolutionType = GetVideoResolution(txStats.videoOnlyRxTx.resolutionWidth, txStats.videoOnlyRxTx.resolutionHeight);
            RxResolutionType = GetVideoResolution(rxStats.videoOnlyRxTx.resolutionWidth, rxStats.videoOnlyRxTx.resolutionHeight);

            // The packet-count fields are passed by ref, so GetTrafficState can move each
            // direction's baseline forward when it finds activity.
            RxTraffic = GetRxTrafficString(GetTrafficState(rxStats.commonRxTx, ref numRxPackets));
            TxTraffic = GetTxTrafficString(GetTrafficState(txStats.commonRxTx, ref numTxPackets));
        }

        /// <summary>
        /// Updates Rx statistics.
        /// </summary>
        /// <param name="rxStats">Rx statistics.</param>
        /// <param name="rtt">Round trip time (ms).</param>
        private void UpdateRxStatistics(VideoRxMediaMetrics rxStats, int rtt)
        {
            // Copies the Rx metrics into the bound properties; each setter raises a notification
            // only when its value changed.
            RxActualBitRate = rxStats.commonRxTx.actualBitRate;
            RxTargetBitRate = rxStats.commonRxTx.targetBitRate;

            RxActualFrameRate = rxStats.videoOnlyRxTx.actualFrameRate;
            RxTargetFrameRate = rxStats.videoOnlyRxTx.targetFrameRate;

            RxJitter = rxStats.commonRxTx.jitter;

            RxPacketLoss = rxStats.commonRxTx.packetLossFraction;

            // Calculated last, because it also replaces the stored Rx fast-update counter used by
            // the next sample.
            RxQuality = GetRxTrafficQuality(rxStats, rtt);
        }

        /// <summary>
        /// Updates Tx statistics.
        /// </summary>
        /// <param name="txStats">Tx statistics.</param>
        /// <param name="rtt">Round trip time (ms).</param>
        private void UpdateTxStatistics(VideoTxMediaMetrics txStats, int rtt)
        {
            // Mirrors the Rx update but reads the Tx metrics. The frame rates come from the
            // video-only part, and the rest from the common part.
            TxActualBitRate = txStats.commonRxTx.actualBitRate;
            TxTargetBitRate = txStats.commonRxTx.targetBitRate;

            TxActualFrameRate = txStats.videoOnlyRxTx.actualFrameRate;
            TxTargetFrameRate = txStats.videoOnlyRxTx.targetFrameRate;

            TxJitter = txStats.commonRxTx.jitter;

            TxPacketLoss = txStats.commonRxTx.packetLossFraction;

            // Also moves the Tx fast-update baseline forward as a side effect.
            TxQuality = GetTxTrafficQuality(txStats, rtt);
        }

        /// <summary>
        /// Returns traffic state.
        /// </summary>
        /// <param name="stats">Rx or Tx statistics</param>
        /// <param name="prevPacketCount">Previous packet count</param>
        /// <returns>Rx or Tx traffic state.</returns>
        private TrafficState GetTrafficState(CommonRxTxMediaMetrics stats, ref int prevPacketCount)
        {
            // Activity means the packet counter grew since the last time it was seen growing, not
            // just that packets exist.
            bool isActive = false;

            // For example, with a stored count of 100, a sample of 100 is not active and a sample
            // of 120 is. A count of 0 is never active, whatever the stored value.
            if (stats.packetCount > 0 && stats.packetCount > prevPacketCount)
            {
                isActive = true;
                // The baseline moves only when the count rises. If the counter goes down, traffic
                // stays not active until the count passes the old high mark again.
                prevPacketCount = stats.packetCount;
            }

            TrafficState state;

            // No growth gives Muted when the media state says muted, and NotActive otherwise.
            if (!isActive)
            {
                if (stats.mediaState == MediaStates.TYPE.muted)
                {
                    state = TrafficState.Muted;
                }
                else
                {
                    state = TrafficState.NotActive;
                }
            }
            else
            {
                if (stats.mediaState == MediaStates.TYPE.muted)
                {
                    // Growing packets while the state reports muted is contradictory, so the
                    // result is Unknown instead of Active or Muted.
                    state = TrafficState.Unknown;
                }
                else
                {
                    state = TrafficState.Active;
                }
            }

            return state;
        }

        /// <summary>
        /// Returns Rx quality status.
        /// </summary>
        /// <param name="rxStats">Rx statistics</param>
        /// <param name="rtt">Round trip time (ms).</param>
        /// <returns>Rx quality status.</returns>
        private QualityStatus GetRxTrafficQuality(VideoRxMediaMetrics rxStats, int rtt)
        {
            // Keeps Unknown (0) when the stored counter is -1. That 0 then counts in the average
            // below and lowers the result.
            QualityStatus fastUpdatesStatus = QualityStatus.Unknown;
            // Compares the new counter with the previous sample's counter to rate how many fast
            // updates happened in between.
            if (rxFastUpdates != -1)
            {
                fastUpdatesStatus = GetFastUpdatesQuality(rxStats.videoOnlyRxTx.fastUpdateCount, rxFastUpdates);
            }

            // Save info for next time
            rxFastUpdates = rxStats.videoOnlyRxTx.fastUpdateCount;

            // Integer average of three sub-ratings, truncated. For example, fast updates Good (4),
            // packet loss VeryGood (5) and latency Poor (2) give 11 / 3 = 3, which is Average.
            // With the fast-update rating Unknown (0) and the other two VeryGood, the result is 10
            // / 3 = 3, still Average.
            QualityStatus avgRxQuality = (QualityStatus)(((int)fastUpdatesStatus +
                                                             (int)GetPacketLossQuality(rxStats.commonRxTx.packetLossFraction) +
                                                             (int)GetLatencyQuality(rtt / 2)) / 3);

            return avgRxQuality;
        }

        /// <summary>
        /// Returns Tx quality status.
        /// </summary>
        /// <param name="txStats">Tx statistics</param>
        /// <param name="rtt">Round trip time (ms).</param>
        /// <returns>Tx quality status.</returns>
        private QualityStatus GetTxTrafficQuality(VideoTxMediaMetrics txStats, int rtt)
        {
            // Same rule as the Rx side, applied to the Tx fast-update counter.
            QualityStatus fastUpdatesStatus = QualityStatus.Unknown;
            if (txFastUpdates != -1)
            {
                fastUpdatesStatus = GetFastUpdatesQuality(txStats.videoOnlyRxTx.fastUpdateCount, txFastUpdates);
            }

            // Save info for next time
            txFastUpdates = txStats.videoOnlyRxTx.fastUpdateCount;

            // Same truncated three-way average as for Rx. It uses the same halved round-trip time,
            // so both directions get the same latency rating.
            QualityStatus avgTxQuality = (QualityStatus)(((int)fastUpdatesStatus +
                                                             (int)GetPacketLossQuality(txStats.commonRxTx.packetLossFraction) +
                                                             (int)GetLatencyQuality(rtt / 2)) / 3);

            return avgTxQuality;
        }

        /// <summary>
        /// Returns quality status depending on fast updates.
        /// </summary>
        /// <param name="currentFastUpdates">Current fast updates.</param>
        /// <param name="prevFastUpdates">Previous fast updates.</param>
        /// <returns>QualityStatus.</returns>
        private QualityStatus GetFastUpdatesQuality(int currentFastUpdates, int prevFastUpdates)
        {
            QualityStatus quality = QualityStatus.Unknown;

            // A zero or negative update frequency would make the division invalid, so the rating
            // stays Unknown in that case.
            if (UserConfigManager.AppData.StatsUpdateFreq > 0)
            {
                // Growth of the counter divided by the configured update frequency, with integer
                // division. For example, 30 new fast updates with a frequency of 2 give 15, which
                // is Poor.
                int updates = (currentFastUpdates - prevFastUpdates) / UserConfigManager.AppData.StatsUpdateFreq;

                // Bands: above 20 is VeryPoor, 11 to 20 Poor, 6 to 10 Average, 2 to 5 Good, and 0
                // or 1 VeryGood.
                if (updates > 20)
                {
                    quality = QualityStatus.VeryPoor;
                }
                else if (updates > 10 && updates <= 20)
                {
                    quality = QualityStatus.Poor;
                }
                else if (updates > 5 && updates <= 10)
                {
                    quality = QualityStatus.Average;
                }
                else if (updates >= 2 && updates <= 5)
                {
                    quality = QualityStatus.Good;
                }
                else if (updates >= 0)
                {
                    // A negative result, when the counter is lower than the previous one, matches
                    // no band and stays Unknown.
                    quality = QualityStatus.VeryGood;
                }
            }

            return quality;
        }

        /// <summary>
        /// Returns quality status depending on packet loss.
        /// </summary>
        /// <param name="packetsLostFraction">Packets lost fraction.</param>
        /// <returns>QualityStatus.</returns>
        private QualityStatus GetPacketLossQuality(int packetsLostFraction)
        {
            QualityStatus quality = QualityStatus.Unknown;

            // Bands: above 20 is VeryPoor, 11 to 20 Poor, 6 to 10 Average, 1 to 5 Good, and
            // exactly 0 VeryGood. A negative value stays Unknown.
            if (packetsLostFraction > 20)
            {
                quality = QualityStatus.VeryPoor;
            }
            else if (packetsLostFraction > 10 && packetsLostFraction <= 20)
            {
                quality = QualityStatus.Poor;
            }
            else if (packetsLostFraction > 5 && packetsLostFraction <= 10)
            {
                quality = QualityStatus.Average;
            }
            else if (packetsLostFraction >= 1 && packetsLostFraction <= 5)
            {
                quality = QualityStatus.Good;
            }
            else if (packetsLostFraction >= 0)
            {
                quality = QualityStatus.VeryGood;
            }

            return quality;
        }

        /// <summary>
        /// Returns quality status depending on media latency.
        /// </summary>
        /// <param name="latency">One-way latency (ms).</param>
        /// <returns>QualityStatus.</returns>
        private QualityStatus GetLatencyQuality(int latency)
        {
            QualityStatus quality = QualityStatus.Unknown;

            // Bands in ms: above 250 is VeryPoor, 151 to 250 Poor, 101 to 150 Average, 50 to 100
            // Good, and 0 to 49 VeryGood. For example, a round-trip time of 250 gives a latency of
            // 125, which is Average. Negative values stay Unknown.
            if (latency > 250)
            {
                quality = QualityStatus.VeryPoor;
            }
            else if (latency > 150 && latency <= 250)
            {
                quality = QualityStatus.Poor;
            }
            else if (latency > 100 && latency <= 150)
            {
                quality = QualityStatus.Average;
            }
            else if (latency >= 50 && latency <= 100)
            {
                quality = QualityStatus.Good;
            }
            else if (latency >= 0)
            {
                quality = QualityStatus.VeryGood;
            }

            return quality;
        }

        /// <summary>
        /// Returns the video resolution based on the width and the height.
        /// </summary>
        /// <param name="nWidth">The width of frame.</param>
        /// <param name="nHeight">The height of frame.</param>
        /// <returns>The video resolution.</returns>
        public static string GetVideoResolution(uint nWidth, uint nHeight)
        {
            // Static, so it uses no instance state, but it still needs Application.Current and its
            // string resources.
            Application app = System.Windows.Application.Current;

            // Used when no width/height pair matches, including 0x0 before any video arrives.
            string resolution = (string)app.FindResource("String_LabelUnknown");

            // Each branch needs both width and height to match one pair from VideoResolutions. The
            // pairs are all different, so the order of the branches does not change the result.
            if (nWidth == (uint)VideoResolutions.WFullHDX && nHeight == (uint)VideoResolutions.WFullHDY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionWideFullHD");
            }
            else if (nWidth == (uint)VideoResolutions.FullHDX && nHeight == (uint)VideoResolutions.FullHDY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionFullHD");
            }
            else if (nWidth == (uint)VideoResolutions.XGAX && nHeight == (uint)VideoResolutions.XGAY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionXGA");
            }
            else if (nWidth == (uint)VideoResolutions.WideHDX && nHeight == (uint)VideoResolutions.WideHDY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionWideHD");
            }
            else if (nWidth == (uint)VideoResolutions.HDX && nHeight == (uint)VideoResolutions.HDY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionHD");
            }
            else if (nWidth == (uint)VideoResolutions.SDX && nHeight == (uint)VideoResolutions.SDY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionSD");
            }
            else if (nWidth == (uint)VideoResolutions.FourCIFX && nHeight == (uint)VideoResolutions.FourCIFY)
            {
                resolution = (string)app.FindResource("String_LabelResolution4CIF");
            }
            else if (nWidth == (uint)VideoResolutions.VGAX && nHeight == (uint)VideoResolutions.VGAY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionVGA");
            }
            else if (nWidth == (uint)VideoResolutions.QVGAX && nHeight == (uint)VideoResolutions.QVGAY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionQVGA");
            }
            else if (nWidth == (uint)VideoResolutions.CIFX && nHeight == (uint)VideoResolutions.CIFY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionCIF");
            }
            else if (nWidth == (uint)VideoResolutions.QCIFX && nHeight == (uint)VideoResolutions.QCIFY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionQCIF");
            }
            else if (nWidth == (uint)VideoResolutions.SQCIFX && nHeight == (uint)VideoResolutions.SQCIFY)
            {
                resolution = (string)app.FindResource("String_LabelResolutionSQCIF");
            }

            return resolution;
        }

        /// <summary>
        /// Converts Rx traffic state to string.
        /// </summary>
        /// <param name="state">Rx traffic state.</param>
        /// <returns>String.</returns>
        private String GetRxTrafficString(TrafficState state)
        {
            Application app = Application.Current;
            String result;

            // Maps Rx states to "far end muted", "not receiving" and "receiving" texts. Unknown
            // and any other value both give the unknown label.
            switch (state)
            {
                case TrafficState.Muted:
                    result = app.FindResource("String_LabelFarEndMuted").ToString();
                    break;

                case TrafficState.NotActive:
                    result = app.FindResource("String_LabelNotReceiving").ToString();
                    break;

                case TrafficState.Active:
                    result = app.FindResource("String_LabelReceiving").ToString();
                    break;

                case TrafficState.Unknown:
                    result = app.FindResource("String_LabelUnknown").ToString();
                    break;

                default:
                    result = app.FindResource("String_LabelUnknown").ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts Tx traffic state to string.
        /// </summary>
        /// <param name="state">Tx traffic state.</param>
        /// <returns>String.</returns>
        private String GetTxTrafficString(TrafficState state)
        {
            Application app = Application.Current;
            String result;

            // Tx version of the same mapping, with the transmit-side texts for muted, not
            // transmitting and transmitting.
            switch (state)
            {
                case TrafficState.Muted:
                    result = app.FindResource("String_LabelTransmitMuted").ToString();
                    break;

                case TrafficState.NotActive:
                    result = app.FindResource("String_LabelNotTransmitting").ToString();
                    break;

                case TrafficState.Active:
                    result = app.FindResource("String_LabelTransmitting").ToString();
                    break;

                case TrafficState.Unknown:
                    result = app.FindResource("String_LabelUnknown").ToString();
                    break;

                default:
                    result = app.FindResource("String_LabelUnknown").ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts quality status to localized string.
        /// </summary>
        /// <param name="quality">QualityStatus</param>
        /// <returns>Localized quality text.</returns>
        public String ConvertQualityStatusToString(QualityStatus quality)
        {
            Application app = Application.Current;

            // Any value outside VeryPoor to VeryGood, including Unknown, falls to the default and
            // gives the unknown label.
            switch (quality)
            {
                case QualityStatus.VeryPoor:
                    {
                        return (String)app.FindResource("String_LabelVeryPoor");
                    }

                case QualityStatus.Poor:
                    {
                        return (String)app.FindResource("String_LabelPoor");
                    }

                // The Average level is shown with the "Fair" resource text.
                case QualityStatus.Average:
                    {
                        return (String)app.FindResource("String_LabelFair");
                    }

                case QualityStatus.Good:
                    {
                        return (String)app.FindResource("String_LabelGood");
                    }

                case QualityStatus.VeryGood:
                    {
                        return (String)app.FindResource("String_LabelVeryGood");
                    }

                default:
                    {
                        return (String)app.FindResource("String_LabelUnknown");
                    }
            }
        }

        /// <summary>
        /// Converts boolean option to localized yes or no string.
        /// </summary>
        /// <param name="isVideoEncrypted">True if video is encrypted, false otherwise.</param>
        /// <returns>Localized yes or no text followed by a comma, or an empty string.</returns>
        public String ConvertIsVideoEncryptedToString(Nullable<bool> isVideoEncrypted)
        {
            Application app = Application.Current;

            // No encryption information gives an empty string, not a word, so nothing is displayed
            // for it.
            if (!isVideoEncrypted.HasValue)
            {
                return ("");
            }
            else if (isVideoEncrypted.Value)
            {
                // The yes/no text ends with ", ".
                return ((String)app.FindResource("String_ButtonYes") + ", ");
            }
            else
            {
                return ((String)app.FindResource("String_ButtonNo") + ", ");
            }
        }

        /// <summary>
        /// Two enum values map to localized labels; every other encryption type is shown by its
        /// enum member name, without localization.
        /// </summary>
        public string GetEncryptionString(EncryptionConfig.TYPE encryption)
        {
            Application app = Application.Current;
            EncryptionConfig.TYPE type = encryption;
            switch (type)
            {
                // notSupported is shown with the generic unknown label.
                case EncryptionConfig.TYPE.notSupported: return (String)app.FindResource("String_LabelUnknown");

                // noEncryption is shown with the "undefined" label.
                case EncryptionConfig.TYPE.noEncryption: return (String)app.FindResource("String_LabelUndefined");
                default:
                    // Enum.ToString gives the member name, or the number when the value is not a
                    // defined member.
                    return type.ToString();
            }
        }
        #endregion Helper methods
    }
}
