/*
 * The discovery of the QA/S devices: the request goes to their port 19000; each QA/S type then
 * tells its own answers apart by its model text (InitialAccept).
 */
using System.Net;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IPDiscoverers
{
    public abstract class QasDiscovererBase : SpecificIpDiscovererBase
    {
        protected QasDiscovererBase(IResourcesPool<IPEndPoint, IUdpCustomClient> udpClientManager, IFirmwareProvider firmwareProvider, IIPDeviceComunication deviceComunication) : base(udpClientManager, firmwareProvider, deviceComunication)
        {
            DiscoveryDestinationPort = 19000;
            DiscoveryString = "DISCOVERY_SEARCH_REQUEST\r\n\r\n";
            DiscoveryResponse = "DISCOVERY_SEARCH_RESPONSE";
            InitializeDiscoveryBytes();
        }
    }
}
