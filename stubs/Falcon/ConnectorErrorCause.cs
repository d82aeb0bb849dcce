// Stand-in for the KNX Falcon SDK (not served): why a KNX interface could not be used.
namespace Knx.Falcon
{
    public enum ConnectorErrorCause
    {
        Unknown,
        InterfaceNotFound
    }
}
