/*
 * Shows call statistics in panels for audio, advanced audio, video, video capabilities and
 * signaling, switched by a list box. The window is one shared instance, created by Create and
 * cleared on close. Engine metric subscriptions start when the window loads during an established
 * call or when a call becomes established. They end when the window unloads or a call ends, and
 * bSubscriptionStarted makes each start and end run once per cycle. ProcessResponse receives
 * engine messages and forwards metrics to the panels only while subscribed. Capability and
 * signaling messages are applied at any time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using Galdevia.UCA.Logger;
using dorlanix.Config;
using dorlanix.Session;
using dorlanix.Help;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowStatistics.xaml
    /// </summary>
    public partial class WindowStatistics : Window
    {
        public static WindowStatistics GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// An existing window is returned unchanged. Owner and centering are applied only when a
        /// new window is created, so a later call with another owner keeps the first owner.
        /// </summary>
        public static WindowStatistics Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowStatistics();
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return instance;
        }

        /// <summary>
        /// The engine is resolved from the service locator when each window instance is
        /// constructed.
        /// </summary>
        Galdevia.UCA.SparkManager.IEngine engine = CommonServiceLocator.ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>();

        private VideoStatisticsViewModel videoStatsViewModel;

        /// <summary>
        /// Metric selectors join paths with " | " and are passed unchanged to
        /// RequestStartMetricMonitor and RequestEndMetricMonitor.
        /// </summary>
        const String sAUDIO_VIDEO_METRICS = "audioMediaMetrics/sessionMetrics | audioMediaMetrics/rxMetrics | audioMediaMetrics/txMetrics | " +
                                               "videoMediaMetrics/sessionMetrics | videoMediaMetrics/rxMetrics | videoMediaMetrics/txMetrics";
        const String sAUDIO_REALTIME_METRICS = "audioMediaMetrics/realTimeMetrics";
        const String sVIDEO_METRICS = "videoMediaMetrics/sessionMetrics | videoMediaMetrics/rxMetrics | videoMediaMetrics/txMetrics";

        /// <summary>
        /// Frequency of the main subscription currently running, or NONE when none is running.
        /// EndMetricSubscriptions uses it to decide whether to end that subscription.
        /// </summary>
        Galdevia.UCA.SparkManager.MetricSubFrequency.TYPE curStatFreq = Galdevia.UCA.SparkManager.MetricSubFrequency.TYPE.NONE;
        /// <summary>
        /// True between StartMetricSubscriptions and EndMetricSubscriptions. It gates the metric
        /// updates in ProcessResponse.
        /// </summary>
        bool bSubscriptionStarted = false;
        private static WindowStatistics instance = null;

        /// <summary>
        /// The video model is tied to the video window's manager only if that window exists at
        /// construction; otherwise it gets null.
        /// </summary>
        public WindowStatistics()
        {
            InitializeComponent();
            if (WindowVideo.GetInstance() != null)
            {
                this.videoStatsViewModel = new VideoStatisticsViewModel(WindowVideo.GetInstance().VideoManager);
            }
            else
            {
                this.videoStatsViewModel = new VideoStatisticsViewModel(null);
            }
            StatisticsVideo.DataContext = videoStatsViewModel;
        }

        /// <summary>
        /// Subscriptions start only when the launch pad has a call appearance for this connection
        /// id and that appearance holds call data.
        /// </summary>
        public void CallEstablishedEvent(int nConnectionId)
        {
            if (WindowLaunchPad.GetInstance() != null)
            {
                UserControlCallAppearance callAppearance = WindowLaunchPad.GetInstance().GetCallAppearance(nConnectionId);
                if (callAppearance != null)
                {
                    CallSessionData callData = callAppearance.GetCallData();
                    if (callData != null)
                    {
                        StartMetricSubscriptions();
                    }
                }
            }
        }

        /// <summary>
        /// Only a change to inactive does anything here: the video statistics are cleared.
        /// </summary>
        public void SetVideoEncryptionStatus(bool bIsVideoActive)
        {
            if (!bIsVideoActive)
            {
                videoStatsViewModel.ResetStats();
            }
        }

        /// <summary>
        /// The connection id is not checked, so any call ending stops all subscriptions.
        /// </summary>
        public void CallEndedEvent(int nConnectionId)
        {
            EndMetricSubscriptions();
        }

        /// <summary>
        /// Handles a message according to its runtime type; messages of other types are ignored.
        /// </summary>
        public void ProcessResponse(object msg)
        {
            if (msg is GetCurrentSessionMediaMetricsResponse)
            {
                GetCurrentSessionMediaMetricsResponse resp = (GetCurrentSessionMediaMetricsResponse)msg;

                if (bSubscriptionStarted)
                {
                    StatisticsAudio.OnStatisticsUpdate(resp.audioMediaMetrics);

                    // Only the first video stream's metrics are displayed.
                    if (resp.videoMediaMetrics.Length > 0)
                    {
                        videoStatsViewModel.OnStatisticsUpdate(resp.videoMediaMetrics[0]);
                    }

                    // The advanced audio panel is fed only when audio debugging is enabled,
                    // matching its removal from the list in Window_Loaded.
                    if (MachineData.EnableAudioDebug)
                    {
                        StatisticsAudioAdvanced.OnStatisticsUpdate(resp.audioMediaMetrics);
                    }
                }
            }
            else if (msg is MediaMetricEvent)
            {
                MediaMetricEvent resp = msg as MediaMetricEvent;

                if (bSubscriptionStarted)
                {
                    StatisticsAudio.OnStatisticsUpdate(resp.audioMediaMetrics);

                    // Pushed events update video only while the video window exists and is
                    // visible.
                    if (resp.videoMediaMetrics != null && resp.videoMediaMetrics.Length > 0
                        && WindowVideo.GetInstance() != null
                        && WindowVideo.GetInstance().IsVisible)
                    {
                        videoStatsViewModel.OnStatisticsUpdate(resp.videoMediaMetrics[0]);
                    }

                    if (MachineData.EnableAudioDebug)
                    {
                        StatisticsAudioAdvanced.OnStatisticsUpdate(resp.audioMediaMetrics);
                    }
                }
            }
            else if (msg is GetMediaCapabilitiesResponse)
            {
                GetMediaCapabilitiesResponse resp = msg as GetMediaCapabilitiesResponse;
                // Capability and signaling messages are not gated by the subscription flag.
                StatisticsVideoCapabilities.UpdateVideoCapabilities(resp.mediaFormats);
            }
            else if (msg is SignalCapabilitiesEvent)
            {
                SignalCapabilitiesEvent resp = msg as SignalCapabilitiesEvent;
                StatisticsVideoSignaling.UpdateSignalCapabilities(resp);
            }
        }

        private void ListBoxSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the panels,
            // before the named fields are set.
            if (this.StatisticsAudio == null)
            {
                return;
            }

            // first hide all then restore the one that was selected
            StatisticsAudio.Visibility = Visibility.Collapsed;
            StatisticsAudioAdvanced.Visibility = Visibility.Collapsed;
            StatisticsVideo.Visibility = Visibility.Collapsed;
            StatisticsVideoCapabilities.Visibility = Visibility.Collapsed;
            StatisticsVideoSignaling.Visibility = Visibility.Collapsed;

            if (WindowLaunchPad.IsLoggedIn && WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer)
            {
                StatisticsAudio.Visibility = Visibility.Collapsed;
            }

            bool bVideoIsAvailable = WindowLaunchPad.GetInstance().IsVideoAvailable();
            if (bVideoIsAvailable == false)
            {
                StatisticsVideo.Visibility = Visibility.Collapsed;
                StatisticsVideoCapabilities.Visibility = Visibility.Collapsed;
                StatisticsVideoSignaling.Visibility = Visibility.Collapsed;
            }

            if (MachineData.EnableAudioDebug == false)
            {
                StatisticsAudioAdvanced.Visibility = Visibility.Collapsed;
            }

            // The selected item is compared by reference with the named list items. When nothing
            // is selected, the audio panel is shown as the default.
            ListBoxItem selected = (ListBoxItem)ListBoxSettings.SelectedItem;
            if (selected != null)
            {
                if (selected == AudioStatisticsLabel)
                {
                    StatisticsAudio.Visibility = Visibility.Visible;
                }
                else if (selected == AdvancedAudioStatisticsLabel)
                {
                    StatisticsAudioAdvanced.Visibility = Visibility.Visible;
                }
                else if (selected == VideoStatisticsLabel)
                {
                    StatisticsVideo.Visibility = Visibility.Visible;
                }
                else if (selected == CapabilitiesLabel)
                {
                    StatisticsVideoCapabilities.Visibility = Visibility.Visible;
                }
                else if (selected == SignallingLabel)
                {
                    StatisticsVideoSignaling.Visibility = Visibility.Visible;
                }
            }
            else
            {
                StatisticsAudio.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts subscriptions if a call is already established, then prunes the list to what
        /// applies. Audio entries go unless the login mode is MyComputer, video entries go when
        /// video is unavailable, and advanced audio goes when audio debugging is off.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (WindowLaunchPad.GetInstance() != null)
            {
                CallSessionData callData = WindowLaunchPad.GetInstance().GetEstablishedCall();
                if (callData != null)
                {
                    StartMetricSubscriptions();
                }
            }

            if (WindowLaunchPad.SparkConfig.LoginMode != (int)Info.CallModeType.MyComputer)
            {
                ListBoxSettings.Items.Remove(AudioStatisticsLabel);
                ListBoxSettings.Items.Remove(AdvancedAudioStatisticsLabel);
                // The first remaining item is selected so that a panel other than audio becomes
                // visible through SelectionChanged.
                if (ListBoxSettings.Items.Count > 0)
                {
                    ListBoxSettings.SelectedIndex = 0;
                }
            }

            bool bVideoIsAvailable = WindowLaunchPad.GetInstance().IsVideoAvailable();
            if (bVideoIsAvailable == false)
            {
                ListBoxSettings.Items.Remove(VideoStatisticsLabel);
                ListBoxSettings.Items.Remove(SignallingLabel);
                ListBoxSettings.Items.Remove(CapabilitiesLabel);
            }

            if (MachineData.EnableAudioDebug == false)
            {
                ListBoxSettings.Items.Remove(AdvancedAudioStatisticsLabel);
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading ends the subscriptions, so closing this window stops engine monitoring
            // even while a call continues.
            EndMetricSubscriptions();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Clearing the shared reference lets Create build a new window next time.
            instance = null;
            DorlaNixLogger.LoggerInstance.LogDebug("Window Settings Video closed");
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The owner is activated while the window is closing, before it disappears.
            Utility.ActivateOwner(this);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does nothing if already started. In MyComputer mode it opens two subscriptions: audio
        /// and video at the user's interval, and real-time audio at FREQ_2SR. In other modes only
        /// video metrics are requested.
        /// </summary>
        private void StartMetricSubscriptions()
        {
            if (!bSubscriptionStarted)
            {
                bSubscriptionStarted = true;

                curStatFreq = LookupFrequencyEnumFromTime(UserConfigManager.AppData.StatsUpdateFreq);

                if (WindowLaunchPad.SparkConfig.LoginMode == (int)Info.CallModeType.MyComputer)
                {
                    engine.RequestStartMetricMonitor(curStatFreq, sAUDIO_VIDEO_METRICS);
                    engine.RequestStartMetricMonitor(MetricSubFrequency.TYPE.FREQ_2SR, sAUDIO_REALTIME_METRICS);
                }
                else
                {
                    engine.RequestStartMetricMonitor(curStatFreq, sVIDEO_METRICS);
                }
            }
        }

        /// <summary>
        /// Clears every panel before sending the end requests. The main subscription is ended only
        /// if curStatFreq is not NONE, and curStatFreq is then reset. The real-time audio end
        /// request is always sent.
        /// </summary>
        private void EndMetricSubscriptions()
        {
            if (bSubscriptionStarted)
            {
                bSubscriptionStarted = false;

                StatisticsAudio.ResetStats();
                StatisticsAudioAdvanced.ResetStats();
                videoStatsViewModel.ResetStats();

                if (curStatFreq != MetricSubFrequency.TYPE.NONE)
                {
                    engine.RequestEndMetricMonitor(curStatFreq, sAUDIO_VIDEO_METRICS);
                    curStatFreq = MetricSubFrequency.TYPE.NONE;
                }
                engine.RequestEndMetricMonitor(MetricSubFrequency.TYPE.FREQ_2SR, sAUDIO_REALTIME_METRICS);
            }
        }

        // convert between the time interval inputted by the user and the request that gets sent to this engine
        private MetricSubFrequency.TYPE LookupFrequencyEnumFromTime(int nTimeMS)
        {
            // 500 ms maps to FREQ_2SR and 1000 ms maps to FREQ_1SR. Any other value, such as 250
            // or 2000, maps to FREQ_0p2SR.
            switch (nTimeMS)
            {
                case 500: return MetricSubFrequency.TYPE.FREQ_2SR;
                case 1000: return MetricSubFrequency.TYPE.FREQ_1SR;
                default: return MetricSubFrequency.TYPE.FREQ_0p2SR;
            }
        }

        /// <summary>
        /// Chooses the help topic from the first visible panel, checked in the order audio, video,
        /// capabilities, signaling. If advanced audio is showing or no panel is visible, the
        /// general video statistics topic is used.
        /// </summary>
        private void OpenHelp()
        {
            ID contextHelpId = ID.Window_VideoStatistics;

            //determine whether we have voice or video statistics window
            if (StatisticsAudio.Visibility == System.Windows.Visibility.Visible)
            {
                contextHelpId = ID.Window_AudioStatistics;
            }
            else if (StatisticsVideo.Visibility == System.Windows.Visibility.Visible)
            {
                contextHelpId = ID.Window_VideoStatistics_Statistics;
            }
            else if (StatisticsVideoCapabilities.Visibility == System.Windows.Visibility.Visible)
            {
                contextHelpId = ID.Window_VideoStatistics_Capabilities;
            }
            else if (StatisticsVideoSignaling.Visibility == System.Windows.Visibility.Visible)
            {
                contextHelpId = ID.Window_VideoStatistics_Signaling;
            }

            Help.Content.Open(contextHelpId);
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenHelp();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the same context help as the help button.
            if (e.Key == Key.F1)
            {
                OpenHelp();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Size and position are corrected after first render, once the content has been
            // measured.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }
    }
}
