/*
 * Writes the request's value straight to the property: one write command, at the channel for a
 * channel property. The result carries the written bytes.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class DirectWriteOperation : PropertyOperationBase
    {
        public DirectWriteOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var writeCommand = Write(deviceAccess, DataToWrite(), Offset(channel));
            return new[] { new OperationResult(DeviceInfoProperty, writeCommand.Value, writeCommand.Result) };
        }
    }
}
