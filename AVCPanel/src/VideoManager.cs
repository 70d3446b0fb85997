/*
 * Connects a video window to a messaging engine in both directions. Outgoing requests either call
 * the engine directly (start, pause, resume, stop video) or build a request object and pass it to
 * SendRequest, which hands it to the engine. Incoming engine messages arrive through
 * OnMessageReceived, which the constructor subscribes, and are sorted by type into the matching
 * public events. Along the way the class keeps the local mute flag, the camera-selected flag and
 * the selected camera name, so callers can query them later. InitializeLogging configures the
 * logger and then registers its settings with the engine.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using MelvaTo;
using AVCPanel;

namespace AVCPanel
{
    /// <summary>
    /// Adapted video manager API for the video window
    /// </summary>
    public sealed class VideoManager : AVCLogger, IVideoManager
    {
        /// <summary>
        /// Set once by the constructor. It is the source of every incoming message and the target
        /// of every outgoing request.
        /// </summary>
        private IEngine engine;

        /// <summary>
        /// Compared against the camera name in a CameraSelectionChangeEvent, so this name counts
        /// the same as a null or empty one.
        /// </summary>
        private readonly String CAMERA_NONE = "NONE";  //Value used by Spark Manager if no camera selected

        private bool m_bVideoInitialized = false;

        /// <summary>
        /// Written by two handlers, MuteStateEvent and SessionMediaVideoActivityEvent, so
        /// IsLocalVideoMuted reports whichever of those two arrived last.
        /// </summary>
        private bool m_bNearEndVideoMuted = false;

        /// <summary>
        /// Set only by CameraSelectionChangeEvent handling and read by IsCameraConnected.
        /// </summary>
        private bool m_bCameraSelected = false;

        /// <summary>
        /// Holds the screen-saver setting recorded when video became active, so
        /// UpdateScreenSaverState can put it back when video stops.
        /// </summary>
        private bool m_bScreenSaverEnabled = false;

        /// <summary>
        /// Returns true if video has been initialized
        /// </summary>
        public bool IsVideoInitialized
        {
            get { return m_bVideoInitialized; }
        }

        /// <summary>
        /// Null until a camera selection event names a real camera, and reset to null when the
        /// selection is cleared or is CAMERA_NONE.
        /// </summary>
        public string SelectedCameraName { get; private set; }

        #region Events

        /// <summary>
        /// Each event below uses explicit add/remove accessors over a private delegate field. That
        /// lets OnMessageReceived test the field for null and invoke it directly; handlers run on
        /// the thread that calls OnMessageReceived.
        /// </summary>
        private AVCInterface.MuteStateChangedEvent LocalMuteStateChangedDelegate;
        public event AVCInterface.MuteStateChangedEvent LocalMuteStateChanged
        {
            add { LocalMuteStateChangedDelegate += value; }
            remove { LocalMuteStateChangedDelegate -= value; }
        }

        private AVCInterface.MuteStateChangedEvent RemoteMuteStateChangedDelegate;
        public event AVCInterface.MuteStateChangedEvent RemoteMuteStateChanged
        {
            add { RemoteMuteStateChangedDelegate += value; }
            remove { RemoteMuteStateChangedDelegate -= value; }
        }
        
        private AVCInterface.VideoResolutionChangedEvent LocalVideoSizeChangedDelegate;
        public event AVCInterface.VideoResolutionChangedEvent LocalVideoSizeChanged
        {
            add { LocalVideoSizeChangedDelegate += value; }
            remove { LocalVideoSizeChangedDelegate -= value; }
        }

        private AVCInterface.VideoResolutionChangedEvent RemoteVideoSizeChangedDelegate;
        public event AVCInterface.VideoResolutionChangedEvent RemoteVideoSizeChanged
        {
            add { RemoteVideoSizeChangedDelegate += value; }
            remove { RemoteVideoSizeChangedDelegate -= value; }
        }

        private AVCInterface.WindowSizeEvent WindowSizeChangedDelegate;
        public event AVCInterface.WindowSizeEvent WindowSizeChanged
        {
            add { WindowSizeChangedDelegate += value; }
            remove { WindowSizeChangedDelegate -= value; }
        }

        private AVCInterface.CameraSelectionChangedEvent CameraSelectionStateChangedDelegate;
        public event AVCInterface.CameraSelectionChangedEvent CameraSelectionStateChanged
        {
            add { CameraSelectionStateChangedDelegate += value; }
            remove { CameraSelectionStateChangedDelegate -= value; }
        }

        private AVCInterface.SessionMediaVideoActivityChangedEvent SessionMediaVideoActivityChangedDelegate;
        public event AVCInterface.SessionMediaVideoActivityChangedEvent SessionMediaVideoActivityChanged
        {
            add { SessionMediaVideoActivityChangedDelegate += value; }
            remove { SessionMediaVideoActivityChangedDelegate -= value; }
        }

        private AVCInterface.VideoSignalingIdleChangedEvent VideoSignalingIdleChangedDelegate;
        public event AVCInterface.VideoSignalingIdleChangedEvent VideoSignalingIdleChanged
        {
            add { VideoSignalingIdleChangedDelegate += value; }
            remove { VideoSignalingIdleChangedDelegate -= value; }
        }
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// Subscribing here means engine messages start reaching OnMessageReceived as soon as the
        /// object exists. Because of this subscription, a null mgr makes the constructor throw.
        /// </summary>
        public VideoManager(IEngine mgr)
            : base(etAVCLogCat.MESSAGING)
        {
            engine = mgr;

            //Register for Signals from Engine
            engine.MessageReceived += this.OnMessageReceived;
        }

        ~VideoManager()
        {
            //Unregister for Signals from Engine
            engine.MessageReceived -= this.OnMessageReceived;
            ReleaseResources();
        }
        #endregion

        #region IVideoManager Implementation

        /// <summary>
        /// Sets every logger property first and calls Initialize last, then passes the resulting
        /// settings to the engine. Any exception is caught and only written to the console, and
        /// every step after the failing one is skipped.
        /// </summary>
        public void InitializeLogging(String componentName, String filePrefix, String filePath, String backupPath, MelvaTo.LEVEL level, String[] categories)
        {
            try
            {
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.ComponentTitle = componentName;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.IsHeaderLogged = true;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.IsThreadIdLogged = true;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.WriteStyle = MelvaTo.etLogWriteStyle.AppendToFile;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.UseLogRolling = true;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.LogRollMaximumFiles = 3;
                // This size limit is set on the Spark API logger instance, not on the MelvaTo
                // instance configured around it.
                Galdevia.UCA.Logger.SparkAPILogger<etSparkManagerLogCat>.LogFileInstance.FileSizeLimit = 1024 * 2;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.BackupPath = backupPath;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.IsHeaderLogged = false;
                //Set the logging level based on options...
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.LogLevel = level;
                // Clearing before adding means a repeat call replaces the category set instead of
                // adding to it.
                MelvaTo.Logger<etAVCLogCat>.SelectedLogCategories.Clear();
                foreach (string category in categories)
                {
                    // Empty entries are skipped. Any other entry must match an etAVCLogCat name
                    // exactly, because Enum.Parse throws on an unknown name. Example: categories
                    // {"MESSAGING", "Foo"} adds MESSAGING, throws on "Foo", and leaves FilePrefix,
                    // FilePath, Initialize and engine registration undone.
                    if (category != "")
                        MelvaTo.Logger<etAVCLogCat>.SelectedLogCategories.Add((etAVCLogCat)Enum.Parse(typeof(etAVCLogCat), category));
                }
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.FilePrefix = filePrefix;
                MelvaTo.Logger<etAVCLogCat>.LogFileInstance.FilePath = filePath;
                MelvaTo.Logger<etAVCLogCat>.Initialize();
                this.engine.RequestRegisterLogger(AVCLogger.LoggerInstance.GetLogSettings());
            }
            catch (Exception e)
            {
                System.Console.WriteLine("EXCEPTION " + e.Message);
            }
        }

        public void ReleaseResources()
        {

        }


        /// <summary>
        /// Only notifies subscribers of the new size; nothing is sent to the engine.
        /// </summary>
        public void UpdateWindowSize(double width, double height)
        {
            if (WindowSizeChangedDelegate != null)
                WindowSizeChangedDelegate(width, height);
        }

        /// <summary>
        /// Always asks for one send-and-receive stream in window 1 at 1280x720, with sessionId -1,
        /// whatever the window's real size. The -1 passed as the last argument is the same value
        /// given to the pause, resume and stop calls.
        /// </summary>
        public void StartVideoRequest(int nConnectionId, int nConferenceId)
        {
            LogDebug("StartVideoRequest(nConnectionId=" + nConnectionId + " nConferenceId=" + nConferenceId,"");
            VideoInformation mediaConfig = new VideoInformation
            {
                windowId = 1,
                sessionId = -1,
                direction = MediaDirection.TYPE.SENDRECV,
                size = new VideoSize() { width = 1280, height = 720 },
                groupId = 0,
                vasRank = 0
            };
            engine.StartVideo(new VideoInformation[] { mediaConfig }, nConnectionId, nConferenceId, -1);
        }

        public void MuteVideoRequest(int nConnectionId, int nConferenceId)
        {
            LogDebug("MuteVideoRequest(nConnectionId=" + nConnectionId + " nConferenceId=" + nConferenceId, "");
            // Muting pauses the engine's video for the connection rather than stopping it;
            // UnMuteVideoRequest resumes that same stream.
            engine.PauseVideo(nConnectionId, nConferenceId, -1);
        }

        public void UnMuteVideoRequest(int nConnectionId, int nConferenceId)
        {
            LogDebug("UnMuteVideoRequest(nConnectionId=" + nConnectionId + " nConferenceId=" + nConferenceId, "");
            engine.ResumeVideo(nConnectionId, nConferenceId, -1);
        }

        /// <summary>
        /// Calls StopVideo method in Spark Manager for the specified connection
        /// </summary>
        /// <param name="nConnectionId"></param>
        /// <param name="nConferenceId"></param>
        public void StopVideoRequest(int nConnectionId, int nConferenceId)
        {
            LogDebug("StopVideoRequest(nConnectionId=" + nConnectionId + " nConferenceId=" + nConferenceId,"");
            engine.StopVideo(nConnectionId, nConferenceId, -1);
        }

        /// <summary>
        /// Logs a requested change of the send/receive bandwidth
        /// </summary>
        /// <param name="nBitRate">new bitrate</param>
        public void ModifyBitRate(uint nBitRate)
        {
            LogDebug("ModifyBitRate " + nBitRate.ToString());
        }

        public void ModifyFrameRate(uint nFrameRate)
        {
            LogDebug("ModifyFrameRate " + nFrameRate.ToString());
        }

        public void RequestSendVideoKeyFrame()
        {
            LogDebug("RequestSendVideoKeyFrame");
            // The request carries no connection or session fields, so it goes to the engine with
            // default values.
            RequestSendVideoKeyFrameRequest request = new RequestSendVideoKeyFrameRequest();
            SendRequest(request);
        }

        public void SendVideoKeyFrame()
        {
            LogDebug("SendVideoKeyFrame");
            SendVideoKeyFrameRequest request = new SendVideoKeyFrameRequest();
            SendRequest(request);
        }

        /// <summary>
        /// Set the parameters of the near/remote video window - x,y coordinates, height and width
        /// The coordinates are relative to the video window, not the screen
        /// </summary>
        /// <param name="near">parameters for near video window</param>
        /// <param name="far">parameters for far video window</param>
        public void UpdateVideoWindowPosition(VideoWindow near, VideoWindow far)
        {
            LogDebug("UpdateVideoWindowPosition");
            // Both windows go in a single request, so updating only one still means sending the
            // current values for the other.
            SetVideoWindowRequest request = new SetVideoWindowRequest();
            request.localWindow = near;
            request.remoteWindow = far;
            SendRequest(request);
        }

        private void SetCamera(String sCamera)
        {
            LogDebug("SetCamera " + sCamera);
        }

        public void ReleaseCamera()
        {
            LogDebug("ReleaseCamera");
        }

        public bool AcquireCamera()
        {
            LogDebug("Acquiring Camera");
            return true;
        }

        public bool IsLocalVideoMuted()
        {
            return m_bNearEndVideoMuted;
        }

        public bool IsCameraConnected()
        {
            return m_bCameraSelected;
        }

        public bool IsCameraAvailable()
        {
            return false;
        }

        public Dictionary<String, String> GetAvailableCameras()
        {
            return null;
        }

        #endregion //IVideoManager Implementation

        #region Utility methods
        public void MakeSetMediaCapsRequest(MediaFormat[] formats)
        {

            // send message to engine for further processing
            SetMediaCapabilitiesRequest request = new SetMediaCapabilitiesRequest();
            // The array is passed as given, without copying, checking or filtering.
            request.mediaFormats = formats;
            SendRequest(request);
        }
        #endregion // Utility methods 

        #region Event Handling
        public void GetNativeWindowSize()
        {
            LogDebug("GetNativeWindowSize");
        }

        /// <summary>
        /// Dispatches on the runtime type of e.msg through an if/else chain. At most one branch
        /// runs, and message types not listed here are ignored without logging.
        /// </summary>
        public void OnMessageReceived(object sender, ReceivedEventArgs e)
        {
            // Local mute state change event - handle it here
            if (e.msg is MuteStateEvent)
            {
                LogDebug("Local Video Muted Event");
                MuteStateEvent videoMuteEvent = (MuteStateEvent)e.msg;
                // Mute events whose video flag is not set are dropped, so audio-only mute changes
                // never reach LocalMuteStateChanged.
                if (videoMuteEvent.videoMutedSpecified)
                {
                    //Send an event is this is the first mute event receive or the mute state changes
                    if ((videoMuteEvent.connectionId >= 0) || ((m_bNearEndVideoMuted != videoMuteEvent.videoMuted)))
                    {
                        LogNotice("Local Video Mute State Changed to: " + videoMuteEvent.videoMuted);
                        m_bNearEndVideoMuted = videoMuteEvent.videoMuted;
                        if (LocalMuteStateChangedDelegate != null)
                            LocalMuteStateChangedDelegate(videoMuteEvent.connectionId, videoMuteEvent.sessionId, videoMuteEvent.audioMuted, videoMuteEvent.videoMuted);
                    }
                }
            }
            // Remote mute state change event - handle it here
            else if (e.msg is SessionRemoteMuteEvent)
            {
                LogDebug("Remote Video Muted Event");
                SessionRemoteMuteEvent videoMuteEvent = (SessionRemoteMuteEvent)e.msg;
                // Unlike the local case, no state is stored here, so every event with the video
                // flag set is forwarded, including repeats and negative connection ids.
                if (videoMuteEvent.videoMutedSpecified)
                {
                    if (videoMuteEvent.connectionId < 0)
                        LogWarn("OnEventMessage() : SessionRemoteMuteEvent received from Spark without Connection Id - Valid only for Adaptor wide Mute");

                    //Send event regardless as connectionId has changed! NON or may have changed state!
                    LogNotice("Remote Video Mute State Changed to: " + videoMuteEvent.videoMuted);
                    if (RemoteMuteStateChangedDelegate != null)
                        RemoteMuteStateChangedDelegate(videoMuteEvent.connectionId, videoMuteEvent.sessionId, videoMuteEvent.audioMuted, videoMuteEvent.videoMuted);
                }


            }
            // Video state update event - handle it here
            else if (e.msg is SessionMediaVideoActivityEvent)
            {
                LogDebug("Session Media Video Activity Event");
                SessionMediaVideoActivityEvent mediaActivityEvent = (SessionMediaVideoActivityEvent)e.msg;
                // Only the first entry of videoActivityInfo is used; an empty array is logged as
                // an error and no event is raised.
                if (mediaActivityEvent.videoActivityInfo.Length > 0)
                {
                    VideoActivityInformation activityInfo = mediaActivityEvent.videoActivityInfo[0];

                    if (mediaActivityEvent.connectionId < 0)
                        LogWarn("OnEventMessage() : SessionMediaVideoActivityEvent received from Spark without Connection Id - Valid only for Adaptor wide Mute");

                    bool bLocalMute = activityInfo.videoLocalMuted;
                    bool bRemoteMute = activityInfo.videoRemoteMuted;
                    // Send-only video counts as active only when both sides are muted. Example:
                    // videoActive true, SENDONLY, local muted, remote not muted gives false; the
                    // same values with SENDRECV give true whatever the mute flags are.
                    bool bVideoActive = activityInfo.videoActive && ((activityInfo.videoInformation.direction != MediaDirection.TYPE.SENDONLY) || (bLocalMute && bRemoteMute));
                    LogNotice("Call Video Activity Change (Session Media Video Activity Event). VideoActive: " + bVideoActive + " local mute: " + bLocalMute + " remote mute: " + bRemoteMute);

                    //Keep track of local mute state always based on SessionMediaVideoActivityEvent
                    m_bNearEndVideoMuted = bLocalMute;

                    if (SessionMediaVideoActivityChangedDelegate != null)
                        SessionMediaVideoActivityChangedDelegate(mediaActivityEvent.connectionId, bVideoActive, bLocalMute, bRemoteMute);
                }
                else
                    LogError("SessionMediaVideoActivityEvent: Video activity info is empty. Ignore...");
            }
            // Video stopped event - handle it here                   
            else if (e.msg is VideoSignalingIdleEvent)
            {
                LogDebug("Video Signaling Idle Event");
                VideoSignalingIdleEvent mediaIdleEvent = (VideoSignalingIdleEvent)e.msg;

                // A negative id is only logged; the idle event is still forwarded with that id and
                // the reason.
                if (mediaIdleEvent.connectionId < 0)
                    LogWarn("OnEventMessage() : VideoSignalingIdleEvent received from Spark without Connection Id - Valid only for Adaptor wide Mute");

                LogNotice("Video Stopped (Signal Idle) reason : " + mediaIdleEvent.videoidleReason);
                if (VideoSignalingIdleChangedDelegate != null)
                    VideoSignalingIdleChangedDelegate(mediaIdleEvent.connectionId, mediaIdleEvent.videoidleReason);
            }
            // Video resolution change event - handle it here
            else if (e.msg is VideoResolutionChangeEvent)
            {
                VideoResolutionChangeEvent resolutionMessage = (VideoResolutionChangeEvent)e.msg;
                // isRemote chooses which event fires. Subscribers get width before height, and the
                // log line is written only when a subscriber exists.
                if (resolutionMessage.isRemote)
                {
                    if (RemoteVideoSizeChangedDelegate != null)
                    {
                        RemoteVideoSizeChangedDelegate(resolutionMessage.width, resolutionMessage.height);
                        LogDebug("RemoteVideoSizeChanged, height[{0}], width[{1}]", resolutionMessage.height, resolutionMessage.width);
                    }
                }
                else
                {
                    if (LocalVideoSizeChangedDelegate != null)
                    {
                        LocalVideoSizeChangedDelegate(resolutionMessage.width, resolutionMessage.height);
                        LogDebug("LocalVideoSizeChanged, height[{0}], width[{1}]", resolutionMessage.height, resolutionMessage.width);
                    }
                }
            }
            // Camera selection change event - handle it here
            else if (e.msg is CameraSelectionChangeEvent)
            {
                LogDebug("Camera Selection Change Event");
                CameraSelectionChangeEvent cameraEvent = (CameraSelectionChangeEvent)e.msg;
                // Null, empty and CAMERA_NONE all clear the selection. Example: selectedCamera
                // "NONE" sets the flag false and the name null, yet subscribers still receive the
                // raw string "NONE".
                if (!String.IsNullOrEmpty(cameraEvent.selectedCamera) && (cameraEvent.selectedCamera != CAMERA_NONE))
                {
                    m_bCameraSelected = true;
                    SelectedCameraName = cameraEvent.selectedCamera;
                }
                else
                {
                    m_bCameraSelected = false;
                    SelectedCameraName = null;
                }
                LogNotice("Camera Changed (Selection change) Event : acquireCameraMode is " + cameraEvent.acquireCameraMode + " and selectedCamera is " + cameraEvent.selectedCamera);
                if (CameraSelectionStateChangedDelegate != null)
                    CameraSelectionStateChangedDelegate(cameraEvent.acquireCameraMode, cameraEvent.selectedCamera);
            }
        }
        #endregion

        #region local methods
        /// <summary>
        /// A negative connection id only triggers a warning; the request is still sent, always with
        /// a single VIDEO media type.
        /// </summary>
        private void SendSessionMediaActionRequest(int nConnectionId, int nConferenceId, MediaAction.TYPE action)
        {
            if (nConnectionId < 0)
                LogWarn("SendSessionMediaActionRequest(Action=" + action.ToString() +") No Valid Connection Id Specified");

            SessionMediaActionRequest request = new SessionMediaActionRequest();
            request.connectionId = nConnectionId;
            request.conferenceId = nConferenceId;
            request.action = action;
            request.mediaType = new MediaType.TYPE[1];
            request.mediaType[0] = MediaType.TYPE.VIDEO;
            SendRequest(request);
        }

        private void GetCameraInfo()
        {
            GetVideoCameraInfoRequest request = new GetVideoCameraInfoRequest();
            SendRequest(request);
        }

        /// <summary>
        /// Without an engine the request is dropped silently; nothing is logged and no exception is
        /// thrown.
        /// </summary>
        private void SendRequest(BaseRequest request)
        {
            if (engine != null)
                engine.SendMessage(request);
        }

        /// <summary>
        /// Calls are expected to alternate true, then false. Passing true saves the current
        /// screen-saver setting before turning it off, so a second true in a row would save the
        /// disabled state, and the next false would leave the screen saver off.
        /// </summary>
        public void UpdateScreenSaverState(bool bVideoActive)
        {
            if (bVideoActive)
            {
                m_bScreenSaverEnabled = AVCUtil.IsScreenSaverSet();
                AVCUtil.SetScreenSaverEnabled(false);
                AVCUtil.SetBlockPowerSaveMode(true);
            }
            else
            {
                AVCUtil.SetScreenSaverEnabled(m_bScreenSaverEnabled);
                AVCUtil.SetBlockPowerSaveMode(false);
            }

        }
        #endregion

        #region Dialer

        /// <summary>
        /// The number is sent unchanged as the remote address, and the session is always created as
        /// audio-only.
        /// </summary>
        public void DialString(String sNumber)
        {
            CreateSessionRequest request = new CreateSessionRequest();
            request.remoteAddress = sNumber;
            request.mediaType = MediaType.TYPE.AUDIO;
            request.targetId = MsgId.Auto;

            // send request to engine for further processing
            SendRequest(request);
        }

        public void Hangup()
        {
        }

        #endregion
    }
}
