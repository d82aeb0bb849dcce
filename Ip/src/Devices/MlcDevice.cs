/*
 * An mlc device found by its discovery response.
 */
using lanleLor.Ip.Communication;

namespace lanleLor.Ip.Devices
{
    public class MlcDevice : IpDevice
    {
        public MlcDevice(IIPDeviceComunication deviceComunication) : base(deviceComunication)
        {
            DeviceType = DeviceType.Mlc;
            DeviceTypeRendered = "mlc";
            HasWebsite = true;
        }
    }
}
