/*
 * Models a contact's device presence as three enums (type, status, activity) plus a numeric
 * priority, and converts each enum to and from the strings found in the engine's presence data.
 * The string-to-enum functions are used by both the DevicePresence constructor and CreateDevice,
 * so both turn the same presence record into the same Type, Status and Activity. Type, Status and
 * Activity raise PropertyChanged on every assignment, even when the value is unchanged.
 */
namespace dorlanix.Info
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    public class Device : INotifyPropertyChanged
    {
        public enum ACTIVITY
        {
            BUSY,
            AWAY,
            ON_THE_PHONE,
            DO_NOT_DISTURB,
            OTHER
        };

        public enum STATUS
        {
            OPEN,
            CLOSED,
            UNKNOWN
        };

        public enum TYPE
        {
            PHONE,
            CHAT,
            VIDEO,
            GALDEVIA_APPLICATION,
            UNKNOWN
        };



        public event PropertyChangedEventHandler PropertyChanged;

        protected TYPE type = TYPE.UNKNOWN;
        protected STATUS status = STATUS.UNKNOWN;
        protected ACTIVITY activity = ACTIVITY.OTHER;
        /// <summary>
        /// Default priority is 80, and only the Priority setter changes it here.
        /// </summary>
        protected int priority = 80;

        public TYPE Type
        {
            get { return type; }
            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        public STATUS Status
        {
            get { return status; }
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }

        public ACTIVITY Activity
        {
            get { return activity; }
            set
            {
                activity = value;
                OnPropertyChanged("Activity");
            }
        }

        public int Priority
        {
            get { return priority; }
            // Unlike the other setters this one raises no PropertyChanged, so bound views do not
            // see priority changes.
            set { priority = value; }
        }

        /// <summary>
        /// Copies the delegate to a local first so a handler removed between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string info)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        public Device()
        {
        }

        public Device(TYPE type)
        {
            // Sets the field directly, so no PropertyChanged is raised; Status stays UNKNOWN and
            // Activity OTHER.
            this.type = type;
        }

        public Device(SparkManager.DevicePresence devicePresence)
        {
            // Same mapping as CreateDevice; no handler can be attached yet, so the setters' events
            // reach no one.
            Type = GetType(devicePresence.deviceClass);
            Status = GetStatus(devicePresence.status);
            Activity = GetActivity(devicePresence.activity);
        }

        public static Device Copy(Device device)
        {
            // Copies Type, Status and Activity only; the copy's Priority is the default 80
            // whatever the source held.
            return new Device
            {
                Type = device.Type,
                Status = device.Status,
                Activity = device.Activity
            };
        }

        public static Device CreateDevice(SparkManager.DevicePresence devicePresence)
        {
            return new Device
            {
                Type = GetType(devicePresence.deviceClass),
                Status = GetStatus(devicePresence.status),
                Activity = GetActivity(devicePresence.activity)
            };
        }

        /// <summary>
        /// TYPE.UNKNOWN has no case and maps to the empty string, which GetType(string) maps back
        /// to UNKNOWN, so the round trip holds for every value.
        /// </summary>
        public static string GetType(TYPE type)
        {
            switch (type)
            {
                case TYPE.PHONE:
                    {
                        return "phone";
                    }
                case TYPE.CHAT:
                    {
                        return "enterprise IM";
                    }
                case TYPE.VIDEO:
                    {
                        return "video";
                    }
                case TYPE.GALDEVIA_APPLICATION:
                    {
                        return "Galdevia Application";
                    }
            }
            return "";
        }

        public static TYPE GetType(string type)
        {
            // A string switch on null matches no case, so a null or unlisted device class, such as
            // "Phone" with a capital letter, yields UNKNOWN.
            switch (type)
            {
                case "phone":
                    {
                        return TYPE.PHONE;
                    }
                case "enterprise IM":
                    {
                        return TYPE.CHAT;
                    }
                case "video":
                    {
                        return TYPE.VIDEO;
                    }
                case "Galdevia Application":
                    {
                        return TYPE.GALDEVIA_APPLICATION;
                    }
            }
            return TYPE.UNKNOWN;
        }

        public static string GetStatus(STATUS status)
        {
            // STATUS.UNKNOWN maps to the empty string, which GetStatus(string) maps back to
            // UNKNOWN.
            switch (status)
            {
                case STATUS.OPEN:
                    {
                        return "open";
                    }
                case STATUS.CLOSED:
                    {
                        return "closed";
                    }
            }
            return "";
        }

        public static STATUS GetStatus(string status)
        {
            switch (status)
            {
                case "open":
                    {
                        return STATUS.OPEN;
                    }
                case "closed":
                    {
                        return STATUS.CLOSED;
                    }
            }
            return STATUS.UNKNOWN;
        }

        /// <summary>
        /// Every ACTIVITY value has a case, so the trailing empty string is reached only for a
        /// value outside the enum, such as a cast integer.
        /// </summary>
        public static string GetActivity(ACTIVITY activity)
        {
            switch (activity)
            {
                case ACTIVITY.BUSY:
                    {
                        return "busy";
                    }
                case ACTIVITY.AWAY:
                    {
                        return "away";
                    }
                case ACTIVITY.ON_THE_PHONE:
                    {
                        return "on-the-phone";
                    }
                case ACTIVITY.DO_NOT_DISTURB:
                    {
                        return "dnd";
                    }
                case ACTIVITY.OTHER:
                    {
                        return "other";
                    }
            }
            return "";
        }

        public static ACTIVITY GetActivity(string activity)
        {
            switch (activity)
            {
                case "busy":
                    {
                        return ACTIVITY.BUSY;
                    }
                case "away":
                    {
                        return ACTIVITY.AWAY;
                    }
                case "on-the-phone":
                    {
                        return ACTIVITY.ON_THE_PHONE;
                    }
                case "dnd":
                    {
                        return ACTIVITY.DO_NOT_DISTURB;
                    }
                case "other":
                    {
                        return ACTIVITY.OTHER;
                    }
            }
            // Unrecognised or null text becomes OTHER, the same result as "other", so for example
            // "offline" and "other" are indistinguishable after parsing.
            return ACTIVITY.OTHER;
        }
    }
}
