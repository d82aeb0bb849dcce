// Stand-in for the KNX Falcon SDK (not served): how to reach a KNX interface.
namespace Knx.Falcon
{
    /* Base of the parameters of one kind of KNX interface (USB, IP tunnelling, IP routing). */
    public abstract class ConnectorParameters
    {
    }
}
