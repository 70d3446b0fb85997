/*
 * Carries one presence notification: its presence type, the id of the user it concerns, and person
 * and device presence objects. Values are set in the constructor and read only through getters;
 * nothing in the class reassigns them afterwards.
 */
using System;

using SparkManager;

namespace dorlanix.Info
{
    public class PresenceEventArgs : System.EventArgs
    {
        PresenceType type;
        String userId;
        PersonPresence person;
        DevicePresence device;

        /// <summary>
        /// No argument is checked, so a null user id, person or device reaches handlers as given.
        /// </summary>
        public PresenceEventArgs(PresenceType type, String userId, PersonPresence person, DevicePresence device)
        {
            this.type = type;
            this.userId = userId;
            this.person = person;
            this.device = device;
        }

        public PresenceType Type
        {
            get
            {
                return this.type;
            }
        }

        public String UserId
        {
            get
            {
                return this.userId;
            }
        }

        public PersonPresence Person
        {
            get
            {
                return this.person;
            }
        }

        public DevicePresence Device
        {
            get
            {
                return this.device;
            }
        }

    }
}
