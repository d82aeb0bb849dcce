/*
 * Writes data to a property of the device: count elements, which the data holds whole (an element
 * may be several bytes long). The offset selects the channel of a channel property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.Commands
{
    public class WritePropertyCommand : CommunicationCommandBase
    {
        private readonly byte[] _data;

        public WritePropertyCommand(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty, int offset, int count, byte[] data)
            : base(deviceAccess, deviceInfoProperty)
        {
            Offset = offset;
            _data = data;
            Value = _data;
        }

        /// <summary>
        /// Writes a single byte, as the one-element unsigned-char command properties take it.
        /// </summary>
        public WritePropertyCommand(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty, int offset, int count, byte data)
            : this(deviceAccess, deviceInfoProperty, offset, count, new[] { data })
        {
        }

        public int Offset { get; }

        protected override void ExecuteOnDevice()
        {
            DeviceAccess.WriteProperty(DeviceInfoProperty, Offset, _data);
        }
    }
}
