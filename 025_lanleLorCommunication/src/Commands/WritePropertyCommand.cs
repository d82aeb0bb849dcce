/*
 * Writes count bytes of data to a property of the device. The offset selects the channel of a
 * channel property.
 */
using System;
using System.Linq;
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
            _data = data.Take(Math.Min(count, data.Length)).ToArray();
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
