// Stand-in for the telephony engine's managed API: the event arguments and message bases.
using System;
namespace Galdevia.UCA.SparkManager
{
    public class ReceivedEventArgs : EventArgs
    {
        public ReceivedEventArgs(object msg) { this.msg = msg; }
        public object msg;
    }
    public class ConnectionClosedEventArgs : EventArgs { }
    public class SparkConfigurationArgs
    {
        public SparkConfigurationArgs(int port, int connectTimeout, int retryInterval, bool secure, bool autoReconnect)
        {
            Port = port;
        }

        public int Port { get; private set; }
    }
    public class BaseRequest { }
    public class BaseResponse
    {
        public ReturnCode statusCode;
        public string reason;
    }
    public class BaseEvent { }
    public class Contact {
        public ContactDataSource.TYPE dataSource;
        public ContactDetails details;
        public string displayName;
        public string firstName;
        public string group;
        public int id;
        public bool isBuddy;
        public string lastName;
        public ContactNumber[] numberList;
        public string shortForm;
        public string sipUserId;
        public string stringId;
        public string userId;
        public string URI;
        public bool vip;
        public bool vipSpecified;
    }
    public class ContactDetails {
        public string city;
        public string company;
        public string country;
        public string department;
        public string middleInitials;
        public string nickName;
        public string state;
        public string street;
        public string zipCode;
    }
    public class ACLEntry {
        public AccessLevel.TYPE accessLevel;
        public string userDisplayName;
        public string userId;

        public object DeepClone()
        {
            return new ACLEntry { accessLevel = accessLevel, userDisplayName = userDisplayName, userId = userId };
        }
    }
    public class AccessLevel
    {
        public enum TYPE
        {
            none,
            ALLOW,
            DENY
        }
    }
}
