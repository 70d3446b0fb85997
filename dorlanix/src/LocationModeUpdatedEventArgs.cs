/*
 * Event data that carries the `PresenceMode` of a location mode update, settable after
 * construction through `LocationMode`.
 */
using dorlanix.Info;

namespace dorlanix
{
    public class LocationModeUpdatedEventArgs
    {
        private PresenceMode locationMode;
        public PresenceMode LocationMode
        {
            get { return locationMode; }
            set { locationMode = value; }
        }
        public LocationModeUpdatedEventArgs(PresenceMode locationMode)
        {
            this.locationMode = locationMode;
        }
    }
}
