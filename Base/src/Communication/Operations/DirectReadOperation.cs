/*
 * Reads the property straight from the device: one read command, at the channel for a channel
 * property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class DirectReadOperation : PropertyOperationBase
    {
        /// <summary>
        /// Unlike the other property operations, this one can take its own queue. With null, the
        /// base falls back to the shared TimeDrivenCommandQueue.
        /// </summary>
        public DirectReadOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue = null)
            : base(operationRequest, deviceInfo, commandQueue)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            // This uses Mode.Direct, while the all-channels read uses Mode.Normal at offset 0. For
            // a SingleChannel property, channel 2 reads at offset 2; any other property reads at
            // 0. The value is returned raw, without ByteIndex.
            var readCommand = Read(deviceAccess, Mode.Direct, Offset(channel));
            return new[] { new OperationResult(DeviceInfoProperty, readCommand.Value, readCommand.Result) };
        }
    }
}
