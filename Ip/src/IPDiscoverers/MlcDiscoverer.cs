/*
 * Recognises mlc devices during UDP broadcast discovery. It gives the base discoverer the
 * destination port, the request text and the expected response keyword, accepts any response
 * containing "mlc", and supplies an MlcDevice with no live communication to be filled from that
 * response.
 */
using System.Net;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IPDiscoverers
{
    class MlcDiscoverer : SpecificIpDiscovererBase
    {
        public MlcDiscoverer(IResourcesPool<IPEndPoint, IUdpCustomClient> udpClientManager, IFirmwareProvider firmwareProvider, IIPDeviceComunication deviceComunication) : base(udpClientManager, firmwareProvider, deviceComunication)
        {
            DiscoveryDestinationPort = 1900;
            DiscoveryString = "DISCOVERY_SEARCH_REQUEST\r\n\r\n";
            DiscoveryResponse = "DISCOVERY_SEARCH_RESPONSE";
            InitializeDiscoveryBytes();
        }

        public override IpDevice GetNewDeviceInstance()
        {
            return new MlcDevice(new NullDeviceCommunication());
        }

        public override bool InitialAccept(string response)
        {
            // The match is case-sensitive, so a response that only carries "MLC" is rejected.
            return response.Contains("mlc");
        }
    }
}
