using System.Collections.Generic;

using AVCPanel.AVCInterface;
using Galdevia.UCA.SparkManager;

namespace AVCPanel
{
	/// <summary>
	/// Log categories; they can be passed by name in the categories array of InitializeLogging.
	/// </summary>
	public enum etAVCLogCat
	{
		UI,
		VIDEO,
		MESSAGING
	};

	/// <summary>
	/// Contract between the video panel and the media layer. Every request takes the connection id
	/// and conference id of the call it acts on.
	/// </summary>
	public interface IVideoManager
	{
		/// <summary>
		/// Raised with the connection and session ids and both audio and video mute flags.
		/// </summary>
		event MuteStateChangedEvent LocalMuteStateChanged;
		event MuteStateChangedEvent RemoteMuteStateChanged;
		/// <summary>
		/// Raised with the size of the video area as doubles, in WPF units.
		/// </summary>
		event WindowSizeEvent WindowSizeChanged;
		/// <summary>
		/// Raised with the new video resolution as integer width and height.
		/// </summary>
		event VideoResolutionChangedEvent LocalVideoSizeChanged;
		event VideoResolutionChangedEvent RemoteVideoSizeChanged;
		/// <summary>
		/// Reports whether the camera is in acquire mode and which camera is selected.
		/// </summary>
		event CameraSelectionChangedEvent CameraSelectionStateChanged;
		event SessionMediaVideoActivityChangedEvent SessionMediaVideoActivityChanged;
		event VideoSignalingIdleChangedEvent VideoSignalingIdleChanged;


		/// <summary>
		/// Whether the video layer has been set up.
		/// </summary>
		bool IsVideoInitialized
		{
			get;
		}

		/// <summary>
		/// Name of the camera now in use.
		/// </summary>
		string SelectedCameraName
		{
			get;
		}

		/// <summary>
		/// Initialize the internal logging mechanism.
		/// </summary>
		/// <param name="componentName">The component name.</param>
		/// <param name="filePrefix">The file prefix name.</param>
		/// <param name="filePath">The file path.</param>
		/// <param name="backupPath">The files are copied here when backed up.</param>
		/// <param name="level">The minimal level for a log to be written.</param>
		/// <param name="categories">The list of categories to enable logging for.</param>
		void InitializeLogging(string componentName, string filePrefix, string filePath, string backupPath, MelvaTo.LEVEL level, string[] categories);

		/// <summary>
		/// Initiate a video request to the dialed party.
		/// </summary>
		/// <param name="nConnectionId">The connection id number</param>
		/// <param name="nConferenceId">The conference id number</param>
		void StartVideoRequest(int nConnectionId, int nConferenceId);

		/// <summary>
		/// Send Video Mute request to the other party.
		/// </summary>
		/// <param name="nConnectionId">The connection id number</param>
		/// <param name="nConferenceId">The conference id number</param>
		void MuteVideoRequest(int nConnectionId, int nConferenceId);

		/// <summary>
		/// Send Video Unmute request to the other party.
		/// </summary>
		/// <param name="nConnectionId">The connection id number</param>
		/// <param name="nConferenceId">The conference id number</param>
		void UnMuteVideoRequest(int nConnectionId, int nConferenceId);

        /// <summary>
        /// Send Video Stop request to the other party.
        /// </summary>
        /// <param name="nConnectionId">The connection id number</param>
        /// <param name="nConferenceId">The conference id number</param>
        void StopVideoRequest(int nConnectionId, int nConferenceId);

		/// <summary>
		/// Modify bitrate parameter
		/// </summary>
		/// <param name="nBitRate">The new bit rate</param>
		void ModifyBitRate(uint nBitRate);

		/// <summary>
		/// Modify frame rate parameter.
		/// </summary>
		/// <param name="nFrameRate">The new frame rate</param>
		void ModifyFrameRate(uint nFrameRate);

	
		/// <summary>
		/// Moves the native video output to match the near (own camera) and far (other party)
		/// windows; call it again whenever either window moves or resizes.
		/// </summary>
		void UpdateVideoWindowPosition(VideoWindow near, VideoWindow far);

		/// <summary>
		/// Width and height of the whole video area.
		/// </summary>
		void UpdateWindowSize(double width, double height);

		/// <summary>
		/// Inform the system about screen saver state.
		/// </summary>
		/// <param name="bVideoActive">if True - the screen saver is active</param>
		void UpdateScreenSaverState(bool bVideoActive);

		/// <summary>
		/// Release the camera device.
		/// </summary>
		void ReleaseCamera();

		/// <summary>
		/// Acquire the camera device.
		/// </summary>
		/// <returns>true is operation succeeded</returns>
		bool AcquireCamera();

		/// <summary>
		/// is local video muted.
		/// </summary>
		/// <returns>true if mute</returns>
		bool IsLocalVideoMuted();

		/// <summary>
		/// Get whether the camera is connected or not
		/// </summary>
		/// <returns>true is camera connected</returns>
		bool IsCameraConnected();

		/// <summary>
		/// Get whether the camera is available or not
		/// </summary>
		/// <returns>true is camera is available</returns>
		bool IsCameraAvailable();

		/// <summary>
		/// Get a list of connected camera devices
		/// </summary>
		/// <returns>list of cameras</returns>
		Dictionary<string, string> GetAvailableCameras();

		/// <summary>
		/// Request to send key frame.
		/// </summary>
		void RequestSendVideoKeyFrame();

		/// <summary>
		/// Send a key frame.
		/// </summary>
		void SendVideoKeyFrame();

        /// <summary>
        /// dial string passed initializes a session and starts the dialing sequence
        /// </summary>
        /// <param name="sNumber">The number to dial</param>
        void DialString(string sNumber);

        /// <summary>
        /// hangup on all current calls
        /// </summary>
        void Hangup();
	}
}
