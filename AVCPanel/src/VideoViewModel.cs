/*
 * Drives a video panel that shows the far-end video with the local camera in a small
 * picture-in-picture (PIP) window while a video session is active, and shows the local camera
 * alone when no session is active. Assigning VideoManager subscribes the handlers to the manager's
 * events. Those events record source frame sizes, mute flags, camera state and session activity.
 * The activity handler moves itself onto the UI dispatcher, then switches between the full local
 * view and the remote view with PIP. Most setters raise change notifications for properties
 * derived from them, such as LocalWindowVisibility, which are computed from IsVideoActive,
 * IsCameraConnected, IsPIPVisible and the mute flags. Mouse commands drag the PIP by rewriting its
 * margin, and double clicks store the PIP visibility in Configuration.
 */
using System;
using System.Windows;
using System.Windows.Input;

using AVCPanel.ViewModel;
using AVCPanel.AVCInterface;
using System.Windows.Threading;
using CommonServiceLocator;

using Galdevia.UCA.SparkManager;
using Galdevia.UCA.Logger;
using System.Windows.Controls;
using System.Windows.Media;

namespace AVCPanel
{
    public partial class VideoViewModel : ViewModelBase
    {
        /// <summary>
        /// no incoming signal
        /// </summary>
        private const string sNO_VIDEO_SIGNAL = "No video signal";

        /// <summary>
        /// camera not selected
        /// </summary>
        private const string sNO_VIDEO_DETECTED = "No video detected";

        /// <summary>
        /// there is no primary registration
        /// </summary>
        private const string sNO_PRIMARY_UI = "Please activate UI to display video";

        /// <summary>
        /// video resources are starting
        /// </summary>
        private const string sVIDEO_RESOURCES_WAIT = "Please wait for the video resources to start";

        /// <summary>
        /// video resources are connecting
        /// </summary>
        private const string sVIDEO_CONNECTION_WAIT = "Please wait for the video resources to start";

        /// <summary>
        /// camera is acquiring
        /// </summary>
        private const string sVIDEO_CAMERA_ACQUIRE_WAIT = "Please wait for the video camera to be acquired";

        /// <summary>
        /// Tooltip text used by the camera-selection handler when a camera is present, through
        /// MutedTipText.
        /// </summary>
        private const string sMUTED_TIP_TEXT = "Video Muted";

        /// <summary>
        /// Tooltip used for both the disconnected and the not-selected camera cases, because the
        /// constructor assigns it to both tip properties.
        /// </summary>
        private const string sCAM_DISCONNECTED_TIP_TEXT = "Camera Disconnected";

        private enum DEFAULT_WINDOW_VALUES
        {
            WINDOW_HEIGHT = 200,
            WINDOW_WIDTH = 200,
            WINDOW_OFFSET_TOP = 100,
            WINDOW_OFFSET_LEFT = 200,
            WINDOW_PIP_OFFSET = 15
        }
        private const int nUI_FONT_SIZE_LARGE = 21;

        private const int nUI_FONT_SIZE_SMALL = 10;

        /// <summary>
        /// Fallback width/height ratio, 4:3, returned by AspectRatio when neither a source size nor
        /// a window size is positive.
        /// </summary>
        private const double DEFAULT_ASPECT_RATIO = 1.33333333;
        /// <summary>
        /// UpdatePIPSizing divides the container height by one of these ratios, so a larger ratio
        /// gives a smaller PIP. For a 660-pixel-high panel: large gives 200, medium 165, small 132.
        /// </summary>
        private const double PIP_LARGE_RATIO = 3.3;
        private const double PIP_MEDIUM_RATIO = 4;
        private const double PIP_SMALL_RATIO = 5;

        /// <summary>
        /// Uniform margin given to the PIP when it is first placed at the top-left for an active
        /// session.
        /// </summary>
        private const int nPIP_OFFSET = 10;


        /// <summary>
        /// Source of every video event handled here. Replaced only through the VideoManager setter,
        /// which moves the event subscriptions with it.
        /// </summary>
        private IVideoManager videoMgr;

        private bool farEndMuted;
        private bool showTextOnNearEnd;
        private bool isCameraConnected;
        private bool fullScreen;

        /// <summary>
        /// Written by the AspectRatio setter; the getter computes its value from the source and
        /// window sizes instead.
        /// </summary>
        private double aspectRatio;
        private double windowActualHeight;
        private double windowActualWidth;

        //ROI window
        private Visibility remoteWindowVisibility;
        /// <summary>
        /// NaN lets layout size the remote window; it is read as a fallback by AspectRatio.
        /// </summary>
        private double remoteWindowHeight;
        private double remoteWindowWidth;

        private double remoteWindowActualHeight;
        private double remoteWindowActualWidth;

        private double localWindowHeight;
        private double localWindowWidth;

        private double localWindowActualHeight;
        private double localWindowActualWidth;

        /// <summary>
        /// While a session is active, the left and top of this margin hold the PIP position.
        /// Dragging rewrites it, and it is zero when local video fills the panel.
        /// </summary>
        private Thickness localWindowMargin;
        private HorizontalAlignment localWindowHorizontalAlign;
        private VerticalAlignment localWindowVerticalAlign;

        private Visibility localVideoVisibility;
        private Visibility remoteVideoVisibility;
        private Visibility localVideoTextVisibility = Visibility.Collapsed;
        private Visibility remoteVideoTextVisibility = Visibility.Collapsed;
        /// <summary>
        /// Value of the configured preferred camera that means no camera has been chosen, which
        /// selects the "not selected" text instead of the reconnection text.
        /// </summary>
        private readonly string CAMERA_NONE = "NONE";

        private string localVideoText = "";
        private string remoteVideoText = "";
        private string callAppearanceMuteTipText = "";

        /// <summary>
        /// Last frame size reported for the far end. It starts at 176x144 until the manager sends a
        /// size. It is used for the native window size and the aspect ratio.
        /// </summary>
        private double remoteSrcWidth = 176;
        private double remoteSrcHeight = 144;

        /// <summary>
        /// Last frame size reported for the local camera, with the same 176x144 default. It sets
        /// the PIP's width/height proportion.
        /// </summary>
        private double localSrcWidth = 176;
        private double localSrcHeight = 144;

        /// <summary>
        /// Backing field for IsPIPVisible. It starts true so the local video shows before any
        /// session event arrives.
        /// </summary>
        private bool isLocalPIPVisible = true;

        private bool isVideoActive = false;
        private bool isLocalVideoMuted = false;
        
        /// <summary>
        /// buttons commands
        /// </summary>
        public ICommand AcquireCameraCommand { get; set; }
        /// <summary>
        /// Every mouse and double-click command below uses IsPIPMovable as its CanExecute, so they
        /// only take effect while a video session is active.
        /// </summary>
        public ICommand RemoteWindowDblClickCommand { get; set; }
        public ICommand PIPMouseDownCommand { get; set; }
        public ICommand PIPMouseMoveCommand { get; set; }
        public ICommand PIPMouseUpCommand { get; set; }
        public ICommand PIPMouseDblClickCommand { get; set; }

        /// <summary>
        /// Sets the default display texts, wires each command to its CanExecute predicate, and lays
        /// the panel out for local-only video. The remote window is collapsed. The local window has
        /// NaN size, zero margin and Stretch alignment, so it fills the area.
        /// </summary>
        public VideoViewModel()
        {
            CameraNotSelectedText = sNO_VIDEO_DETECTED;
            FarEndMuteText = sNO_VIDEO_SIGNAL;
            VideoResourceWaitingText = sVIDEO_RESOURCES_WAIT;
            VideoConnectionWaitingText = sVIDEO_CONNECTION_WAIT;
            VideoCameraAcquiringText = sVIDEO_CAMERA_ACQUIRE_WAIT;
            VideoPrimaryUIText = sNO_PRIMARY_UI;
            MutedTipText = sMUTED_TIP_TEXT;
            CameraDisconnectedTipText = sCAM_DISCONNECTED_TIP_TEXT;
            CameraNotSelectedTextTipText = sCAM_DISCONNECTED_TIP_TEXT;

            AcquireCameraCommand = new RelayCommand(IsAcquireCameraButtonVisible, AcquireCamera);
            PIPMouseDownCommand = new RelayCommand(IsPIPMovable, PIPMouseDown);
            PIPMouseMoveCommand = new RelayCommand(IsPIPMovable, PIPMouseMove);
            PIPMouseUpCommand = new RelayCommand(IsPIPMovable, PIPMouseUp);
            PIPMouseDblClickCommand = new RelayCommand(IsPIPMovable, PIPMouseDblClick);
            RemoteWindowDblClickCommand = new RelayCommand(IsPIPMovable,RemoteWindowDblClick);

            RemoteWindowVisibility = Visibility.Collapsed;
            RemoteWindowWidth = double.NaN;
            RemoteWindowHeight = double.NaN;

            IsPIPVisible = true;

            LocalWindowWidth = double.NaN;
            LocalWindowHeight = double.NaN;

            LocalWindowMargin = new Thickness(0);
            LocalWindowHorizontalAlign = HorizontalAlignment.Stretch;
            LocalWindowVerticalAlign = VerticalAlignment.Stretch;

        }

        /// <summary>
        /// Detaches every handler from the current manager, matching the subscriptions made by the
        /// VideoManager setter.
        /// </summary>
        ~VideoViewModel()
        {
            if (videoMgr != null)
            {
                videoMgr.LocalMuteStateChanged -= this.OnLocalMuteStateChanged;
                videoMgr.RemoteMuteStateChanged -= this.OnRemoteMuteStateChanged;
                videoMgr.SessionMediaVideoActivityChanged -= this.OnSessionMediaVideoActivityChanged;
                videoMgr.VideoSignalingIdleChanged -= this.OnVideoSignalingIdleChanged;
                videoMgr.CameraSelectionStateChanged -= this.OnCameraSelectionChanged;
                videoMgr.RemoteVideoSizeChanged -= this.OnRemoteVideoSizeChanged;
                videoMgr.LocalVideoSizeChanged -= this.OnLocalVideoSizeChanged;
            }
        }

        /// <summary>
        /// Sizes the PIP from the panel height and the configured PIP size, and keeps the local
        /// camera's proportions. The width argument is not read. It does nothing while no session
        /// is active, because local video then fills the panel. Example: height 500 with medium
        /// gives 125; width is 125 * 176/144 ≈ 152.8.
        /// </summary>
        public void UpdatePIPSizing(double width, double height)
        {
            if (IsVideoActive)
            {
                // Any value other than large, medium or small falls through to the small ratio.
                PIPWindowSize size = Configuration.Instance.VideoPIPWindowSize;
                double newHeight = localSrcHeight;  // default to regular size

                switch (size)
                {
                    case PIPWindowSize.large:
                        newHeight = height / PIP_LARGE_RATIO;
                        break;
                    case PIPWindowSize.medium:
                        newHeight = height / PIP_MEDIUM_RATIO;
                        break;
                    case PIPWindowSize.small:
                        newHeight = height / PIP_SMALL_RATIO;
                        break;
                    default:
                        newHeight = height / PIP_SMALL_RATIO;
                        break;
                }

                LocalWindowHeight = newHeight;
                // Derived from the stored height so the PIP matches the local source proportions;
                // it depends on localSrcHeight being non-zero.
                LocalWindowWidth = LocalWindowHeight * (localSrcWidth / localSrcHeight);                
            }
        }

        /// <summary>
        /// The setter unsubscribes every handler from the previous manager before subscribing to
        /// the new one, so a handler never runs twice for one event. The new value is dereferenced
        /// straight away, so a manager must be assigned before the handlers that call videoMgr can
        /// run.
        /// </summary>
        public IVideoManager VideoManager
        {
            get { return videoMgr; }
            set 
            {
                if (videoMgr != null)
                {
                    videoMgr.LocalMuteStateChanged -= this.OnLocalMuteStateChanged;
                    videoMgr.RemoteMuteStateChanged -= this.OnRemoteMuteStateChanged;
                    videoMgr.SessionMediaVideoActivityChanged -= this.OnSessionMediaVideoActivityChanged;
                    videoMgr.VideoSignalingIdleChanged -= this.OnVideoSignalingIdleChanged;
                    videoMgr.CameraSelectionStateChanged -= this.OnCameraSelectionChanged;
                    videoMgr.RemoteVideoSizeChanged -= this.OnRemoteVideoSizeChanged;
                    videoMgr.LocalVideoSizeChanged -= this.OnLocalVideoSizeChanged;
                }

                videoMgr = value;

                videoMgr.LocalMuteStateChanged += this.OnLocalMuteStateChanged;
                videoMgr.RemoteMuteStateChanged += this.OnRemoteMuteStateChanged;
                videoMgr.SessionMediaVideoActivityChanged += this.OnSessionMediaVideoActivityChanged;
                videoMgr.VideoSignalingIdleChanged += this.OnVideoSignalingIdleChanged;
                videoMgr.CameraSelectionStateChanged += this.OnCameraSelectionChanged;
                videoMgr.RemoteVideoSizeChanged += this.OnRemoteVideoSizeChanged;
                videoMgr.LocalVideoSizeChanged += this.OnLocalVideoSizeChanged;
            }
        }

        #region event handlers

        /// <summary>
        /// Stores the far-end frame size. It resizes the native window only when a session is
        /// active, because only then is the remote video the main view.
        /// </summary>
        void OnRemoteVideoSizeChanged(int width, int height)
        {
            remoteSrcWidth = width;
            remoteSrcHeight = height;

            if ( IsVideoActive )
                videoMgr.UpdateWindowSize(width, height);
        }

        /// <summary>
        /// Stores the local frame size. It resizes the native window only when no session is
        /// active, because local video is the main view only then; during a session it is just the
        /// PIP.
        /// </summary>
        void OnLocalVideoSizeChanged(int width, int height)
        {
            localSrcWidth = width;
            localSrcHeight = height;

            if ( !IsVideoActive )
                videoMgr.UpdateWindowSize(width, height);
        }

        /// <summary>
        /// Only the video flag is used; the audio flag and the IDs are ignored.
        /// </summary>
        void OnLocalMuteStateChanged(int nConnectionId, int nSessionId, bool bIsAudioMuted, bool bIsVideoMuted)
        {
            IsLocalVideoMuted = bIsVideoMuted;
        }

        /// <summary>
        /// Feeds FarEndMuted, which swaps the remote video for the "no signal" text.
        /// </summary>
        void OnRemoteMuteStateChanged(int nConnectionId, int nSessionId, bool bIsAudioMuted, bool bIsVideoMuted)
        {
            FarEndMuted = bIsVideoMuted;
        }

        /// <summary>
        /// Switches the panel layout when a session's video starts or stops, and updates both mute
        /// states.
        /// </summary>
        void OnSessionMediaVideoActivityChanged(int nConnectionId, bool bIsVideoActive,
            bool bIsVideoLocalMuted, bool bIsVideoRemoteMuted)
        {

            // Events can arrive off the UI thread. The call is re-posted synchronously to the
            // application dispatcher with the same arguments, and the return stops this call so
            // the state below is only changed on the UI thread.
            if(Application.Current.Dispatcher.CheckAccess() == false)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal
                    , new AVCPanel.AVCInterface.SessionMediaVideoActivityChangedEvent(this.OnSessionMediaVideoActivityChanged)
                    , nConnectionId
                    , new object[] 
                    { 
                        bIsVideoActive, 
                        bIsVideoLocalMuted, 
                        bIsVideoRemoteMuted,                 
                    });

                return;
            }

            // IsVideoActive is set first because the layout choices below and the derived
            // visibilities all read it.
            IsVideoActive = bIsVideoActive;
            IsLocalVideoMuted = bIsVideoLocalMuted;

            if (IsVideoActive)
            {
                RemoteWindowVisibility = Visibility.Visible;

                // The size is reset to NaN, which lets layout stretch the remote window. The
                // manager is then given the remote source size.
                RemoteWindowWidth = Double.NaN;
                RemoteWindowHeight = Double.NaN;

                // The configured PIP visibility decides how the PIP starts. Only startVisible
                // positions and shows it; the two invisible settings hide it. Any other value
                // leaves IsPIPVisible as it was.
                PIPWindowVisibility visibility = Configuration.Instance.VideoPIPVisibility;
                if (visibility == PIPWindowVisibility.startVisible)
                {
                    IsPIPVisible = true;

                   // The native window is sized to the far-end frame because the remote video is
                   // now the main view.
                   videoMgr.UpdateWindowSize(remoteSrcWidth, remoteSrcHeight);
                   
                    // Offsets the PIP from the top-left corner before the configured location is
                    // applied.
                    LocalWindowMargin = new Thickness(nPIP_OFFSET);
                    LocalWindowHorizontalAlign = HorizontalAlignment.Left;
                    LocalWindowVerticalAlign = VerticalAlignment.Top;

                    SetPIPLocation(Configuration.Instance.VideoPIPLocation);
                }
                else if (visibility == PIPWindowVisibility.alwaysInvisible ||
                         visibility == PIPWindowVisibility.startInvisible)
                {
                    IsPIPVisible = false;
                }
            }
            else
            {
                // Without session video the remote window is hidden and the local video returns to
                // filling the panel: zero margin, NaN size, Stretch alignment and the local source
                // size for the native window.
                RemoteWindowVisibility = Visibility.Collapsed;
                LocalWindowMargin = new Thickness(0);
                IsPIPVisible = true;

                LocalWindowWidth = Double.NaN;
                LocalWindowHeight = Double.NaN;
                LocalWindowHorizontalAlign = HorizontalAlignment.Stretch;
                LocalWindowVerticalAlign = VerticalAlignment.Stretch;

                videoMgr.UpdateWindowSize(localSrcWidth, localSrcHeight);
            }

            // Applied last, after the layout is settled, so the remote text or video visibility
            // reflects the session's far-end mute flag.
            FarEndMuted = bIsVideoRemoteMuted;
        }

        void OnVideoSignalingIdleChanged(int connectionId, VideoIdleReason.TYPE videoIdleReason)
        {
        }

        /// <summary>
        /// Decides what the local area shows from the camera state. A camera is treated as missing
        /// only when acquire mode is on and no camera name is given. The configured preferred
        /// camera then picks the text: a real preference gives the reconnection text and the
        /// disconnected tip, while "NONE" gives the not-selected text and tip.
        /// </summary>
        void OnCameraSelectionChanged(bool isAcquireCameraMode, string selectedCamera)
        {
            string preferredCamera = Configuration.Instance.VideoPreferredCamera;

            if (isAcquireCameraMode && string.IsNullOrEmpty(selectedCamera))
            {
                if( preferredCamera != CAMERA_NONE)
                {
                    LocalVideoText = this.CameraReconnectionAttemptText;
                    CallAppearanceMuteTipText = CameraDisconnectedTipText;
                }
                else if ( preferredCamera == CAMERA_NONE)
                {
                    LocalVideoText = this.CameraNotSelectedText;
                    CallAppearanceMuteTipText = CameraNotSelectedTextTipText;
                }

                // Showing the text hides the local video. Clearing IsCameraConnected also hides
                // the PIP during a session and lets the acquire button appear.
                ShowTextOnNearEnd = true;
                IsCameraConnected = false;
            }
            else
            {
                // A selected camera, or acquire mode being off, restores the live local video and
                // clears the overlay text.
                CallAppearanceMuteTipText = MutedTipText;
                LocalVideoText = "";
                ShowTextOnNearEnd = false;
                IsCameraConnected = true;
            }
        }

        #endregion

        #region
        /// <summary>
        /// Size of the stream that is currently the main view: the far end during a session,
        /// otherwise the local camera.
        /// </summary>
        public Size NativeVideoWindowSize
        {
            get
            {
                if (IsVideoActive)
                    return new Size(remoteSrcWidth, remoteSrcHeight);
                else
                    return new Size(localSrcWidth, localSrcHeight);
            }
        }
        #endregion
        #region properties

        /// <summary>
        /// The setter is private; the mute and activity handlers write it. A change toggles the
        /// remote text and remote video as opposites.
        /// </summary>
        public bool FarEndMuted
        {
            get { return farEndMuted; }
            private set
            {
                if (value != farEndMuted)
                {
                    farEndMuted = value;

                    RemoteVideoTextVisibility = this.farEndMuted ? Visibility.Visible : Visibility.Collapsed;
                    RemoteVideoVisibility = this.farEndMuted ? Visibility.Collapsed : Visibility.Visible;

                    // The text is set only when muting. Unmuting hides the text without clearing
                    // it.
                    if (farEndMuted)
                    {
                        RemoteVideoText = this.FarEndMuteText;
                    }

                    OnPropertyChanged("FarEndMuted");
                }
            }
        }

        /// <summary>
        /// The getter works out the ratio of the stream in the main view rather than returning the
        /// stored field. It uses the source frame size first, then the window size, then 4:3.
        /// Example: local 176x144 gives about 1.222.
        /// </summary>
        public double AspectRatio
        {
            get
            {
                if (IsVideoActive)
                {
                    if (remoteSrcHeight > 0)
                    {
                        return remoteSrcWidth / remoteSrcHeight;
                    }
                    else if (remoteWindowHeight > 0)
                    {
                        return remoteWindowWidth / remoteWindowHeight;;
                    }
                    else 
                    {
                        return DEFAULT_ASPECT_RATIO;
                    }
                }

                // support different local/remote aspect ratios
                if (localSrcHeight > 0)
                {
                    return localSrcWidth / localSrcHeight;
                }
                else if (localWindowHeight > 0)
                {
                    return localWindowWidth / localWindowHeight;;
                }
                else 
                {
                    return DEFAULT_ASPECT_RATIO;
                }                
            }
            set
            {
                if (!this.aspectRatio.Equals(value))
                {
                    this.aspectRatio = value;
                    this.OnPropertyChanged("AspectRatio");
                }
            }
        }

        /// <summary>
        /// A change also notifies LocalWindowVisibility and AcquireCameraButtonVisibility, which
        /// are computed from this flag.
        /// </summary>
        public bool IsCameraConnected
        {
            get { return this.isCameraConnected; }
            set 
            { 
                if (!this.isCameraConnected.Equals(value))
                {
                    this.isCameraConnected = value;
                    this.OnPropertyChanged("IsCameraConnected");

                    this.OnPropertyChanged("LocalWindowVisibility");
                    this.OnPropertyChanged("AcquireCameraButtonVisibility");
                }
            }
        }

        public bool FullScreen
        {
            get { return this.fullScreen; }
            set
            {
                if (!this.fullScreen.Equals(value))
                {
                    this.fullScreen = value;
                    this.OnPropertyChanged("FullScreen");
                }
            }
        }

        /// <summary>
        /// Has no equality check, so every assignment raises notifications. True shows the local
        /// text overlay and collapses the local video; false does the reverse.
        /// </summary>
        public bool ShowTextOnNearEnd
        {
            get { return this.showTextOnNearEnd; }
            set
            {
                    this.showTextOnNearEnd = value;

                    if (this.showTextOnNearEnd)
                    {
                        this.LocalVideoTextVisibility = Visibility.Visible;
                        this.LocalVideoVisibility = Visibility.Collapsed; 
}
                    else
                    {
                        this.LocalVideoTextVisibility = Visibility.Collapsed; 
                        this.LocalVideoVisibility = Visibility.Visible; 
                    }

                    this.OnPropertyChanged("ShowTextOnNearEnd");
                
            }
        }

        #endregion

        #region Start Camera Command
        /// <summary>
        /// CanExecute for AcquireCameraCommand. It is true only while the local area shows the
        /// reconnection text set by the camera-selection handler.
        /// </summary>
        public bool IsAcquireCameraButtonVisible(object param)
        {

            if (LocalVideoText == CameraReconnectionAttemptText)
                return true;

            return false;
        }

        /// <summary>
        /// Turns acquire mode off and then on again through the engine found via the service
        /// locator. The result is not read here; the camera-selection event reports the outcome.
        /// </summary>
        public void AcquireCamera(object param)
        {
            IEngine eng = ServiceLocator.Current.GetInstance<IEngine>();

            // do not handle errors or callback. the view, model will know about the state changes.
            eng.RequestSetCameraAcquireMode(false);
            eng.RequestSetCameraAcquireMode(true);
        }
        #endregion

        #region mouse down/up and move.
        /// <summary>
        /// Shared CanExecute for all PIP and remote-window mouse commands: true only during an
        /// active video session, when a PIP exists.
        /// </summary>
        public bool IsPIPMovable(object param)
        {
            return IsVideoActive;
        }

        /// <summary>
        /// Drag state. The flag is set on mouse down and cleared on mouse up. The click point is
        /// the mouse position at press time, and the click coordinates are the PIP's left/top
        /// margin at that moment, which mouse up compares against to see whether it moved.
        /// </summary>
        bool localPanel_dragStarted = false;
        System.Drawing.Point localPanel_ClickPoint = new System.Drawing.Point();
        System.Drawing.Point localPanel_ClickCoords = new System.Drawing.Point();

        public void PIPMouseDown(object param)
        {
            // Only Windows Forms mouse arguments are handled; any other parameter leaves the drag
            // state unchanged.
            System.Windows.Forms.MouseEventArgs evtData = param as System.Windows.Forms.MouseEventArgs;

            if (evtData != null)
            {
                localPanel_dragStarted = true;
                localPanel_ClickPoint = evtData.Location;
                localPanel_ClickCoords.X = (int)this.LocalWindowMargin.Left;
                localPanel_ClickCoords.Y = (int)this.LocalWindowMargin.Top;
            }
        }

        /// <summary>
        /// Moves the PIP by the mouse's offset from the press point, added to the current margin.
        /// Example: margin left 10, pressed at x=40, moved to x=47, gives left 17. Values are cast
        /// to int, and the right and bottom margins are set to zero.
        /// </summary>
        public void PIPMouseMove(object param)
        {
            System.Windows.Forms.MouseEventArgs evtData = param as System.Windows.Forms.MouseEventArgs;

            if (evtData != null )
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Hand;

                int localX;
                int localY;
                if (localPanel_dragStarted)
                {
                    localX = (int)this.LocalWindowMargin.Left + evtData.X - localPanel_ClickPoint.X;
                    localY = (int)this.LocalWindowMargin.Top + evtData.Y - localPanel_ClickPoint.Y;
                    this.LocalWindowMargin = new Thickness(localX, localY, 0, 0);
                }
            }
        }

        /// <summary>
        /// Stores the new PIP location only if the margin actually changed since mouse down, so a
        /// simple click does not rewrite it. The drag flag is cleared in every case.
        /// </summary>
        public void PIPMouseUp(object param)
        {
            if (localPanel_dragStarted)
            {
                if (LocalWindowMargin.Left != localPanel_ClickCoords.X || this.LocalWindowMargin.Top != localPanel_ClickCoords.Y)
                {
                    UpdatePIPLocationAfterMove();
                }
            }
            localPanel_dragStarted = false;
        }

        /// <summary>
        /// Double-clicking the PIP hides it and stores startInvisible inside a configuration
        /// transaction, so later sessions start with the PIP hidden.
        /// </summary>
        public void PIPMouseDblClick(object param)
        {
            Configuration.Instance.BeginTransaction();
            Configuration.Instance.VideoPIPVisibility = PIPWindowVisibility.startInvisible;
            Configuration.Instance.CommitTransaction();
            IsPIPVisible = false;
        }

        /// <summary>
        /// Double-clicking the remote window brings the PIP back and stores startVisible, which
        /// reverses the PIP double click.
        /// </summary>
        public void RemoteWindowDblClick(object param)
        {
            Configuration.Instance.BeginTransaction();
            Configuration.Instance.VideoPIPVisibility = PIPWindowVisibility.startVisible;
            Configuration.Instance.CommitTransaction();

            IsPIPVisible = true;
        }

        #endregion mouse down/up and move.
        
        #region
        public double WindowActualHeight
        {
            get { return this.windowActualHeight; }
            set
            {
                if (!this.windowActualHeight.Equals(value))
                {
                    this.windowActualHeight = value;
                    this.OnPropertyChanged("WindowActualHeight");
                }
            }
        }

        public double WindowActualWidth
        {
            get { return this.windowActualWidth  ; }
            set
            {
                if (!this.windowActualWidth.Equals(value))
                {
                    this.windowActualWidth = value;
                    this.OnPropertyChanged("WindowActualWidth");
                }
            }
        }

        public Visibility RemoteWindowVisibility
        {
            get { return this.remoteWindowVisibility; }
            set
            {
                if (!this.remoteWindowVisibility.Equals(value))
                {
                    this.remoteWindowVisibility = value;
                    this.OnPropertyChanged("RemoteWindowVisibility");
                }
            }
        }

        public double RemoteWindowHeight
        {
            get { return this.remoteWindowHeight; }
            set 
            { 
               if(!this.remoteWindowHeight.Equals(value))
               {
                   this.remoteWindowHeight = value;
                   this.OnPropertyChanged("RemoteWindowHeight");
               }
            }
        }

        public double RemoteWindowWidth
        {
            get { return this.remoteWindowWidth; }
            set 
            {
                if (!this.remoteWindowWidth.Equals(value))
                {
                    this.remoteWindowWidth = value;
                    this.OnPropertyChanged("RemoteWindowWidth");
                }
            }
        }

        public double RemoteWindowActualHeight
        {
            get { return this.remoteWindowActualHeight; }
            set
            {
                if (!this.remoteWindowActualHeight.Equals(value))
                {
                    this.remoteWindowActualHeight = value;
                    this.OnPropertyChanged("RemoteWindowActualHeight");
                }
            }
        }

        public double RemoteWindowActualWidth
        {
            get { return this.remoteWindowActualWidth; }
            set
            {
                if (!this.remoteWindowActualWidth.Equals(value))
                {
                    this.remoteWindowActualWidth = value;
                    this.OnPropertyChanged("RemoteWindowActualWidth");
                }
            }
        }

        /// <summary>
        /// A change also notifies LocalWindowVisibility, because during a session the local window
        /// is shown only while the PIP is visible.
        /// </summary>
        public bool IsPIPVisible
        {
            get { return isLocalPIPVisible  ; }
            set
            {
                if (!this.isLocalPIPVisible.Equals(value))
                {
                    this.isLocalPIPVisible = value;
                    this.OnPropertyChanged("IsPIPVisible");
                    this.OnPropertyChanged("LocalWindowVisibility");
                }
            }
        }

        public double LocalWindowHeight
        {
            get { return this.localWindowHeight; }
            set
            {
                if (!this.localWindowHeight.Equals(value))
                {
                    this.localWindowHeight = value;
                    this.OnPropertyChanged("LocalWindowHeight");
                }
            }
        }

        public double LocalWindowWidth
        {
            get { return this.localWindowWidth; }
            set
            {
                if (!this.localWindowWidth.Equals(value))
                {
                    this.localWindowWidth = value;
                    this.OnPropertyChanged("LocalWindowWidth");
                }
            }
        }

        public double LocalWindowActualHeight
        {
            get { return this.localWindowActualHeight; }
            set
            {
                if (!this.localWindowActualHeight.Equals(value))
                {
                    this.localWindowActualHeight = value;
                    this.OnPropertyChanged("LocalWindowActualHeight");
                }
            }
        }

        public double LocalWindowActualWidth
        {
            get { return this.localWindowActualWidth; }
            set
            {
                if (!this.localWindowActualWidth.Equals(value))
                {
                    this.localWindowActualWidth = value;
                    this.OnPropertyChanged("LocalWindowActualWidth");
                }
            }
        }

        public Thickness LocalWindowMargin
        {
            get { return this.localWindowMargin; }
            set
            {
                if (!this.localWindowMargin.Equals(value))
                {
                    this.localWindowMargin = value;
                    this.OnPropertyChanged("LocalWindowMargin");
                }
            }
        }

        public HorizontalAlignment LocalWindowHorizontalAlign
        {
            get { return this.localWindowHorizontalAlign; }
            set
            {
                if (!this.localWindowHorizontalAlign.Equals(value))
                {
                    this.localWindowHorizontalAlign = value;
                    this.OnPropertyChanged("LocalWindowHorizontalAlign");
                }
            }
        }

        public VerticalAlignment LocalWindowVerticalAlign
        {
            get { return this.localWindowVerticalAlign; }
            set
            {
                if (!this.localWindowVerticalAlign.Equals(value))
                {
                    this.localWindowVerticalAlign = value;
                    this.OnPropertyChanged("LocalWindowVerticalAlign");
                }
            }
        }

        public Visibility LocalVideoVisibility
        {
            get { return this.localVideoVisibility; }
            set
            {
                if (!this.localVideoVisibility.Equals(value))
                {
                    this.localVideoVisibility = value;
                    this.OnPropertyChanged("LocalVideoVisibility");
                }
            }
        }

        public Visibility RemoteVideoVisibility
        {
            get { return this.remoteVideoVisibility; }
            set
            {
                if (!this.remoteVideoVisibility.Equals(value))
                {
                    this.remoteVideoVisibility = value;
                    this.OnPropertyChanged("RemoteVideoVisibility");
                }
            }
        }

        public Visibility LocalVideoTextVisibility
        {
            get { return this.localVideoTextVisibility; }
            set
            {
                if (!this.localVideoTextVisibility.Equals(value))
                {
                    this.localVideoTextVisibility = value;
                    this.OnPropertyChanged("LocalVideoTextVisibility");
                }
            }
        }

        public Visibility RemoteVideoTextVisibility
        {
            get { return this.remoteVideoTextVisibility; }
            set
            {
                if (!this.remoteVideoTextVisibility.Equals(value))
                {
                    this.remoteVideoTextVisibility = value;
                    this.OnPropertyChanged("RemoteVideoTextVisibility");
                }
            }
        }

        /// <summary>
        /// Uses a string != test. A change also notifies AcquireCameraButtonVisibility, which
        /// compares this text to the reconnection text.
        /// </summary>
        public string LocalVideoText
        {
            get { return this.localVideoText; }
            set
            {
                if (this.localVideoText != value)
                {
                    this.localVideoText = value;
                    this.OnPropertyChanged("LocalVideoText");
                    this.OnPropertyChanged("AcquireCameraButtonVisibility");
                } 
            }
        }

        public string RemoteVideoText
        {
            get { return this.remoteVideoText; }
            set
            {
                if (!this.remoteVideoText.Equals(value))
                {
                    this.remoteVideoText = value;
                    this.OnPropertyChanged("RemoteVideoText");
                }
            }
        }

        public string CallAppearanceMuteTipText
        {
            get { return this.callAppearanceMuteTipText; }
            set
            {
                if (this.callAppearanceMuteTipText != value)
                {
                    this.callAppearanceMuteTipText = value;
                    this.OnPropertyChanged("CallAppearanceMuteTipText");
                }
            }
        }

        /// <summary>
        /// Has no equality check, so every assignment re-raises notifications for all the
        /// visibilities derived from session activity, including the remote and local video
        /// visibilities.
        /// </summary>
        public bool IsVideoActive
        {
            get { return this.isVideoActive; }
            set
            {
                this.isVideoActive = value;

                this.OnPropertyChanged("IsVideoActive");

                this.OnPropertyChanged("EndButtonVisibility");
                this.OnPropertyChanged("MutedTextVisibility");
                this.OnPropertyChanged("RemoteVideoVisibility");
                this.OnPropertyChanged("LocalVideoVisibility");
                this.OnPropertyChanged("LocalWindowVisibility");
            }
        }

        /// <summary>
        /// Also always notifies, refreshing the muted text and the mute/unmute button visibilities
        /// computed from this flag.
        /// </summary>
        public bool IsLocalVideoMuted
        {
            get { return this.isLocalVideoMuted; }
            set
            {
                this.isLocalVideoMuted = value;

                this.OnPropertyChanged("IsLocalVideoMuted");

                this.OnPropertyChanged("MutedTextVisibility");
                this.OnPropertyChanged("MuteButtonVisibility");
                this.OnPropertyChanged("UnmuteButtonVisibility");
            }
        }

        /// <summary>
        /// With no session the local video is the main view and is always visible. During a session
        /// it is the PIP, and it is collapsed if the camera is disconnected or the PIP is hidden.
        /// </summary>
        public Visibility LocalWindowVisibility
        {
            get
            {
                if (IsVideoActive)
                {
                    if (!IsCameraConnected || !IsPIPVisible)
                        return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Mute and unmute buttons are opposites. They use Hidden rather than Collapsed, so the
        /// button keeps its layout space.
        /// </summary>
        public Visibility MuteButtonVisibility
        {
            get
            {
                if (this.isLocalVideoMuted)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public Visibility UnmuteButtonVisibility
        {
            get
            {
                if (this.isLocalVideoMuted)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility EndButtonVisibility
        {
            get
            {
                if (this.isVideoActive)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// The muted notice shows only when a session is active and the local video is muted.
        /// </summary>
        public Visibility MutedTextVisibility
        {
            get
            {
                if (this.isVideoActive == false || this.isLocalVideoMuted == false)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Shown only when the camera is disconnected and the local area shows the reconnection
        /// text, matching the acquire command's CanExecute plus the connection check.
        /// </summary>
        public Visibility AcquireCameraButtonVisibility
        {
            get
            {
                if (!this.isCameraConnected && (LocalVideoText == CameraReconnectionAttemptText))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Not set in the constructor; the view must assign it for the reconnection text and the
        /// acquire button to work.
        /// </summary>
        public string CameraReconnectionAttemptText { get; set; }

        public string CameraNotSelectedText { get; set; }

        public string CameraNotSelectedTextTipText { get; set; }

        public string FarEndMuteText { get; set; }

        public string VideoResourceWaitingText { get; set; }

        public string VideoConnectionWaitingText { get; set; }

        public string VideoCameraAcquiringText { get; set; }

        public string VideoPrimaryUIText { get; set; }

        public string MutedTipText { get; set; }

        public string CameraDisconnectedTipText { get; set; }

        #endregion //properties
    }
}
