// Stand-in for the three names of the external Messenger type library that this partial interop
// leaves out: the IMessenger2 base of IMessenger3, the coclass interface Messenger and the event
// interface DMessengerEvents_Event. No caller in the suite uses their members, so they declare none.
namespace MessengerAPILib
{
    public interface IMessenger2
    {
    }

    public interface Messenger : IMessenger3
    {
    }

    public interface DMessengerEvents_Event
    {
    }
}
