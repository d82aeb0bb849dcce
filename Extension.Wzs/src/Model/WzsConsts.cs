/*
 * Property key strings kept internal to the assembly, so code reading the boot version and serial
 * properties shares the same keys.
 */
using lanleLor.AnalogDevice;

namespace lanleLor.Wzs.Model
{
    internal static class WzsConsts
    {
        internal const string BootVersionProperty = "PID_BOOT_VERSION";
        internal const string WesaVersionSerialProperty = "PID_WESA_SERIAL";
    }
}
