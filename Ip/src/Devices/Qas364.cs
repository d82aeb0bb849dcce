using lanleLor.Ip.Communication;

namespace lanleLor.Ip.Devices
{
    public class Qas364 : QasDeviceBase
    {
        public Qas364(IIPDeviceComunication deviceComunication) : base(deviceComunication)
        {
            DeviceType = DeviceType.Qas364;
            DeviceTypeRendered = "QA/S 3.64.1.1";
        }
    }
}
