/*
 * Base of the QA/S devices: they have a web page; the other actions go through their
 * communication when they have one.
 */
using lanleLor.Ip.Communication;

namespace lanleLor.Ip.Devices
{
    public abstract class QasDeviceBase : IpDevice
    {
        protected QasDeviceBase(IIPDeviceComunication deviceComunication) : base(deviceComunication)
        {
            HasWebsite = true;
            CanBlinkLed = deviceComunication != null && deviceComunication.IsConnected;
            CanReset = deviceComunication != null && deviceComunication.IsConnected;
        }
    }
}
