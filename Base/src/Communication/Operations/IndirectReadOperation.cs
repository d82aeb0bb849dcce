/*
 * Reads an indirect property: the request bytes (the property's comma-separated Data) are written
 * to the property first, then the property is read back for the answer (its part at ByteIndex).
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Utils;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class IndirectReadOperation : PropertyOperationBase
    {
        public IndirectReadOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var writeCommand = Write(deviceAccess, DeviceInfoProperty.Data.ConvertToByteArray(','), Offset(channel));
            if (writeCommand.Result != ExecutionResult.Success)
                return new[] { OperationResult.GetEmpty(DeviceInfoProperty, OperationResultFailCause.None, writeCommand.Result) };

            var readCommand = Read(deviceAccess, Mode.Normal, Offset(channel));
            return new[] { new OperationResult(DeviceInfoProperty, ValueAtByteIndex(readCommand.Value), readCommand.Result) };
        }
    }
}
