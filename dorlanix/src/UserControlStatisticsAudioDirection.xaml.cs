using System;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlStatisticsAudioDirection.xaml
    /// This contol is used to show a set of current call metrics for one of the
    /// directions (TX or RX) of the audio stream.
    /// </summary>
    public partial class UserControlStatisticsAudioDirection : UserControl
    {
        /// <summary>
        /// Direction Enum
        /// </summary>
        public enum etDirection
        {
            /// <summary>
            /// Undefined is the enum's zero value and so the property's default. Unless Direction
            /// is set, Loaded shows no direction grid and UpdateStatistics fills no direction
            /// labels.
            /// </summary>
            Undefined,
            Transmit,
            Receive
        }   

        /// <summary>
        /// Direction Property
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
                DependencyProperty.Register("Direction", typeof(etDirection), typeof(UserControlStatisticsAudioDirection));

        /// <summary>
        /// Direction property accessor
        /// </summary>
        public etDirection Direction
        {
            get { return (etDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        /// <summary>
        /// Packet count seen at the previous rate update. It is the baseline for the next rate and
        /// is reset to 0 when null metrics arrive.
        /// </summary>
        protected int m_nLastPacketTotal;
        /// <summary>
        /// A value of zero or less turns the rate off: PacketRate shows the disabled label and the
        /// baseline is left untouched.
        /// </summary>
        protected int m_nPacketTotalUpdatePeriod;   ///< Update PacketTotal with this period in msec

        /// <summary>
        /// PacketTotalUpdatePeriod property accessor
        /// </summary>
        public int PacketTotalUpdatePeriod
        {
            get { return m_nPacketTotalUpdatePeriod; }
            set { m_nPacketTotalUpdatePeriod = value; }
        }
        
        /// <summary>
        /// Construnctor
        /// </summary>
        public UserControlStatisticsAudioDirection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the control is loaded
        /// Makes RX or TX metrics gid visible depending on the direction
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Initially, hide both grids
            gridTxOnlyMetrics.Visibility = System.Windows.Visibility.Hidden;
            // Both grids are hidden first so that only the one matching Direction becomes visible.
            // The TX and RX grids share row 1 and the real-time grids share row 2, so showing both
            // of a pair would draw them on top of each other.
            gridRxOnlyMetrics.Visibility = System.Windows.Visibility.Hidden;

            // Display the grid corresponding to the currect control direction
            if (Direction == etDirection.Transmit)
            {
                gridTxOnlyMetrics.Visibility = System.Windows.Visibility.Visible;
                gridRealTimeTxMetrics.Visibility = System.Windows.Visibility.Visible;
            }
            else if (Direction == etDirection.Receive)
            {
                gridRxOnlyMetrics.Visibility = System.Windows.Visibility.Visible;
                gridRealTimeRxMetrics.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Updates containing information
        /// </summary>
        public void UpdateStatistics(AudioMediaMetrics metrics)
        {
            if (metrics != null)
            {
                // Update with the changed values
                UpdateCurrentSessionMetrics(metrics);

                // Also check the entire object
                if (Direction == etDirection.Transmit)
                {
                    // Only the parts for this control's direction are read, so an Undefined
                    // direction updates no labels at all.
                    UpdateCurrentTxMetrics(metrics.txMetrics);
                    UpdateRealTimeTxMetrics(metrics.realTimeMetrics);
                }
                else if (Direction == etDirection.Receive)
                {
                    UpdateCurrentRxMetrics(metrics.rxMetrics);
                    UpdateRealTimeRxMetrics(metrics.realTimeMetrics);
                }
            }
            else
            {
                // Null metrics clear the baseline, so the next rate is counted from zero rather
                // than from an earlier stream's total.
                m_nLastPacketTotal = 0;
            }
        }

        protected void UpdateCurrentSessionMetrics(AudioMediaMetrics metrics)
        {
          // Do nothing
        }

        /// <summary>
        /// Update all TX metrics fields
        /// </summary>
        protected void UpdateCurrentTxMetrics(AudioTxMediaMetrics metrics)
        {
            if (metrics != null)
            {
                // Update common metrics
                UpdateCommonTxRxMetrics(metrics.commonRxTx);

                // If initialized, calculate and update TX packet rate
                // rate = received packets number / timeout in secs
                if (metrics.commonRxTx != null &&
                    metrics.commonRxTx.mediaFormat != null &&
                    metrics.commonRxTx.mediaFormat.audioFormat != null)
                {
                    // The rate is computed only when the audio format and its packet size are
                    // known.
                    UpdatePacketRate(metrics.commonRxTx.packetCount, metrics.commonRxTx.mediaFormat.audioFormat.packetSize);
                }

                if (metrics.commonRxTx != null)
                {
                    PacketsSent.Text = metrics.commonRxTx.packetCount.ToString();
                }

                // Rtp ToS/DCSP
                if (metrics.commonTx.rtpDSCPVal >= 0)
                {
                    DSCPValue.Text = metrics.commonTx.rtpDSCPVal.ToString();
                }
                else
                {
                    // A negative DSCP value is shown as the disabled label.
                    DSCPValue.Text = FindResource("String_LabelDisabled").ToString();
                }

                // Rtp 8021p Tag
                if (metrics.commonTx.rtp8021pTag >= 0)
                {
                    Tag8021p.Text = metrics.commonTx.rtp8021pTag.ToString();
                }
                else
                {
                    // A negative 802.1p tag is likewise shown as disabled.
                    Tag8021p.Text = FindResource("String_LabelDisabled").ToString();
                }
            }
        }

        /// <summary>
        /// Update all RX metrics fields
        /// </summary>
        protected void UpdateCurrentRxMetrics(AudioRxMediaMetrics metrics)
        {
            if (metrics != null)
            {
                // Update common metrics
                UpdateCommonTxRxMetrics(metrics.commonRxTx);

                // If initialized, calculate and update RX packet rate
                // rate = received packets number / timeout in secs
                if (metrics.commonRxTx != null &&
                    metrics.commonRxTx.mediaFormat != null &&
                    metrics.commonRxTx.mediaFormat.audioFormat != null)
                {
                    UpdatePacketRate(metrics.commonRxTx.packetCount, metrics.commonRxTx.mediaFormat.audioFormat.packetSize);
                }

                JitterMax.Text = metrics.commonRx.maxJitterMs.ToString();
                OneWayNetworkDelay.Text = metrics.commonRx.oneWayNetworkDelay.ToString();
                if (metrics.commonRxTx != null)
                {
                    PacketsReceived.Text = metrics.commonRxTx.packetCount.ToString();
                    Jitter.Text = metrics.commonRxTx.jitter.ToString();
                    //round loss percentage to just 0 decimal points
                    PacketLoss.Text = (metrics.commonRxTx.packetLossTotal / 100).ToString() + "%";
                }
            }
        }

        /// <summary>
        /// Update the common TX and RX metrics common part
        /// </summary>
        protected void UpdateCommonTxRxMetrics(CommonRxTxMediaMetrics commonMetrics)
        {
            if (commonMetrics != null)
            {
                // Update IP/Port addresses of source and destionation
                SourceAddress.Text =
                    string.Format("{0}:{1}", commonMetrics.srcAddrIP.ToString(), commonMetrics.srcAddrPort.ToString());
                DestAddress.Text =
                    string.Format("{0}:{1}", commonMetrics.destAddrIP.ToString(), commonMetrics.destAddrPort.ToString());

                // Encription setting as string
                Encryption.Text = commonMetrics.encryption.ToString();

                // Media stream state
                MediaState.Text = commonMetrics.mediaState.ToString();

                // Media codec as string
                if (commonMetrics.mediaFormat != null)
                {
                    // If mediaFormat is null, the codec and packet size labels keep whatever they
                    // showed before.
                    MediaCodec.Text = commonMetrics.mediaFormat.codecString;
                }

                // Packet time (in milliseconds)
                if (commonMetrics.mediaFormat != null && commonMetrics.mediaFormat.audioFormat != null)
                {
                    PacketSize.Text = commonMetrics.mediaFormat.audioFormat.packetSize.ToString();
                }
            }
        }

        /// <summary>
        /// Update real-time TX metrics
        /// </summary>
        protected void UpdateRealTimeTxMetrics(AudioRealTimeMediaMetrics metrics)
        {
            if (metrics != null)
            {
                // A value not marked as specified is shown as the disabled label, not as false or
                // 0.
                LocalVAD.Text = BoolToLabel(metrics.localVAD, metrics.localVADSpecified);
                RecordPower.Text = IntToLabel(metrics.recordPower, metrics.recordPowerSpecified);
            }
        }

        /// <summary>
        /// Update real-time RX metrics
        /// </summary>
        protected void UpdateRealTimeRxMetrics(AudioRealTimeMediaMetrics metrics)
        {
            if (metrics != null)
            {
                RemoteVAD.Text = BoolToLabel(metrics.remoteVAD, metrics.remoteVADSpecified);
                PlayPower.Text = IntToLabel(metrics.playPower, metrics.playPowerSpecified);
            }
        }

        /// <summary>
        /// Calculates and updates packet rate = received packets number / timeout in secs
        /// </summary>
        protected void UpdatePacketRate(int nCurPacketTotal, int nPacketSize)
        {
            // Example: with a 1000 ms period and the count going from 100 to 150, the rate is 50
            // packets/s. With a 2000 ms period the same change gives 25.
            if (m_nPacketTotalUpdatePeriod > 0)
            {
                // Calculate packet rate
                int rate = (int)((nCurPacketTotal - m_nLastPacketTotal) / (m_nPacketTotalUpdatePeriod / 1000f));

                // Filter negative values
                if (rate < 0)
                {
                    // A count lower than the baseline would give a negative rate, so it is shown
                    // as 0. The baseline still moves to the new count.
                    rate = 0;
                }
                else
                {
                    // Log error if rate goes outside expected range
                    float packetRateValidationValue = 0;
                    if (rate > 0)
                    {
                        // This is the ratio of the measured rate to the expected rate of 1000 /
                        // packet size. A 20 ms packet expects 50/s, so a measured 50 gives 1.0 and
                        // a measured 100 gives 2.0, which is logged.
                        packetRateValidationValue = rate / (1000f / nPacketSize);
                    }

                    // A zero rate leaves the value at 0, which is below 0.5, so an idle stream is
                    // logged as well.
                    if (packetRateValidationValue > 1.5 || packetRateValidationValue < 0.5)
                    {
                        DorlaNixLogger.LoggerInstance.LogError("{0} Audio Stats : Packet Rate outside expected Range: Validation Value: {1} Packet Rate: {2} Packet Size {3}",
                        Direction.ToString(),
                        packetRateValidationValue, rate, nPacketSize);
                    }
                }

                // Track the change
                m_nLastPacketTotal = nCurPacketTotal;

                PacketRate.Text = rate.ToString();
            }
            else
            {
                PacketRate.Text = FindResource("String_LabelDisabled").ToString();
            }
        }


        /// <summary>
        /// Converts bool value to Label string
        /// </summary>
        protected string BoolToLabel(bool val, bool isSpecified)
        {
            // isSpecified separates a missing value from a real false. A missing value shows the
            // disabled label.
            if (isSpecified)
            {
                if (val == false)
                {
                    return FindResource("String_ButtonNo").ToString();
                }
                else
                {
                    return FindResource("String_ButtonYes").ToString();
                }
            }
            return FindResource("String_LabelDisabled").ToString();
        }
        
        /// <summary>
        /// Converts int value to Label string
        /// </summary>
        protected string IntToLabel(int val, bool isSpecified)
        {
            if (isSpecified)
            {
                return val.ToString();
            }
            return FindResource("String_LabelDisabled").ToString();
        }
    }
}
