/*
 * Reads an indirect property for all channels: the request bytes (the property's comma-separated
 * Data) are written first, then the whole property is read back; the value is its part at ByteIndex.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Utils;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class IndirectReadFromAllChannelsOperation : PropertyOperationBase
    {
        public IndirectReadFromAllChannelsOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var writeCommand = Write(deviceAccess, DeviceInfoProperty.Data.ConvertToByteArray(','), 0);
            if (writeCommand.Result != ExecutionResult.Success)
                return new[] { OperationResult.GetEmpty(DeviceInfoProperty, OperationResultFailCause.None, writeCommand.Result) };

            var readCommand = Read(deviceAccess, Mode.Normal, 0);
            return new[] { new OperationResult(DeviceInfoProperty, ValueAtByteIndex(readCommand.Value), readCommand.Result) };
        }
    }
}
