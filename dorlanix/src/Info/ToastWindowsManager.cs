using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Galdevia.UCA.SparkManager;
using dorlanix.Info.Presence;
using dorlanix.Session;

namespace dorlanix.Info
{
    /// <summary>
    /// The notices that pop up above the task bar: the calls ringing, a call to pick up, the calls
    /// of team buttons and new instant messages. They stack upwards from the bottom right of the
    /// work area, each sliding in as it comes; while the user does not want to be disturbed, no
    /// message notice comes up.
    /// </summary>
    public class ToastWindowsManager
    {
        private readonly List<WindowToast> toasts = new List<WindowToast>();
        private readonly Dictionary<string, WindowToast> teamButtonToasts = new Dictionary<string, WindowToast>();
        private readonly List<WindowIMToast> imToasts = new List<WindowIMToast>();
        private WindowCallToast callToast;
        private WindowCallPickupToast callPickupToast;
        private AvailabilityState availability = AvailabilityState.Unknown;

        public ToastWindowsManager(IPresenceManager presenceManager)
        {
            presenceManager.SelfPresenceUpdated += (sender, e) => availability = e.Presence.Availability;
        }

        public void AddCallNotification(CallSessionData sessionData)
        {
            if (callToast == null)
            {
                callToast = new WindowCallToast();
                callToast.Closed += (sender, e) => callToast = null;
                Show(callToast);
            }
            callToast.AddCallAppearance(sessionData);
        }

        public void UpdateCallNotification(CallSessionData sessionData)
        {
            if (callToast != null)
            {
                callToast.UpdateCallSession(sessionData);
            }
        }

        public void RemoveCallNotification(int connectionId)
        {
            if (callToast != null)
            {
                callToast.RemoveCallAppearance(connectionId);
            }
        }

        public void ClearCallNotifications()
        {
            if (callToast != null)
            {
                callToast.Close();
            }
        }

        public void AddCallPickupNotification(ASTFeature feature)
        {
            if (callPickupToast == null)
            {
                callPickupToast = new WindowCallPickupToast();
                callPickupToast.Closed += (sender, e) => callPickupToast = null;
                Show(callPickupToast);
            }
            callPickupToast.AddCallPickupAppearance(feature);
        }

        public void RemoveCallPickupNotification()
        {
            if (callPickupToast != null)
            {
                callPickupToast.RemoveCallPickupAppearance();
            }
        }

        /// <summary>
        /// One notice for each call of a team button; a call already shown is brought up to date.
        /// </summary>
        public void AddTeamButtonNotification(ASTFeature feature)
        {
            UserControlTeamButtonToast content = new UserControlTeamButtonToast(feature);
            WindowToast toast;
            if (teamButtonToasts.TryGetValue(content.CallId, out toast))
            {
                ((UserControlTeamButtonToast)toast.Content).Update(feature);
                return;
            }

            toast = new WindowToast
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true
            };
            string callId = content.CallId;
            teamButtonToasts.Add(callId, toast);
            toast.Closed += (sender, e) => teamButtonToasts.Remove(callId);
            Show(toast);
        }

        public void RemoveTeamButtonNotification(string callId)
        {
            WindowToast toast;
            if (callId != null && teamButtonToasts.TryGetValue(callId, out toast))
            {
                toast.Close();
            }
        }

        /// <summary>
        /// One notice for each conversation; a new message of a conversation already shown
        /// replaces the one it shows.
        /// </summary>
        public void AddIMNotification(WindowInstantMessage window, InstantMessageSession session, InstantMessage message, FilePublication file)
        {
            if (availability == AvailabilityState.DoNotDisturb)
            {
                return;
            }

            WindowIMToast toast = imToasts.FirstOrDefault(t => t.GetSession() == session);
            if (toast == null)
            {
                toast = new WindowIMToast();
                imToasts.Add(toast);
                WindowIMToast closing = toast;
                toast.Closed += (sender, e) => imToasts.Remove(closing);
                Show(toast);
            }
            toast.Update(window, session, message, file);
        }

        private void Show(WindowToast toast)
        {
            toasts.Add(toast);
            toast.ContentRendered += (sender, e) =>
            {
                toast.IsContentRendered = true;
                toast.FromTop = SystemParameters.WorkArea.Bottom;
                Arrange();
            };
            toast.Closed += (sender, e) =>
            {
                toasts.Remove(toast);
                Arrange();
            };
            toast.Show();
        }

        /// <summary>
        /// Stacks the notices shown, the oldest lowest, at the right of the work area.
        /// </summary>
        private void Arrange()
        {
            Rect area = SystemParameters.WorkArea;
            double bottom = area.Bottom;
            foreach (WindowToast toast in toasts.Where(t => t.IsContentRendered))
            {
                bottom -= toast.ActualHeight;
                toast.ToLeft = area.Right - toast.ActualWidth;
                toast.ToTop = bottom;
                toast.Move(true);
            }
        }
    }
}
