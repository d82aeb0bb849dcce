/*
 * Outcome of connecting to a device and loading the extension that handles it.
 */
namespace lanleLor.Base
{
    public enum MediationResult
    {
        Success,
        NotSupportedDevice,
        DeviceNotSupportedDueToFirmware,
        PropertyInterfaceIsDisabled,
        Cancelled,
        OtherError,
        UnknownError,
        ConnectionGeneralError
    }
}
