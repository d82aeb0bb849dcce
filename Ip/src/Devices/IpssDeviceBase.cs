/*
 * Base of the IP routers/interfaces (IPR/S): they can blink their LED, restart, show a web page and
 * take firmware updates.
 */
using lanleLor.Ip.Communication;

namespace lanleLor.Ip.Devices
{
    public abstract class IpssDeviceBase : IpDevice
    {
        protected IpssDeviceBase(IIPDeviceComunication deviceComunication) : base(deviceComunication)
        {
            CanBlinkLed = true;
            CanReset = true;
            HasWebsite = true;
            CanUpdateFirmware = true;
        }

        /// <summary>
        /// A device without a communication (the simulated one) acknowledges the request itself.
        /// </summary>
        public override bool BlinkLedOnDevice()
        {
            return DeviceComunication == null || base.BlinkLedOnDevice();
        }

        public override bool ResetDevice()
        {
            return DeviceComunication == null || base.ResetDevice();
        }
    }
}
