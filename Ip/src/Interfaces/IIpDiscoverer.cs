/*
 * The search that runs the device-specific discoverers: where their requests go and how long
 * responses are awaited.
 */
using System.Net;

namespace lanleLor.Ip.Interfaces
{
    public interface IIpDiscoverer
    {
        IPAddress DiscoveryDestinationAddress { get; }

        int WaitingTimeAfterSendingDiscoverRequest { get; }
    }
}
