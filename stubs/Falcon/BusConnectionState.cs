// Stand-in for the KNX Falcon SDK (not served): the state of a bus connection.
namespace Knx.Falcon
{
    public enum BusConnectionState
    {
        Closed,
        Connected
    }
}
