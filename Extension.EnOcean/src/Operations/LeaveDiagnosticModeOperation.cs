/*
 * Diagnostic-mode operation that puts LeaveDiagnosticModeCode, 1, into the first parameter byte.
 */
using System.Linq;
using lanleLor.Base;

namespace lanleLor.EnOcean.Operations
{
    public class LeaveDiagnosticModeOperation : DiagnosticModeOperationBase
    {
        public const byte LeaveDiagnosticModeCode = 1;

        /// <summary>
        /// Finds the property by name; First throws InvalidOperationException if the device lists
        /// no property with that name.
        /// </summary>
        internal LeaveDiagnosticModeOperation(DeviceInfo deviceInfo)
            : base(deviceInfo, deviceInfo.Properties.First(p => p.Name == "LeaveDiagnosticMode"), LeaveDiagnosticModeCode)
        {
        }

        public LeaveDiagnosticModeOperation(DeviceInfo deviceInfo, DeviceInfoProperty property) : base(deviceInfo, property, LeaveDiagnosticModeCode)
        {
        }
    }
}
