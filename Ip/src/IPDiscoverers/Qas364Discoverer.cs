/*
 * Discovers QA/S 3.64.1 devices through the shared QAS discovery base. It sets the device type,
 * accepts only responses containing the model text, and creates a Qas364 with no live
 * communication for each accepted device.
 */
using System.Net;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IPDiscoverers
{
    public class Qas364Discoverer : QasDiscovererBase
    {
        public Qas364Discoverer(IResourcesPool<IPEndPoint, IUdpCustomClient> udpClientManager, IFirmwareProvider firmwareProvider, IIPDeviceComunication deviceComunication) : base(udpClientManager, firmwareProvider, deviceComunication)
        {
            DeviceType = DeviceType.Qas364;
        }

        public override IpDevice GetNewDeviceInstance()
        {
            return new Qas364(new NullDeviceCommunication());
        }

        public override bool InitialAccept(string response)
        {
            return (!string.IsNullOrEmpty(response) && response.Contains("QA/S 3.64.1"));
        }
    }
}
