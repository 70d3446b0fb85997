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
        public string details;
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
        public string vip;
        public bool vipSpecified;
    }
    public class ACLEntry {
        public string accessLevel;
        public string userDisplayName;
        public string userId;
    }
}
