/*
 * Hosts the call's video in a single WPF window that keeps one live instance, created by Create
 * and looked up by GetInstance. Window_Loaded passes the native local and remote panel handles to
 * the engine and builds the video manager and view model, so UpdateFormSize and the sizing
 * handlers need it to have run first. While logged in, closing only hides the window, stops video
 * and releases the camera, and the instance stays alive for later calls. Window size follows the
 * video aspect ratio, and full screen saves the windowed geometry and restores it on exit. An
 * optional timer replaces the whole window when the monitor count changes and no call appearance
 * is active.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using dorlanix.Log;
using dorlanix.Controls;

using AVCPanel;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using System.Windows.Forms;
using System.Windows.Threading;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowVideo.xaml
    /// </summary>
    public partial class WindowVideo : Window
    {
        /* 
		 * Window message IDs 
		 */
        private const int WM_EXITSIZEMOVE = 0x232;
        private const int WM_SIZE = 0x0005;

        /// <summary>
        /// Hit-test code for the caption area; sent together with WM_NCLBUTTONDOWN it makes Windows
        /// start its own drag-move of the window from a click anywhere on the client area.
        /// </summary>
        public const int HT_CAPTION = 0x02;
        public const int WM_NCLBUTTONDOWN = 0xA1;

        /// <summary>
        /// Parameterless callback type used by both the shown and hidden notifications.
        /// </summary>
        public delegate void WindowStateEvent();

        /// <summary>
        /// The single live window; cleared in Window_Closed and replaced by the monitor-change
        /// timer, so callers should fetch it through GetInstance rather than keep a reference.
        /// </summary>
        private static WindowVideo instance;

        /// <summary>
        /// Backing flag for FullScreen; only the property setter should change it, because the
        /// setter also saves and restores geometry.
        /// </summary>
        private bool bFullScreen = false;
        /// <summary>
        /// Set when a caption drag starts so that the WM_EXITSIZEMOVE that ends the drag does not
        /// trigger a resize; WndProc clears it.
        /// </summary>
        private bool formMoved = false; 
        /// <summary>
        /// Invoked from Window_IsVisibleChanged when the window becomes Visible.
        /// </summary>
        private WindowStateEvent windowShownHandler = null;
        public event WindowStateEvent WindowShownEvent
        {
            add
            {
                // Lock-free subscribe: delegates are immutable, so each pass builds a new combined
                // delegate from a snapshot and swaps it in only if the field still holds that
                // snapshot; if another thread changed it meanwhile, CompareExchange returns the
                // newer value and the loop retries with it.
                WindowStateEvent current = windowShownHandler;
                WindowStateEvent comparand;

                do
                {
                    comparand = current;
                    current = System.Threading.Interlocked.CompareExchange(
                        ref windowShownHandler,
                        (WindowStateEvent)Delegate.Combine(comparand, value),
                        comparand);
                } while ((object)current != (object)comparand);
            }

            remove
            {
                // Same compare-and-swap retry as add, but removing the handler; removing a handler
                // that was never added leaves the list unchanged.
                WindowStateEvent current = windowShownHandler;
                WindowStateEvent comparand;

                do
                {
                    comparand = current;
                    current = System.Threading.Interlocked.CompareExchange(ref windowShownHandler, (WindowStateEvent)Delegate.Remove(comparand, value), comparand);
                } while ((object)current != (object)comparand);
            }
        }
        /// <summary>
        /// Invoked from Window_IsVisibleChanged when the window becomes Hidden, after full screen
        /// has been left.
        /// </summary>
        private WindowStateEvent windowHiddenHandler = null;
        public event WindowStateEvent WindowHiddenEvent
        {
            add
            {
                // Compare-and-swap retry loop, identical in shape to the shown-event accessor.
                WindowStateEvent current = windowHiddenHandler;
                WindowStateEvent comparand;

                do
                {
                    comparand = current;
                    current = System.Threading.Interlocked.CompareExchange(
                        ref windowHiddenHandler,
                        (WindowStateEvent)Delegate.Combine(comparand, value),
                        comparand);
                } while ((object)current != (object)comparand);
            }

            remove
            {
                // Compare-and-swap removal, retried until no other thread has changed the field in
                // between.
                WindowStateEvent current = windowHiddenHandler;
                WindowStateEvent comparand;

                do
                {
                    comparand = current;
                    current = System.Threading.Interlocked.CompareExchange(ref windowHiddenHandler, (WindowStateEvent)Delegate.Remove(comparand, value), comparand);
                } while ((object)current != (object)comparand);
            }
        }

        /// <summary>
        /// Win32 SendMessage, used only to post the caption click that starts a system drag-move.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Releases the mouse capture WPF holds during the click so the system move loop can take
        /// the mouse.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

    
        /// <summary>
        /// True when the user closed the window themselves; StopReleaseHideVideoWindow only hides
        /// and releases the camera while this is set.
        /// </summary>
        private bool bUserHiddenWindow = false;
        public bool UserHiddenWindow
        {
            get { return bUserHiddenWindow; }
            // Each assignment is also written to the launch pad's Spark configuration inside a
            // transaction, so the closed state is persisted even when the value does not change.
            set 
            { 
                bUserHiddenWindow = value;
                WindowLaunchPad.SparkConfig.BeginTransaction();
                WindowLaunchPad.SparkConfig.isVideoWindowClosed = value;
                WindowLaunchPad.SparkConfig.CommitTransaction();
            }
        }

        /// <summary>
        /// Created in Window_Loaded and set to null in Window_Closed; the public start, stop, mute
        /// and unmute methods become no-ops while it is null.
        /// </summary>
        private AVCPanel.IVideoManager videoMgr = null;
        public AVCPanel.IVideoManager VideoManager
        {
            get { return videoMgr; }
        }
        /// <summary>
        /// Also created in Window_Loaded and used as the DataContext; UpdateFormSize reads it
        /// without a null check, so it must not run before the window has loaded.
        /// </summary>
        private AVCPanel.VideoViewModel videoViewModel;
        /// <summary>
        /// The call appearance whose call data the private start, stop and mute helpers act on;
        /// while it is non-null the monitor-change timer will not rebuild the window.
        /// </summary>
        private UserControlCallAppearance activeAppr = null;
        public UserControlCallAppearance ActiveVideoCallAppearance
        {
            get { return activeAppr; }
            set { activeAppr = value; }
        }
        /// <summary>
        /// Static so a single timer survives the window being swapped for a new instance on a
        /// monitor change.
        /// </summary>
        private static DispatcherTimer checkMultiMonitorTimer = new DispatcherTimer();
        /// <summary>
        /// Monitor count last seen by Create or the timer; a tick rebuilds the window only when the
        /// current count differs from it.
        /// </summary>
        private static int numOfMonitors = 0;

        /// <summary>
        /// Window bounds saved on entering full screen; used to restore the window and, when
        /// closing while still in full screen, as the size that gets persisted.
        /// </summary>
        private Rect preFullScreenRect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Video control margin saved on entering full screen, because full screen replaces it with
        /// zero or letterbox margins.
        /// </summary>
        private Thickness preFullScreenMargin = new Thickness();

        public bool FullScreen
        {
            get { return bFullScreen; }
            set
            {
                // Returning early on an unchanged value matters: setting true twice would
                // otherwise overwrite the saved windowed bounds with full-screen ones.
                if (bFullScreen == value)
                    return;

                bFullScreen = value;
                if (bFullScreen)
                {
                    // Captured before any state change so restoring returns to the exact windowed
                    // position and size.
                    preFullScreenRect = new Rect(Left, Top, Width, Height);

                    /* make contents fullscreen */
                    Visibility visibility = System.Windows.Visibility.Collapsed;
                    // Collapsed rather than Hidden, so the title buttons, logo and call appearance
                    // give up their layout space and the video can take the whole client area.
                    TitleBarButtons.Visibility = visibility;
                    ImageLogo.Visibility = visibility; ; /* no splash logo either */
                    CallAppearance.Visibility = visibility;

                    // Drops to Normal first so the borderless style is applied to a restored
                    // window before it is maximized again; a maximized borderless topmost window
                    // covers the whole screen.
                    WindowState = System.Windows.WindowState.Normal;
                    WindowStyle = System.Windows.WindowStyle.None;
                    Topmost = true; /* make fill screen */
                    WindowState = System.Windows.WindowState.Maximized;

                    // Zero margin lets the video fill the window; UpdateFormSize may then replace
                    // it with letterbox margins based on the aspect ratio.
                    preFullScreenMargin = videoControl.Margin;
                    videoControl.Margin = new Thickness(0, 0, 0, 0);  /* fill screen */
                }
                else
                {
                    // Margin is restored before visibility and geometry change so the following
                    // UpdateFormSize measures the normal layout.
                    videoControl.Margin = preFullScreenMargin; /* restore margin */

                    /* restore contents */
                    Visibility visibility = System.Windows.Visibility.Visible;
                    ImageLogo.Visibility = visibility;

                    TitleBarButtons.Visibility = visibility;
                    CallAppearance.Visibility = visibility;

                    WindowState = System.Windows.WindowState.Normal;
                    // Topmost goes back to the user's always-on-top setting instead of false,
                    // because full screen forced it on.
                    Topmost = AlwaysOnTop;
                        
                    Left = preFullScreenRect.Left;
                    Top = preFullScreenRect.Top;
                    Width = preFullScreenRect.Width;
                    Height = preFullScreenRect.Height;
                }
                // Runs for both directions: in full screen it centres the video with margins, and
                // on exit it refits the window width to the aspect ratio.
                UpdateFormSize();
            }
        }

        /// <summary>
        /// Backed by the user video configuration, not by Topmost, so the preference is persisted
        /// and shared with the replacement window built on a monitor change.
        /// </summary>
        private bool AlwaysOnTop
        {
            get
            {
                return Config.UserConfigManager.Video.WindowAlwaysOnTop;
            }

            set
            {
                // The setter writes the config first and then reads it back, so Topmost and the
                // menu check mark always follow the stored value.
                Config.UserConfigManager.Video.WindowAlwaysOnTop = value;
                
                bool bAlwaysOnTop = Config.UserConfigManager.Video.WindowAlwaysOnTop;
                Topmost = bAlwaysOnTop;
                if (bAlwaysOnTop)
                {
                    MenuItemAlwaysOnTop.IsChecked = true;
                }
                else
                {
                    MenuItemAlwaysOnTop.IsChecked = false;
                }
            }
        }

        private DateTime timeStamp = DateTime.Now;
        /// <summary>
        /// Engine is resolved from the service locator when the window is constructed, so the
        /// locator must be set up before Create is called.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public WindowVideo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooked in Window_Loaded; it only reacts to the end of a move or resize loop and returns
        /// zero for every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            /* 
             * Recalculate video size at the end of window resizing or moving 
             */
            if (msg == WM_EXITSIZEMOVE)
            {
                // A loop started by a caption drag only moves the window, so the resize is
                // skipped; a border resize does refit the window to the aspect ratio.
                if (!this.formMoved)
                {
                    this.UpdateFormSize();
                }
                // Cleared on every loop end so the next user resize is not mistaken for a drag.
                this.formMoved = false;

                // Marks the message as handled, so WPF's own processing of it is skipped.
                handled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Create the Video window.
        /// </summary>
        /// <param name="owner">the windows that owns this window</param>
        /// <returns>Window object</returns>
        public static WindowVideo Create(Window owner)
        {
            // Only the first call builds the window; later calls return the existing instance and
            // ignore the owner argument.
            if (instance == null)
            {
                instance = new WindowVideo();
                instance.Owner = owner;
                // Default placement is just to the right of the owner and aligned with its top;
                // the saved position applied next may override it.
                instance.Left = owner.Left + owner.ActualWidth;
                instance.Top = owner.Top;

                // The window is not activated when it is shown, so focus stays on the owner.
                instance.ShowActivated = false;

                Utility.GetStartupPosition(instance, Config.UserConfigManager.Video.WindowPosition, System.Windows.WindowStartupLocation.Manual);
                // With no saved position, one is created holding the current default size so the
                // config always has a position object to update later.
                if (Config.UserConfigManager.Video.WindowPosition == null)
                {
                    Config.UserConfigManager.Video.WindowPosition = new Config.Position();
                    Config.UserConfigManager.Video.WindowPosition.Height = instance.Height;
                    Config.UserConfigManager.Video.WindowPosition.Width = instance.Width;
                }

                // Monitor polling is opt-in; the current count is captured before the timer starts
                // so the first tick only reacts to a real change.
                if (Config.UserConfigManager.Video.EnableMultiMonitorChangePolling)
                {
                    numOfMonitors = Screen.AllScreens.Length;
                    StartCheckMultiMonitorTimer();
                }
            }
            return instance;
        }

        /// <summary>
        /// Get Video Window instance.
        /// </summary>
        public static WindowVideo GetInstance()
        {
            return instance;
        }

        #region Keeping video working in a multi-monitor environment when a monitor is turned off.
        /// <summary>
        /// Start the multi monitor state check timer.
        /// </summary>
        private static void StartCheckMultiMonitorTimer()
        {
            // Adds the tick handler and starts the shared timer; the interval comes from the
            // config in seconds, for example a value of 5 polls every five seconds.
            checkMultiMonitorTimer.Tick += new EventHandler(checkMultiMonitorTimer_Tick);
            checkMultiMonitorTimer.Interval = TimeSpan.FromSeconds(Config.UserConfigManager.Video.MultiMonitorChangePollingTickDuration);
            checkMultiMonitorTimer.Start();
        }

        /// <summary>
        /// This event is fired when the multi monitor check timer is triggered.
        /// </summary>
        static void checkMultiMonitorTimer_Tick(object sender, EventArgs e)
        {
            // Rebuilds only when a window exists, no call appearance is active and the monitor
            // count has changed; for example going from two monitors to one with no active call
            // triggers a rebuild.
            if ((instance != null) && (instance.ActiveVideoCallAppearance == null) && (Screen.AllScreens.Length != numOfMonitors))
            {
                // Re-initialize video window due to a change in the number of monitors
                WindowVideo newWindowVideo = new WindowVideo();

                // New window inherits the old window properties
                newWindowVideo.Left = instance.Left;
                // Copies geometry, owner and flags; UserHiddenWindow and AlwaysOnTop go through
                // their setters, which also write the values to the configuration again.
                newWindowVideo.Top = instance.Top;
                newWindowVideo.Width = instance.Width;
                newWindowVideo.Height = instance.Height;
                newWindowVideo.Owner = instance.Owner;
                newWindowVideo.UserHiddenWindow = instance.UserHiddenWindow;
                newWindowVideo.AlwaysOnTop = instance.AlwaysOnTop;

                // Restart video, if video was running before
                if (instance.Visibility != Visibility.Visible)
                {
                    // The old window was not visible, so the new one is shown without acquiring
                    // the camera, only so that it loads, and is hidden right after.
                    newWindowVideo.ShowVideoWindow(false);
                    newWindowVideo.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The old window was visible: camera acquire is switched off and then
                    // requested again by showing the new window, so the camera moves to the new
                    // panels.
                    ServiceLocator.Current.GetInstance<IEngine>().RequestSetCameraAcquireMode(false);
                    newWindowVideo.ShowVideoWindow(true);
                }
                
                // Hide old window
                instance.Hide();
                // Swaps the singleton so GetInstance returns the new window; the old one is only
                // hidden, not closed.
                instance = newWindowVideo;
                // Stores the new count so later ticks wait for the next change.
                numOfMonitors = Screen.AllScreens.Length;

                // Logs that the window was rebuilt because the number of monitors changed.
                DorlaNixLogger.LoggerInstance.LogDebug("Video window has been re-initialized due to multi-monitor environment change");
            }
        }
        #endregion

        /// <summary>
        /// Delegate type used to marshal a mute change onto the UI thread.
        /// </summary>
        private delegate void MuteStateHandler(bool bl);

        /// <summary>
        /// This event is fired when the video window is resized (Usually after video window is resized to achieve optimal size)
        /// </summary>
        /// <param name="nWidth">The new actual width of the video panel</param>
        /// <param name="nHeight">The new actual height of the video panel</param>
        private void videoMgr_WindowSizeChanged(double nWidth, double nHeight)
        {
            // Raised by the video manager with the new panel size; the values are only logged,
            // since UpdateFormSize measures the controls itself.
            DorlaNixLogger.LoggerInstance.LogDebug("WindowSizeChanged, {0}x{1}, ]", nWidth, nHeight);

            // The event can come from a non-UI thread; Invoke blocks until the handler has run
            // again on the dispatcher thread, where CheckAccess then passes.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new AVCPanel.AVCInterface.WindowSizeEvent(videoMgr_WindowSizeChanged), nWidth, nHeight);
                return;
            }

            UpdateFormSize();
        }

        private delegate void UpdateFormSizeHandler();

        /// <summary>
        /// Video manager mutestate change handler for outgoing video audio mute state change
        /// </summary>
        /// <param name="nConnectionId"></param>
        /// <param name="nSessionId"></param>
        /// <param name="isMuted"></param>
        void VideoManagerInt_MuteStateChanged(int nConnectionId, int nSessionId, bool isMuted)
        {
            // Only isMuted is used; the connection and session IDs are ignored.
            DorlaNixLogger.LoggerInstance.LogDebug("MuteStateChanged, muted[{0}]", isMuted);

            // Unlike the size handler, this marshals with BeginInvoke and returns at once without
            // waiting for the button update.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new MuteStateHandler(SetVideoMuteState), isMuted);
                return;
            }

            SetVideoMuteState(isMuted);
        }

        /// <summary>
        /// Stop the video from AVC SDK.
        /// </summary>
        public void StopVideo(int nActiveConnectionId, int nActiveConferenceId)
        {
            // Asks the video manager to stop video for the given connection and conference; does
            // nothing when the manager does not exist.
            DorlaNixLogger.LoggerInstance.LogDebug("StopVideo");

            // Null before Window_Loaded succeeds and after Window_Closed, in which case the
            // request is dropped silently.
            if (videoMgr != null)
            {
                videoMgr.StopVideoRequest(nActiveConnectionId, nActiveConferenceId);
            }
        }

        /// <summary>
        /// Start the video from AVC SDK.
        /// </summary>
        public void StartVideo(int nActiveConnectionId, int nActiveConferenceId)
        {
            // Asks the video manager to start video for the given connection and conference, if
            // the manager exists.
            DorlaNixLogger.LoggerInstance.LogDebug("StartVideo({0},{1})", nActiveConnectionId, nActiveConferenceId);

            if (videoMgr != null)
            {
                videoMgr.StartVideoRequest(nActiveConnectionId, nActiveConferenceId);
            }
        }

        /// <summary>
        /// Mute the outgoing video
        /// </summary>
        public void MuteVideo(int nActiveConnectionId, int nActiveConferenceId)
        {
            // Asks the manager to mute outgoing video for the given connection and conference.
            DorlaNixLogger.LoggerInstance.LogDebug("MuteVideo({0},{1})", nActiveConnectionId, nActiveConferenceId);

            if (videoMgr != null)
            {
                videoMgr.MuteVideoRequest(nActiveConnectionId, nActiveConferenceId);
            }
        }

        /// <summary>
        /// Unmute the outgoing video
        /// </summary>
        public void UnMuteVideo(int nActiveConnectionId, int nActiveConferenceId)
        {
            // Unmute is requested only when a camera is connected; otherwise the call is dropped
            // with no feedback.
            DorlaNixLogger.LoggerInstance.LogDebug("UnMuteVideo({0},{1})", nActiveConnectionId, nActiveConferenceId);

            if (videoMgr != null)
            {
                if ((videoMgr.IsCameraConnected()))
                {
                    videoMgr.UnMuteVideoRequest(nActiveConnectionId, nActiveConferenceId);
                }
            }
        }

        /// <summary>
        /// Set the video window size to the size of the native video feed
        /// Additionally, resizes the form to trim the form to the size of
        /// the visible part of the video feed (does not include letterboxes)
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        private void SetFormSize(double nWidth, double nHeight)
        {
            // Chrome is the space around the video control; for example a 700x560 window holding a
            // 640x480 control gives 60x80, so a 1280x720 native size makes the window 1340x800.
            DorlaNixLogger.LoggerInstance.LogDebug("SetFormSize, nWidth[{0}], nHeight[{1}]", nWidth, nHeight);
            double wChrome = this.ActualWidth - videoControl.ActualWidth;
            Width = nWidth + wChrome;

            double hChrome = this.ActualHeight - videoControl.ActualHeight;
            Height = nHeight + hChrome;

            /* Make Sure FormSize is Updated */
            UpdateFormSize();
        }

        /// <summary>
        /// Update the Form size based on the size of the video playback panel
        /// </summary>
        private void UpdateFormSize()
        {
            // Logs the control size, then fits the window or margins to the aspect ratio, updates
            // the Optimize menu item and pushes the current sizes to the view model for
            // picture-in-picture layout.
            DorlaNixLogger.LoggerInstance.LogDebug("UpdateFormSize, videoControl.ActualWidth[{0}], videoControl.ActualHeight[{1}]", videoControl.ActualWidth, videoControl.ActualHeight); 

            /* Get the native aspect Ratio */
            double aspect = videoViewModel.AspectRatio;

            // The letterbox branch runs only in full screen without stretching; full screen with
            // stretching falls through to the normal branch.
            if (FullScreen == true && !Config.UserConfigManager.Video.StretchFullScreenVideo)
            {
                // In Full Screen mode, need to handle custom width and height calculations based on aspect ratio.
                if (this.ActualHeight > 0)
                {
                    // The ActualHeight check above keeps this division from dividing by zero
                    // before layout has run.
                    double screenRatio = this.ActualWidth / this.ActualHeight;

                    // Video narrower than the screen gets side margins; for example 1920x1080
                    // (ratio 1.78) with a 1.33 aspect gives a 1440-wide video and 240 on each
                    // side.
                    if (aspect < screenRatio)
                    {
                        double newVideoWidth = this.ActualHeight * aspect;
                        int margin = (int)((this.ActualWidth - newVideoWidth) / 2);
                        videoControl.Margin = new Thickness(margin, 0, margin, 0);
                    }
                    else if (aspect > 0)
                    {
                        // Video wider than or equal to the screen gets top and bottom margins; for
                        // example a 2.0 aspect on 1920x1080 gives a height of 960 and 60 above and
                        // below, and equal ratios give zero margins.
                        double newVideoHeight = this.ActualWidth / aspect;
                        int margin = (int)((this.ActualHeight - newVideoHeight) / 2);
                        videoControl.Margin = new Thickness(0, margin, 0, margin);
                    }
                }
            }
            else // Normal mode
            {
                // In windowed mode the height stays as the user left it and the width follows it;
                // for example a 480-high control at aspect 1.33 gives 640 plus chrome.
                double newVideoWidth = videoControl.ActualHeight * aspect;

                /* Set the window size according to the size of the video panel (adds back in the space for the title bar etc. */
                double wChrome = this.ActualWidth - videoControl.ActualWidth;

                Width = newVideoWidth + wChrome;
             }

            /* Update the Optimize menu item state */
            Size nativeSize = videoViewModel.NativeVideoWindowSize;
            // Optimize stays enabled while the control differs from the native video size in
            // either dimension, and is disabled once they match exactly.
            if (nativeSize.Width != videoControl.ActualWidth || nativeSize.Height != videoControl.ActualHeight)
            {
                /* Enable Optimize */
                MenuItemOptimize.IsEnabled = true;
            }
            else
            {
                /* Disable Optimize */
                MenuItemOptimize.IsEnabled = false;
            }

            DorlaNixLogger.LoggerInstance.LogDebug("UpdatePIPSizing(Before), localWindowWidth[{0}], localWindowHeight[{1}], remoteWindowWidth[{2}], remoteWindowHeight[{3}]", videoViewModel.LocalWindowWidth, videoViewModel.LocalWindowHeight, videoViewModel.RemoteWindowWidth, videoViewModel.RemoteWindowHeight);
            // The view model recomputes picture-in-picture sizes from the current control size;
            // the values before and after are logged.
            videoViewModel.UpdatePIPSizing(videoControl.ActualWidth, videoControl.ActualHeight);
            DorlaNixLogger.LoggerInstance.LogDebug("UpdatePIPSizing(After), localWindowWidth[{0}], localWindowHeight[{1}], remoteWindowWidth[{2}], remoteWindowHeight[{3}]", videoViewModel.LocalWindowWidth, videoViewModel.LocalWindowHeight, videoViewModel.RemoteWindowWidth, videoViewModel.RemoteWindowHeight);
            // Actual sizes of the control and both panel grids are copied into the view model
            // before ApplyPIPLocation, which places the picture-in-picture from them.
            videoViewModel.WindowActualHeight = videoControl.ActualHeight;
            videoViewModel.WindowActualWidth = videoControl.ActualWidth;
            videoViewModel.LocalWindowActualHeight = videoControl.LocalWindowGrid.ActualHeight;
            videoViewModel.LocalWindowActualWidth = videoControl.LocalWindowGrid.ActualWidth;
            videoViewModel.RemoteWindowActualHeight = videoControl.RemoteWindowGrid.ActualHeight;
            videoViewModel.RemoteWindowActualWidth = videoControl.RemoteWindowGrid.ActualWidth;
            videoViewModel.ApplyPIPLocation();
        }

        /// <summary>
        /// Escape only leaves full screen; in windowed mode it does nothing.
        /// </summary>
        public void ProcessEscapeKeyStroke()
        {
            if (FullScreen)
            {
                FullScreen = false;
            }
        }

        /// <summary>
        /// Marks the call as no longer accepting video before asking the manager to stop it;
        /// without an active appearance or call data nothing happens.
        /// </summary>
        private void StopVideo()
        {
            if ((null != activeAppr) && (activeAppr.GetCallData() != null))
            {
                Session.CallSessionData callData = activeAppr.GetCallData();
                callData.videoAccepted = false;
                StopVideo(callData.connectionId, callData.conferenceId);
            }
        }

        /// <summary>
        /// Starts video for the active appearance's call; nothing happens when there is no
        /// appearance or no call data.
        /// </summary>
        private void StartVideo()
        {
            if ((null != activeAppr) && (activeAppr.GetCallData() != null))
            {
                Session.CallSessionData callData = activeAppr.GetCallData();
                StartVideo(callData.connectionId, callData.conferenceId);
            }
        }

        /// <summary>
        /// Mutes outgoing video for the active call, if there is one.
        /// </summary>
        private void MuteVideo()
        {
            if ((null != activeAppr) && (activeAppr.GetCallData() != null))
            {
                Session.CallSessionData callData = activeAppr.GetCallData();
                MuteVideo(callData.connectionId, callData.conferenceId);
            }
        }

        /// <summary>
        /// Unmutes outgoing video for the active call, still subject to the camera-connected check
        /// in the public overload.
        /// </summary>
        private void UnMuteVideo()
        {
            if ((null != activeAppr) && (activeAppr.GetCallData() != null))
            {
                Session.CallSessionData callData = activeAppr.GetCallData();
                UnMuteVideo(callData.connectionId, callData.conferenceId);
            }
        }

        /// <summary>
        /// Event fired when the video window is loaded. Sets up video manager
        /// and message panel.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The EventArgs</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything in here is wrapped in one try block; on any exception it is only logged,
            // so the manager, view model or WndProc hook may stay unset and the window stays open.
            try
            {
                // Gives the engine both native panel handles as decimal strings; each rectangle
                // runs from 0 to 1 on both axes, so each video covers its whole panel, with local
                // at z-order 0 and remote at 1.
                SetVideoWindowRequest request = new SetVideoWindowRequest();
                request.localWindow = new VideoWindow();
                request.localWindow.handle = videoControl.LocalPanel.Handle.ToInt32().ToString();
                request.localWindow.zOrder = "0";
                request.localWindow.top = "0";
                request.localWindow.left = "0";
                request.localWindow.bottom = "1";
                request.localWindow.right = "1";
                request.remoteWindow = new VideoWindow();
                request.remoteWindow.handle = videoControl.RemotePanel.Handle.ToInt32().ToString();
                request.remoteWindow.zOrder = "1";
                request.remoteWindow.top = "0";
                request.remoteWindow.left = "0";
                request.remoteWindow.bottom = "1";
                request.remoteWindow.right = "1";
                engine.SendMessage(request);

                // The manager is created only after the window request has been sent, and uses the
                // same engine instance.
                videoMgr = new AVCPanel.VideoManager(engine);
                // Logging categories are a comma-separated config string; the level must name a
                // member of the logging enum exactly, or Enum.Parse throws and the catch below
                // stops the rest of loading.
                String[] sCategories = Config.UserConfigManager.Diagnostics.AVCSelectedCategories.Split(',');
                MelvaTo.LEVEL lg = (MelvaTo.LEVEL)
                  Enum.Parse(typeof(MelvaTo.LEVEL), Config.UserConfigManager.Diagnostics.AVCLogLevel);
                videoMgr.InitializeLogging("Galdevia.UCA.SparkManager", "onexcvideo", Utility.GetLogPath(),
                    Utility.GetLogBackupPath(), lg, sCategories);

                // The view model is set as the DataContext so the XAML bindings read its sizes and
                // texts.
                videoViewModel = new VideoViewModel();
                videoViewModel.VideoManager = videoMgr;
                this.DataContext = videoViewModel;

                // Localized status and tooltip texts are copied from resources into the view
                // model; FindResource throws if a key is missing, which would also stop loading.
                videoViewModel.FarEndMuteText = this.FindResource("String_LabelFarEndMuteText").ToString();
                videoViewModel.CameraNotSelectedText = this.FindResource("String_LabelCameraNotSelectedText").ToString();
                videoViewModel.CameraReconnectionAttemptText = this.FindResource("String_LabelCameraReconnectionAttemptText").ToString();
                videoViewModel.VideoResourceWaitingText = this.FindResource("String_LabelVideoWaiting").ToString();
                videoViewModel.VideoConnectionWaitingText = this.FindResource("String_LabelVideoConnecting").ToString();
                videoViewModel.VideoCameraAcquiringText = this.FindResource("String_LabelVideoCameraAcquire").ToString();
                videoViewModel.VideoPrimaryUIText = this.FindResource("String_LabelVideoActivateUI").ToString();

                videoViewModel.MutedTipText = this.FindResource("String_ButtonVideoMutedTip").ToString();
                videoViewModel.CameraDisconnectedTipText = this.FindResource("String_ButtonVideoCameraDCTip").ToString();
                videoViewModel.CameraNotSelectedTextTipText = this.FindResource("String_ButtonVideoCameraNotSelectedTip").ToString();

                // Both overlay texts start collapsed until the view model decides to show a
                // status.
                videoViewModel.RemoteVideoTextVisibility = Visibility.Collapsed;
                videoViewModel.LocalVideoTextVisibility = Visibility.Collapsed;

                // The hook can only be added here, once the window has a native handle; from now
                // on WndProc receives the end of each move or resize loop.
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                source.AddHook(new HwndSourceHook(WndProc));

                // Subscribed last, so size events arrive only after the view model that
                // UpdateFormSize needs has been set up.
                videoMgr.WindowSizeChanged += new AVCPanel.AVCInterface.WindowSizeEvent(videoMgr_WindowSizeChanged);

                DorlaNixLogger.LoggerInstance.LogDebug("Video window loaded");
            }
            catch (Exception ex)
            {
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }
        
        /// <summary>
        /// Event fired when the video window closes. Ends the video call and cleans up the video connection.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The EventArgs</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closes the statistics window as well, because it shows data for this video window.
            WindowStatistics winStatistic = WindowStatistics.GetInstance();
            if (winStatistic != null)
            {
                winStatistic.Close();
            }

            // Clearing the singleton lets the next Create build a fresh window.
            instance = null;
            if (videoMgr != null)
            {
                // A new delegate for the same method and target is equal to the subscribed one, so
                // this removes the earlier subscription.
                videoMgr.WindowSizeChanged -= new AVCPanel.AVCInterface.WindowSizeEvent(videoMgr_WindowSizeChanged);
            }
            videoMgr = null;
       }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens the help page for the video window.
                Help.Content.Open(Help.ID.Window_Video);
            }
            else if (e.Key == Key.Escape)
            {
                // Escape is routed through the same method the button path uses, so it only leaves
                // full screen.
                ProcessEscapeKeyStroke();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While logged in the close is cancelled and turned into hide, stop video and release
            // camera, so the window and its native panels stay alive for later calls.
            if (WindowLaunchPad.IsLoggedIn)
            {
                /* Main reason for closing video window is video has ended, about to end 
                 * or manually closed by user */
                e.Cancel = true;
                UserHiddenWindow = true;
                StopReleaseHideVideoWindow();
            }
            else
            {
                /* Logging out */
                Config.UserConfigManager.Video.WindowPosition = Utility.CreateStartupPosition(this);

                // On logout the position is saved; in full screen the saved windowed size is
                // stored instead of the screen-sized one.
                double height, width;
                if (FullScreen)
                {
                    width = preFullScreenRect.Width;
                    height = preFullScreenRect.Height;
                }
                else
                {
                    width = this.ActualWidth;
                    height = this.ActualHeight;
                }

                Config.UserConfigManager.Video.WindowPosition.Height = height;
                Config.UserConfigManager.Video.WindowPosition.Width = width;
            }

            // Runs in both branches, so the owner is always activated when this window is closing
            // or hiding.
            Utility.ActivateOwner(this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs once content has rendered and the real size is known, so the window can be
            // checked against the visible screens.
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starting a system drag: formMoved makes WndProc skip the resize at the end, and
            // releasing WPF's capture lets the caption message start the move loop.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.formMoved = true;
                ReleaseCapture();
                SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
                
            // When the button is reported released, full screen is left and the window is refitted
            // to the video aspect ratio.
            if (e.LeftButton == MouseButtonState.Released)
            {
                /* in normal mode, check if need to adjust size, not in FullScreen */
                ProcessEscapeKeyStroke();
                UpdateFormSize(); /* stretch to original video size */
            }
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only Hidden and Visible raise notifications; Collapsed raises neither.
            if (this.Visibility == Visibility.Hidden)
            {
                /* When hiding, exit FullScreen */
                FullScreen = false;
                // Full screen is left first so subscribers see the window already in windowed
                // mode.
                if ( windowHiddenHandler != null )
                    windowHiddenHandler();
            }
            else if (this.Visibility == Visibility.Visible)
            {
                if (windowShownHandler != null)
                    windowShownHandler();
            }
        }

        /// <summary>
        /// Sets the mute state of the locally generated video
        /// </summary>
        /// <param name="bMuted">If set to <c>true</c> then the locally generated video is muted.</param>
        public void SetVideoMuteState(bool bMuted)
        {
            // The button shows the action it will take next: the unmute style while muted and the
            // mute style while unmuted.
            if (bMuted == true)
            {
                ButtonMuteVideo.SetResourceReference(FrameworkElement.StyleProperty, "ButtonUnmuteVideoStyle");
            }
            else
            {
                ButtonMuteVideo.SetResourceReference(FrameworkElement.StyleProperty, "ButtonMuteVideoStyle");
            }

            /* Show Muted label if mute state */
            TextBlockMuted.Visibility = (bMuted) ? (System.Windows.Visibility.Visible) : (System.Windows.Visibility.Hidden);
        }

        /// <summary>
        /// Sets the state of the video button (play vs. stop)
        /// </summary>
        /// <param name="bStopped">When true, indicates that the video is stopped</param>
        public void SetVideoStoppedState(bool bStopped)
        {
            // While video is stopped the button offers start, and while running it offers stop.
            if (bStopped == true)
            {
                ButtonEndVideo.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStartVideoStyle");
            }
            else
            {
                ButtonEndVideo.SetResourceReference(FrameworkElement.StyleProperty, "ButtonStopVideoStyle");
            }
        }

        /// <summary>
        /// Enables/disables the video controls (end video and mute)
        /// </summary>
        /// <param name="bEnabled">When true, enables video controls</param>
        private void EnableVideoButtons(bool bEnabled)
        {
            // Disabling hides both buttons and the muted label; enabling shows the buttons but
            // leaves the label as it was.
            Visibility visibility = Visibility.Hidden;
            if (bEnabled == true)
            {
                visibility = Visibility.Visible;
            }
            else
            {
                /* Hide muted text when disabled state */
                TextBlockMuted.Visibility = System.Windows.Visibility.Hidden;
            }

            ButtonMuteVideo.Visibility = visibility;
            ButtonEndVideo.Visibility = visibility;
        }

        /// <summary>
        /// Shows the video window.
        /// </summary>
        /// <param name="bAcquireCamera">if set to <c>true</c> [acquire camera].</param>
        /// After the video windows is being allocated, use this routine to enable video display
        /// and request camera usage.
        public void ShowVideoWindow(bool bAcquireCamera)
        {
            // Does nothing when already visible, so a repeated call does not acquire the camera
            // again.
            if (this.Visibility != Visibility.Visible)
            {
                // A maximized window is shown and activated; otherwise it is restored to Normal
                // and shown without taking focus.
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    ShowActivated = true;
                }
                else {
                    ShowActivated = false;
                    WindowState = System.Windows.WindowState.Normal;
                }

                Show();

                // The camera is requested only after Show, once the panels are on screen.
                if (bAcquireCamera == true)
                {
                    engine.RequestSetCameraAcquireMode(true);
                }
            }
        }

        /// <summary>
        /// Stops the release hide video window.
        /// </summary>
        public void StopReleaseHideVideoWindow()
        {
            // Runs only when the user hid the window and it is not in full screen; if visible it
            // is hidden and video stopped, and the camera is released even if it was already
            // hidden.
            if (UserHiddenWindow && (!FullScreen))
            {
                if (this.Visibility == System.Windows.Visibility.Visible)
                { 
                    Hide();
                    StopVideo();
                }

                engine.RequestSetCameraAcquireMode(false);
            }
        }

        private void ManualClose()
        {
            // Same path as closing while logged in: mark as user-hidden, then hide, stop and
            // release.
            this.UserHiddenWindow = true;
            StopReleaseHideVideoWindow();
        }

        /// <summary>
        /// Resets the video window's position to its original position relative to the main window.
        /// </summary>
        public void ResetWindowPosition()
        {
            // Leaves full screen first so the restored geometry does not overwrite the position
            // set below.
            if (FullScreen)
            {
                FullScreen = false;
            }

            // Works on the static instance rather than this, placing it to the right of its owner
            // and aligned with the owner's top.
            instance.Left = instance.Owner.Left + instance.Owner.ActualWidth;
            instance.Top = instance.Owner.Top;
        }

        private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The close button hides instead of closing, through ManualClose.
            ManualClose();
        }

        /// <summary>
        /// Handles the Click event of the `ButtonMuteVideo` control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonMuteVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The manager's current mute state decides the direction, so the button always
            // toggles; the manager must exist at this point.
            if (videoMgr.IsLocalVideoMuted())
            {
                UnMuteVideo();
            }
            else
            {
                MuteVideo();
            }
        }

        /// <summary>
        /// Handles the Click event of the `ButtonEndVideo` control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonEndVideo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses the active appearance's state to choose between stopping and starting video; an
            // appearance must be set.
            if (activeAppr.IsActive())
            {
                StopVideo();
            }
            else
            {
                StartVideo();
            }
        }

        private void ButtonFullScreen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The warning appears only when entering full screen and while it is enabled; a true
            // result from the message box turns later warnings off.
            if (!FullScreen && Config.UserConfigManager.Video.ShowFullScreenWarning)
            {
                Config.UserConfigManager.Video.ShowFullScreenWarning = !WindowMessageBox.Show(this, this.FindResource("String_LabelVideoFullScreenWarnTitle").ToString(),
                                                                                                this.FindResource("String_LabelVideoFullScreenWarnMsg").ToString(),
                                                                                                this.FindResource("String_LabelVideoFullScreenChkBox").ToString(),
                                                                                                WindowMessageBox.MessageType.NOTIFY);
            }

            FullScreen = !FullScreen;
            // Focus goes to the window so that Window_KeyDown receives Escape and can leave full
            // screen.
            Keyboard.Focus(this); //To Help ESC Key Stroke Processing
        }

        private void ButtonMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the button's drop-down menu.
            Utility.ShowButtonMenu(ButtonMenu);
        }

        private void MenuItemStatistics_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reuses an open statistics window, or creates one owned by the launch pad and centred
            // on screen.
            WindowStatistics windowStatistic = WindowStatistics.GetInstance();
            if (windowStatistic == null)
            {
                windowStatistic = WindowStatistics.Create((WindowLaunchPad)dorlanix.WindowLaunchPad.GetInstance());
                windowStatistic.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            windowStatistic.Show();
        }

        private void MenuItemOptimize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (videoViewModel != null)
            {
                // Disabled at once because the form is about to match the native size;
                // UpdateFormSize enables it again if the sizes still differ afterwards.
                MenuItemOptimize.IsEnabled = false;
                Size nativeSize = videoViewModel.NativeVideoWindowSize;
                SetFormSize(nativeSize.Width, nativeSize.Height);
            }
        }

        private void MenuItemHelpContents_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the same help page as F1.
            Help.Content.Open(Help.ID.Window_Video);
        }

        private void MenuItemClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same hide-and-release path as the close button.
            ManualClose();
        }

        private void MenuItemAlwaysOnTop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The setter stores the toggled value in the config and updates Topmost and the check
            // mark from it.
            AlwaysOnTop = !AlwaysOnTop;
        }

    }

}
