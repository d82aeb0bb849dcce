/*
 * Reads the property straight from the device for all channels at once: one read command over the
 * whole property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class DirectReadFromAllChannelsOperation : PropertyOperationBase
    {
        public DirectReadFromAllChannelsOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(operationRequest, deviceInfo)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var readCommand = Read(deviceAccess, Mode.Normal, 0);
            return new[] { new OperationResult(DeviceInfoProperty, readCommand.Value, readCommand.Result) };
        }
    }
}
