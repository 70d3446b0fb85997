/*
 * Exercises the audio settings page, the diagnostic logging switch, a call's statistics and the
 * discovery window against the engine reached through ClientSession. The audio tests set the
 * configured device lists and open the page through OpenAudioPage, which loads it and feeds it the
 * engine's device list. They then save or cancel and check what the page shows. The diagnostics
 * manager is created and switched by reflection. The statistics test makes its own call and, in a
 * finally block, stops its metric monitor and ends the call.
 */
using System;
using System.Linq;
using System.Reflection;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.SparkManager.Helpers;
using Xunit;

using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Log;
using dorlanix.ViewModel;

namespace Dorlanix.Tests
{
    /// <summary>
    /// The audio page against the devices the engine's settings name, diagnostic logging, a call's
    /// statistics and the end of a discovery.
    /// </summary>
    [Collection("client")]
    public class DevicesAndDiagnosticsTests
    {
        private readonly ClientSession client;

        public DevicesAndDiagnosticsTests(ClientSession client)
        {
            this.client = client;
            // Messages left in the shared queue by earlier tests are taken and dropped before each
            // test begins.
            object old;
            while (client.Messages.TryTake(out old))
            {
            }
        }

        [Fact]
        public void TheDevicesChosenOnTheAudioPageAreCommittedAndReadBackWhenItOpensAgain()
        {
            // The checks below expect the page to list the playback devices in the order given
            // here, separated by the comma, with the first as the speaker in use.
            Configuration.Instance.AudioPlaybackDeviceList = "Speakers,Headset";
            Configuration.Instance.AudioMicrophoneDeviceList = "Headset";

            // The page opens and asks for the devices; the launch pad hands it the engine's answer.
            UserControlSettingsAudioViewModel page = OpenAudioPage();
            Assert.Equal(new[] { "Speakers", "Headset" }, page.Speakers.Select(d => d.DeviceName));
            Assert.Equal("Speakers", page.ActiveSpeaker.DeviceName);
            Assert.Equal("Headset", page.ActiveMicrophone.DeviceName);

            // Choosing the second speaker, Headset, at volume 30; SaveSettings must succeed and
            // the engine must answer the save with SUCCESS.
            page.ActiveSpeaker = page.Speakers[1];
            page.SpeakerVolume = 30;
            Assert.True(page.SaveSettings());
            Assert.Equal(ReturnCode.SUCCESS, (ReturnCode)client.Expect<SetAudioDevicesResponse>().statusCode);
            // A fresh page is opened below, so the second open reads the saved settings back
            // rather than this page's state.
            page.Unloaded();

            // Opened again: the headset is the speaker in use, first in the preference order, at
            // the volume set.
            UserControlSettingsAudioViewModel reopened = OpenAudioPage();
            Assert.Equal("Headset", reopened.ActiveSpeaker.DeviceName);
            Assert.Equal(30, reopened.SpeakerVolume);
            // The saved choice moves Headset to the front, reversing the configured order, while
            // the ringer stays on Speakers.
            Assert.Equal(new[] { "Headset", "Speakers" }, reopened.Speakers.Select(d => d.DeviceName));
            Assert.Equal("Speakers", reopened.ActiveRinger.DeviceName);
            reopened.Unloaded();
        }

        [Fact]
        public void CancelOnTheAudioPageGoesBackToTheSpeakerInUseWhenItOpenedAfterTheListIsRefreshed()
        {
            Configuration.Instance.AudioPlaybackDeviceList = "Speakers,Headset";
            Configuration.Instance.AudioMicrophoneDeviceList = "Headset";

            UserControlSettingsAudioViewModel page = OpenAudioPage();
            // The speaker in use at opening is recorded so the cancel can be checked against it.
            string opened = page.ActiveSpeaker.DeviceName;
            page.ActiveSpeaker = page.Speakers.First(d => d.DeviceName != opened);

            // A device plugged in meanwhile makes the page ask for the list again.
            client.Engine.RequestAudioDevices();
            Assert.True(page.UpdateDevices(client.Expect<GetAudioDevicesResponse>()));

            // Cancel must restore the speaker recorded at opening, not the one chosen, even though
            // the list was reloaded in between.
            Assert.True(page.CancelSettings());
            Assert.Equal(opened, page.ActiveSpeaker.DeviceName);
            page.Unloaded();
        }

        [Fact]
        public void DiagnosticLoggingTurnedOnLogsEverythingAndTurnedOffKeepsTheErrors()
        {
            // The diagnostic logging window's checkbox sets the manager's flag.
            Type manager = typeof(UserConfigManager).Assembly.GetType("dorlanix.Log.DiagnosticsLogManager");
            // The second argument lets Activator use a non-public constructor.
            object logging = Activator.CreateInstance(manager, true);
            PropertyInfo enabled = manager.GetProperty("EnableDiagnosticLogging");

            // Turning the flag on sets both the log file level and the stored diagnostics level to
            // DEBUG, and records the flag in the user configuration.
            enabled.SetValue(logging, true);
            Assert.Equal(MelvaTo.LEVEL.DEBUG, DorlaNixLogger.LogFileInstance.LogLevel);
            Assert.Equal("DEBUG", UserConfigManager.Diagnostics.LogLevel);
            Assert.True(UserConfigManager.Diagnostics.EnableDiagnosticLogging);

            // Turning it off drops both levels to ERROR and clears the selected log categories.
            enabled.SetValue(logging, false);
            Assert.Equal(MelvaTo.LEVEL.ERROR, DorlaNixLogger.LogFileInstance.LogLevel);
            Assert.Equal("ERROR", UserConfigManager.Diagnostics.LogLevel);
            Assert.Empty(DorlaNixLogger.SelectedLogCategories);
            Assert.False(UserConfigManager.Diagnostics.EnableDiagnosticLogging);
        }

        [Fact]
        public void AnEstablishedCallsStatisticsShowItsAudioFlowingUntilItIsHeld()
        {
            client.LogIn();
            // Sessions left over from earlier tests are ended first, so the call created below is
            // the only one.
            client.Engine.RequestSessionData();
            foreach (CallSessionInformation left in client.Expect<CallSessionInfoListResponse>().callList)
            {
                client.Engine.RequestEndSession(left.connectionId);
            }
            client.Engine.CreateAudioSession("5550177", new CreateSessionParameters());
            // The connection id is kept for the hold and the cleanup, and the EstablishedEvent is
            // awaited so the call is connected before metrics are requested.
            int call = client.Expect<SessionCreatedEvent>().connectionId;
            client.Expect<EstablishedEvent>();

            // As the statistics window subscribes, and as its audio page takes each report.
            const string metrics = "audioMediaMetrics/sessionMetrics | audioMediaMetrics/rxMetrics | audioMediaMetrics/txMetrics";
            client.Engine.RequestStartMetricMonitor(MetricSubFrequency.TYPE.FREQ_2SR, metrics);
            AudioStatistics statistics = new AudioStatistics();
            try
            {
                statistics.UpdateData(client.Expect<MediaMetricEvent>().audioMediaMetrics);
                statistics.UpdateData(client.Expect<MediaMetricEvent>().audioMediaMetrics);
                // With the call established, the statistics show traffic both ways, the received
                // codec as G.711MU at 20 msec, and good quality.
                Assert.Equal("Receiving", statistics.RxTrafficStr);
                Assert.Equal("and Transmitting", statistics.TxTrafficStr);
                Assert.Equal("G.711MU, 20 msec", statistics.CodecStringRx);
                Assert.Equal(AudioStatistics.QA_Status.GOOD, statistics.Quality);

                client.Engine.RequestSessionHold(call);
                MediaMetricEvent held;
                // Reports are fed until one shows the receive side IDLE after the hold; the loop
                // reads as many as that takes.
                do
                {
                    held = client.Expect<MediaMetricEvent>();
                    statistics.UpdateData(held.audioMediaMetrics);
                }
                while (held.audioMediaMetrics.rxMetrics.commonRxTx.mediaState != MediaStates.TYPE.IDLE);
                // One more report after the IDLE one, then the received traffic text must be empty
                // and the quality UNKNOWN.
                statistics.UpdateData(client.Expect<MediaMetricEvent>().audioMediaMetrics);
                Assert.Equal("", statistics.RxTrafficStr);
                Assert.Equal(AudioStatistics.QA_Status.UNKNOWN, statistics.Quality);
            }
            finally
            {
                // Being in finally, the monitor is stopped and the call ended even when an
                // assertion fails, so no call is left for later tests.
                client.Engine.RequestEndMetricMonitor(MetricSubFrequency.TYPE.FREQ_2SR, metrics);
                client.Engine.RequestEndSession(call);
            }
        }

        [Fact]
        public void TheDiscoveryWindowShowsThatDiscoveryFailedWhenNoServerAnswers()
        {
            UserConfigManager.AppData.RunWizard = false;
            // An empty server name, so no server answers the discovery.
            Discovery discovery = new Discovery(Configuration.Instance) { Server = "", Category = DiscoverCategory.ALL };
            WindowDiscoverViewModel window = new WindowDiscoverViewModel(discovery);

            window.Start();
            // ShowDiscoveryStatus turns true once discovery stops, and the checks after it need
            // that finished state.
            ClientSession.Wait(() => window.ShowDiscoveryStatus, "discovery stopped");

            // After a failure the window shows the failed message, no waiting message, and a Close
            // button, and its start command can run again.
            Assert.Equal("Discovery failed", window.DescriptionLabel);
            Assert.False(window.ShowWaitingMessage);
            Assert.False(window.IsInProgress);
            Assert.Equal("Close", window.ButtonLabel);
            Assert.True(window.StartCommand.CanExecute(null));
        }

        /// <summary>
        /// Loads a new page, which asks for the devices, then hands it the engine's
        /// GetAudioDevicesResponse as the launch pad would; UpdateDevices must accept it. Callers
        /// unload the page they get.
        /// </summary>
        private UserControlSettingsAudioViewModel OpenAudioPage()
        {
            UserControlSettingsAudioViewModel page = new UserControlSettingsAudioViewModel();
            page.Loaded();
            Assert.True(page.UpdateDevices(client.Expect<GetAudioDevicesResponse>()));
            return page;
        }
    }
}
