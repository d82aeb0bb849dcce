/*
 * Describes a QA/S 3.16.1 device by setting its type and display name on the shared QAS device
 * base.
 */
using lanleLor.Ip.Communication;

namespace lanleLor.Ip.Devices
{
    public class Qas316 : QasDeviceBase
    {
        public Qas316(IIPDeviceComunication deviceComunication) : base(deviceComunication)
        {
            DeviceType = DeviceType.Qas316;
            DeviceTypeRendered = "QA/S 3.16.1";
        }
    }
}
