/*
 * Writes an indirect property: the property's request bytes (its comma-separated Data) followed
 * by the request's value, in one write command.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Communication.Operations
{
    public class IndirectWriteOperation : PropertyOperationBase
    {
        public IndirectWriteOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            // A property without Data gets an empty header, so only the value is written.
            var header = string.IsNullOrEmpty(DeviceInfoProperty.Data) ? new byte[0] : DeviceInfoProperty.Data.ConvertToByteArray(',');
            // For example, Data "5,1" and a value converting to bytes V gives 5, 1, V in one
            // command. Without a value, only the header is sent.
            var data = Value == null ? header : header.Concat(Value.ConvertToByteArray()).ToArray();
            // Write takes the element count from the combined array's length, so the command
            // covers both the header and the value.
            var writeCommand = Write(deviceAccess, data, Offset(channel));
            return new[] { new OperationResult(DeviceInfoProperty, writeCommand.Value, writeCommand.Result) };
        }
    }
}
