/*
 * Reads a property of the device; Value holds what the device answered. The offset selects the
 * channel of a channel property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.Commands
{
    public class ReadPropertyCommand : CommunicationCommandBase
    {
        public ReadPropertyCommand(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty, Mode mode = Mode.Normal, int offset = 0)
            : base(deviceAccess, deviceInfoProperty)
        {
            Mode = mode;
            Offset = offset;
        }

        public Mode Mode { get; }

        public int Offset { get; }

        protected override void ExecuteOnDevice()
        {
            Value = DeviceAccess.ReadPropertyValue(DeviceInfoProperty, Offset);
        }
    }
}
