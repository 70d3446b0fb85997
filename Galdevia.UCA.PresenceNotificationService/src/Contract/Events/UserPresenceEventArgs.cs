/*
 * Event data that carries one UserPresence, set once in the constructor and read-only outside this
 * class.
 */
using System;
using Galdevia.UCA.PresenceNotificationService.Contract.DataContract;

namespace Galdevia.UCA.PresenceNotificationService.Contract.Events
{
    public class UserPresenceEventArgs : EventArgs
    {
        public UserPresenceEventArgs(UserPresence userPresence)
        {
            UserPresence = userPresence;
        }

        public UserPresence UserPresence { get; private set; }
    }
}
