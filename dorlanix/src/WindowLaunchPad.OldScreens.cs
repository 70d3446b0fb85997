using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Presence;

namespace dorlanix
{
    /// <summary>
    /// What the main window holds for the older settings and mode selection screens.
    /// </summary>
    public partial class WindowLaunchPad
    {
        /// <summary>
        /// The watchers' access lists of the older access settings page; that page shows nothing
        /// while none is set.
        /// </summary>
        public static ACLManager ACLManager { get; set; }

        /// <summary>
        /// The user's own presence as the mode selection window shows it when it opens.
        /// </summary>
        public static PresenceInfo m_personPresence { get; set; }

        /// <summary>
        /// Set once the mode selection window has tried the automatic login of this run.
        /// </summary>
        public static bool AutoLoginDone { get; set; }

        /// <summary>
        /// The user mode chosen becomes the location of the user's presence, with the availability
        /// the user set, or automatic.
        /// </summary>
        public void UpdateActiveUserMode(UserMode userMode, AvailabilityState availability, bool calculated)
        {
            IPresenceManager presenceManager = ServiceLocator.Current.GetInstance<IPresenceManager>();
            presenceManager.PublishLocation(UserControlPresenceSettings.GetLocation(userMode.modeType));
            presenceManager.PublishAvailability(calculated ? AvailabilityState.AutoManage : availability);
        }
    }
}
