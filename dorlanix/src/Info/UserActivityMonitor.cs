using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Microsoft.Win32;
using dorlanix.Log;

// The presence service details information about user availability. Therefore the information
// about idle/not-idle state of a user needs to be available. The following state, describing when
// a user is to be considered idle, only makes use of mouse and keyboard events in the Windows
// desktop environment. An active call state (between active and completed) falsifies an idle state
// and parks the idle timeout, which then restarts when the call is removed.

namespace dorlanix.Info
{
    public class UserIdleStateChangedEventArgs : EventArgs
    {
        public UserIdleStateChangedEventArgs(bool userIdle)
        {
            UserIdle = userIdle;
        }

        public bool UserIdle { get; set; }
    }

    /// <summary>
    /// Single shared instance; listeners hear of idle state only when it flips.
    /// </summary>
    public class UserActivityMonitor
    {
        private static readonly UserActivityMonitor instance = new UserActivityMonitor();

        public event EventHandler<UserIdleStateChangedEventArgs> UserIdleStateChanged;

        /// <summary>
        /// In minutes, compared against whole minutes elapsed.
        /// </summary>
        public int UserIdleTimeout { get; set; }

        private UserActivityMonitor()
        {
            this.idleTimerEnabled = false;
            this.pollTimer = null;
            // GetLastInputInfo requires cbSize to hold the structure size before the call.
            this.lastInputBuffer.cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO));
            this.UserIdleTimeout = 10; // minutes
            this.callStateActive = false;
            // Idle time counts from startup at the earliest, even without input since then.
            this.lastCallTime = Environment.TickCount;
            this.sessionLocked = false;
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
            this.userIdle = false;
        }

        public static UserActivityMonitor Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Calling again has no effect; the timer is built once and polls every second.
        /// </summary>
        public void EnableUserIdleTimer()
        {
            if (!this.idleTimerEnabled)
            {
                if (this.pollTimer == null)
                {
                    this.pollTimer = new DispatcherTimer();
                    this.pollTimer.Tick += new EventHandler(pollTimer_Tick);
                    this.pollTimer.Interval = new TimeSpan(0, 0, 1);
                }
                this.pollTimer.Start();
                this.idleTimerEnabled = true;
            }
        }

        /// <summary>
        /// Re-evaluates on stop, so a disabled timer reports non-idle unless the session is locked.
        /// </summary>
        public void DisableUserIdleTimer()
        {
            if (this.idleTimerEnabled)
            {
                if (this.pollTimer != null)
                {
                    this.pollTimer.Stop();
                }
                this.idleTimerEnabled = false;
                UpdateUserIdleState();
            }
        }

        /// <summary>
        /// Only transitions act; ending a call stamps lastCallTime so the idle countdown restarts
        /// from the call's end.
        /// </summary>
        public void SetCallStateActive(bool active)
        {
            if (active != this.callStateActive)
            {
                if (!active)
                {
                    this.lastCallTime = Environment.TickCount;
                }
                this.callStateActive = active;
                UpdateUserIdleState();
            }
        }

        private void UpdateUserIdleState()
        {
            // Precedence: active call, then locked session, then disabled timer, then input time.
            bool state = true;

            // Always consider being non-idle when there is an active call on the line.
            // This is correct in most cases, but incorrect when a call is on hold.
            if (this.callStateActive)
            {
                state = false;
            }
            // The logout process puts the user's desktop into a locked state and
            // the User Activity Monitor needs to consider the user being idle.
            else if (this.sessionLocked)
            {
                state = true;
            }
            // The idle timer is disabled when the user is not signed in.
            else if (!this.idleTimerEnabled)
            {
                state = false;
            }
            // The idle state is soley determined by comparing the time since the last
            // user input (mouse and keyboard events inside Windows desktop) with the
            // most recent call state change to be non-active.
            else
            {
                if (!GetLastInputInfo(ref this.lastInputBuffer))
                {
                    DorlaNixLogger.LoggerInstance.LogDebug("UserActivityMonitor::UpdateUserIdleState: GetLastInputInfo error {0}",
                        Marshal.GetLastWin32Error());
                    // On failure the previous state stands and no event is raised.
                    return;
                }
                // Both values are tick counts in milliseconds; the later of last input and last
                // call end starts the idle period. Integer division floors: with timeout 10,
                // 599999 ms gives 9 (not idle), 600000 ms gives 10 (idle).
                int now = Environment.TickCount;
                int sinceActivity = unchecked(Math.Min(now - this.lastCallTime, now - (int)this.lastInputBuffer.dwTime));
                int idle = sinceActivity / 60000;
                state = (idle >= this.UserIdleTimeout);
            }

            // Raised only on change, so repeated ticks in the same state stay silent.
            if(state != this.userIdle)
            {
                this.userIdle = state;
                OnUserIdleStateChanged(new UserIdleStateChangedEventArgs(this.userIdle));
            }
        }

        private void OnUserIdleStateChanged(UserIdleStateChangedEventArgs eventArgs)
        {
            // Local copy keeps the check and the call on the same delegate if a listener
            // unsubscribes in between.
            EventHandler<UserIdleStateChangedEventArgs> handler = this.UserIdleStateChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        private void pollTimer_Tick(object sender, EventArgs e)
        {
            UpdateUserIdleState();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        private bool idleTimerEnabled;
        private DispatcherTimer pollTimer;
        private LASTINPUTINFO lastInputBuffer;
        private bool callStateActive;
        private int lastCallTime;
        private bool sessionLocked;
        private bool userIdle;

        /// <summary>
        /// Other switch reasons leave the lock flag as it is but still re-evaluate.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionLock)
            {
                this.sessionLocked = true;
            }
            else if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                this.sessionLocked = false;
            }
            UpdateUserIdleState();
        }
    }
}
