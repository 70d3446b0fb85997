/*
 * Checks that VideoManager turns requests and engine messages into its panel events and state.
 * NewManager records each event as a short string in one queue, in the order raised, and Next
 * takes them one at a time, so every test asserts the exact sequence. Engine messages are fed
 * straight into OnMessageReceived, as if the engine had sent them.
 */
using System.Collections.Concurrent;
using AVCPanel;
using Galdevia.UCA.SparkManager;
using Xunit;

namespace Engine.Tests
{
    public class VideoManagerTests
    {
        /// <summary>
        /// xUnit creates an instance for each test, so each test has its own queue.
        /// </summary>
        private readonly BlockingCollection<string> raised = new BlockingCollection<string>();

        private VideoManager NewManager()
        {
            VideoManager manager = new VideoManager(new APIInterface());
            // The remote-muted flag is left out of the recorded text, so the asserts can't see it.
            manager.SessionMediaVideoActivityChanged += (conn, active, localMuted, remoteMuted) => raised.Add($"activity {conn} {active} {localMuted}");
            // Records only the connection and the video flag of a mute change.
            manager.LocalMuteStateChanged += (conn, session, audio, video) => raised.Add($"mute {conn} {video}");
            manager.VideoSignalingIdleChanged += (conn, reason) => raised.Add($"idle {conn}");
            return manager;
        }

        private string Next()
        {
            string item;
            // The 5 s limit makes a missing event fail with a message instead of blocking the
            // test.
            Assert.True(raised.TryTake(out item, 5000), "no event from the video manager");
            return item;
        }

        [Fact]
        public void StartMuteAndStopActOnTheActiveCallAndComeBackAsPanelEvents()
        {
            VideoManager manager = NewManager();

            manager.StartVideoRequest(7, -1);
            Assert.Equal("activity 7 True False", Next());

            manager.MuteVideoRequest(7, -1);
            // A mute raises the mute change first and then the activity update that carries local
            // muted.
            Assert.Equal("mute 7 True", Next());
            Assert.Equal("activity 7 True True", Next());
            Assert.True(manager.IsLocalVideoMuted());

            manager.UnMuteVideoRequest(7, -1);
            Assert.Equal("mute 7 False", Next());
            Assert.Equal("activity 7 True False", Next());
            Assert.False(manager.IsLocalVideoMuted());

            manager.StopVideoRequest(7, -1);
            // Stopping reports the video inactive and then signaling idle, in that order.
            Assert.Equal("activity 7 False False", Next());
            Assert.Equal("idle 7", Next());
        }

        [Fact]
        public void SendOnlyVideoCountsAsInactiveUnlessBothSidesAreMuted()
        {
            VideoManager manager = NewManager();
            VideoInformation sendOnly = new VideoInformation { direction = MediaDirection.TYPE.SENDONLY };

            manager.OnMessageReceived(this, new ReceivedEventArgs(new SessionMediaVideoActivityEvent
            {
                connectionId = 3,
                videoActivityInfo = new[] { new VideoActivityInformation { videoActive = true, videoLocalMuted = true, videoRemoteMuted = false, videoInformation = sendOnly } }
            }));
            // Send-only video is reported inactive here even though videoActive is true, because
            // only the local side is muted.
            Assert.Equal("activity 3 False True", Next());

            manager.OnMessageReceived(this, new ReceivedEventArgs(new SessionMediaVideoActivityEvent
            {
                connectionId = 3,
                videoActivityInfo = new[] { new VideoActivityInformation { videoActive = true, videoLocalMuted = true, videoRemoteMuted = true, videoInformation = sendOnly } }
            }));
            // With both sides muted, the same send-only video is reported active.
            Assert.Equal("activity 3 True True", Next());
        }

        [Fact]
        public void CameraSelectionKeepsTheNameOnlyForARealCamera()
        {
            VideoManager manager = NewManager();

            manager.OnMessageReceived(this, new ReceivedEventArgs(new CameraSelectionChangeEvent { selectedCamera = "Front camera", acquireCameraMode = false }));
            Assert.True(manager.IsCameraConnected());
            Assert.Equal("Front camera", manager.SelectedCameraName);

            // "NONE" with acquire mode set leaves no camera connected and clears the name.
            manager.OnMessageReceived(this, new ReceivedEventArgs(new CameraSelectionChangeEvent { selectedCamera = "NONE", acquireCameraMode = true }));
            Assert.False(manager.IsCameraConnected());
            Assert.Null(manager.SelectedCameraName);
        }
    }
}
