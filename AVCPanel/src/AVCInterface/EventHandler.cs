/*
 * Declares the delegate signatures for video panel events: window and video resolution sizes, mute
 * state, camera selection and list changes, signaling idle reasons and per-connection video
 * activity.
 */
using Galdevia.UCA.SparkManager;
using System.Windows;

namespace AVCPanel.AVCInterface
{
	public delegate void WindowSizeEvent(double width, double height);
	public delegate void VideoResolutionChangedEvent(int width, int height);
	public delegate void MuteStateChangedEvent(int connectionId, int sessionId, bool isAudioMuted, bool isVideoMuted);
	public delegate void CameraSelectionChangedEvent(bool isAcquireCameraMode, string selectedCamera);
	public delegate void CameraListUpdatedEvent();
	public delegate void VideoSignalingIdleChangedEvent(int connectionId, VideoIdleReason.TYPE videoIdleReason);
	public delegate void SessionMediaVideoActivityChangedEvent(int connectionId, bool isVideoActive, bool isVideoLocalMuted, bool isVideoRemoteMuted);
}
