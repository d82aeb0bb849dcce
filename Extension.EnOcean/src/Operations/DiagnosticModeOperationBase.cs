/*
 * Switches a gateway into or out of diagnostic mode by writing the diagnostic command id, a
 * ten-byte parameter block and the start flag, in that order, then reading back the command
 * status. Subclasses differ only in the byte put into the first parameter slot.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.EnOcean.Operations
{
    public abstract class DiagnosticModeOperationBase : EnOceanOperationBase
    {
        public const int DiagnosticModeCommand = 0x26;

        protected DiagnosticModeOperationBase(DeviceInfo deviceInfo, DeviceInfoProperty property, byte valueToBeWritten) :
            base(deviceInfo, property, valueToBeWritten)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {            
            SetCommandId(deviceAccess, DiagnosticModeCommand);
            // For the leave operation the block is 1 followed by nine zeros.
            byte[] parameters = Enumerable.Repeat((byte)0, 10).ToArray();
            parameters[0] = (byte)Value;
            SetParametersForCommand(deviceAccess, parameters);
            var result = StartCommand(deviceAccess);
            var commandResult = ReadCommandStatus(deviceAccess);

            return new[] { new OperationResult(DeviceInfoProperty, commandResult, result) { FailCause= OperationResultFailCause.None } };
        }

        public string Name => DeviceInfoProperty.Name;
    }
}
