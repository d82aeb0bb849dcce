/*
 * Reads the programming mode straight from the device access object and wraps it in one result for
 * the requested property. The result is always reported as Success, and no command is queued.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using Knx.Bus.Common;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class ProgrammingModeReadOperation : Operation
    {
        public ProgrammingModeReadOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        { }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var programmingMode = deviceAccess.GetProgrammingMode();
            return new[] { new OperationResult(DeviceInfoProperty, programmingMode, ExecutionResult.Success) };
        }
    }
}
