/*
 * Common part of the property operations that the factories create: the request's property and
 * value, the command queue they use (the shared one unless given another), and the queue-and-wait
 * steps for one read or one write. A channel property is read and written at the channel the
 * operation is executed for; any other property at offset 0.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Utils;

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
        /// The request's value as bytes; without a value, the property's comma-separated Data.
        /// </summary>
        protected byte[] DataToWrite()
        {
            return Value != null ? Value.ConvertToByteArray() : DeviceInfoProperty.Data.ConvertToByteArray(',');
        }
    }
}
