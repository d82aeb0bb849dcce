/*
 * Frame lengths of the connected device. The device's maximum APDU length (device object,
 * property 56) is read once; a device that does not answer takes only short (standard) frames.
 * A function property answer carries the APDU less its own header.
 */
using System.Linq;
using Extension.Elvotix.Communication.Services.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;

namespace Extension.Elvotix.Communication.Services
{
    public class FramesService : IFramesService
    {
        /// <summary>
        /// This property is read from object 0, the device object.
        /// </summary>
        private const byte MaxApduLengthProperty = 56;
        private const byte ShortFrameApduLength = 15;
        private const byte FunctionPropertyHeaderLength = 5;

        private readonly ICommunicationController _communicationController;
        /// <summary>
        /// Null means the length has not been read yet; once set, it is reused for the service's
        /// lifetime.
        /// </summary>
        private byte? _maxApduLength;

        public FramesService(ICommunicationController communicationController)
        {
            _communicationController = communicationController;
        }

        /// <summary>
        /// The first access triggers the blocking device read.
        /// </summary>
        public bool IsShortFrames => GetMaxApduLength() <= ShortFrameApduLength;

        public byte GetMaxApduLength()
        {
            // Only the first call goes to the bus: it schedules the read at high priority and
            // waits for it.
            if (_maxApduLength == null)
            {
                byte length = 0;
                var operation = new OperationBasedBuilder()
                    .ReadProperty(MaxApduLengthProperty, 0x00, 1, PropertyDataType.UnsignedInt, data =>
                    {
                        var bytes = data?.ToArray();
                        if (bytes != null && bytes.Length > 0)
                            length = bytes.Length > 1 ? (byte)((bytes[0] << 8 | bytes[1]) & 0xFF) : bytes[0];
                    })
                    .BuildOperation(OperationNameCreator.CreateOperationName(Command.GetCore, MaxApduLengthProperty));
                _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.High);
                // No answer leaves length at 0, and any value up to 15 is raised to the short
                // frame length of 15.
                _maxApduLength = length > ShortFrameApduLength ? length : ShortFrameApduLength;
            }
            return _maxApduLength.Value;
        }

        public byte GetMaxFramesLengthForFpc()
        {
            // The function property header is subtracted: 254 gives 249, and short frames give 10
            // bytes. BaseService then subtracts its own 4-byte answer header.
            return (byte)(GetMaxApduLength() - FunctionPropertyHeaderLength);
        }
    }
}
