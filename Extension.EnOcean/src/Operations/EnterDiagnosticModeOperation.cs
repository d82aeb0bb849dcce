/*
 * Diagnostic-mode operation that puts EnterDiagnosticModeCode, 0, into the first parameter byte.
 */
using System.Linq;
using lanleLor.Base;

namespace lanleLor.EnOcean.Operations
{
    public class EnterDiagnosticModeOperation : DiagnosticModeOperationBase
    {
        public const int EnterDiagnosticModeCode = 0;

        /// <summary>
        /// Finds the property by name; First throws InvalidOperationException if the device lists
        /// no property with that name.
        /// </summary>
        internal EnterDiagnosticModeOperation(DeviceInfo deviceInfo)
            : base(deviceInfo, deviceInfo.Properties.First(p => p.Name == "EnterDiagnosticMode"), EnterDiagnosticModeCode)
        {
        }

        public EnterDiagnosticModeOperation(DeviceInfo deviceInfo, DeviceInfoProperty property) 
            : base(deviceInfo, property, EnterDiagnosticModeCode)
        {
        }
    }
}
