/*
 * Reads the property of every channel of the simulated device at once: the result's value holds
 * one value per channel that has the property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class SimulationReadFromAllChannelsOperation : Operation
    {
        public SimulationReadFromAllChannelsOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var values = deviceAccess.ReadPropertyValueFromAllChannels(DeviceInfoProperty);
            return new[] { new OperationResult(DeviceInfoProperty, values, ExecutionResult.Success) };
        }
    }
}
