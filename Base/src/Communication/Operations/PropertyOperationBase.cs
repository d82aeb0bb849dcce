/*
 * Common part of the property operations that the factories create: the request's property and
 * value, the command queue they use (the shared one unless given another), and the queue-and-wait
 * steps for one read or one write. A channel property is read and written at the channel the
 * operation is executed for; any other property at offset 0. Where the description gives a
 * ByteIndex, the property's value is only that part of the answer.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Utils;
using System.Linq;

namespace lanleLor.Communication.Operations
{
    public abstract class PropertyOperationBase : Operation
    {
        protected const int CommandTimeout = 5000;

        protected PropertyOperationBase(IOperationRequest operationRequest, DeviceInfo deviceInfo, ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue = null)
            : base(deviceInfo, operationRequest.DeviceInfoProperty, operationRequest.Value)
        {
            CommandQueue = commandQueue ?? TimeDrivenCommandQueue.Instance;
        }

        protected ITimeDrivenCommandQueue<ICommunicationCommand> CommandQueue { get; }

        protected int Offset(int channel)
        {
            return DeviceInfoProperty.ChannelsAware == "SingleChannel" ? channel : 0;
        }

        protected ReadPropertyCommand Read(IDeviceAccess deviceAccess, Mode mode, int offset)
        {
            var readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, mode, offset);
            CommandQueue.Enqueue(readCommand);
            readCommand.WaitForExecution(CommandTimeout);
            return readCommand;
        }

        protected WritePropertyCommand Write(IDeviceAccess deviceAccess, byte[] data, int offset)
        {
            var writeCommand = new WritePropertyCommand(deviceAccess, DeviceInfoProperty, offset, data.Length, data);
            CommandQueue.Enqueue(writeCommand);
            writeCommand.WaitForExecution(CommandTimeout);
            return writeCommand;
        }

        /// <summary>
        /// The answer's byte at ByteIndex ("3"), or its bytes from first to last ("4-7", low byte
        /// first), as a number; under Mask ("0x0C") only those bits, moved down to bit 0. Without a
        /// ByteIndex, or for an answer that is no byte array, the answer as it is.
        /// </summary>
        protected object ValueAtByteIndex(object answer)
        {
            var bytes = answer as byte[];
            if (bytes == null || string.IsNullOrWhiteSpace(DeviceInfoProperty.ByteIndex))
                return answer;

            var range = DeviceInfoProperty.ByteIndex.Split('-').Select(index => int.Parse(index.Trim())).ToArray();
            var value = 0;
            for (var index = range[range.Length - 1]; index >= range[0]; index--)
                value = value << 8 | bytes[index];
            if (string.IsNullOrWhiteSpace(DeviceInfoProperty.Mask))
                return value;

            var mask = DeviceInfoProperty.Mask.ConvertToIntArray()[0];
            value &= mask;
            for (; mask != 0 && (mask & 1) == 0; mask >>= 1)
                value >>= 1;
            return value;
        }

        /// <summary>
        /// The request's value as bytes; without a value, the property's comma-separated Data.
        /// </summary>
        protected byte[] DataToWrite()
        {
            return Value != null ? Value.ConvertToByteArray() : DeviceInfoProperty.Data.ConvertToByteArray(',');
        }
    }
}
