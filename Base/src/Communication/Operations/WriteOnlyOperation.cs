/*
 * Writes a write-only property: the request's value (or, without one, the property's Data) in one
 * write command; nothing is read back.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class WriteOnlyOperation : PropertyOperationBase
    {
        public WriteOnlyOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var writeCommand = Write(deviceAccess, DataToWrite(), Offset(channel));
            return new[] { new OperationResult(DeviceInfoProperty, Value, writeCommand.Result) };
        }
    }
}
