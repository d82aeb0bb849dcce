/*
 * Reasons a connection attempt can be refused, with None as the default value.
 */
namespace lanleLor.Base
{
    public enum OpenConnectionRefusionReason
    {
        None,
        NotSupportedDevice,
        NotSupportedApplication,
        ConnectionAttemptCancelled,
        PropertyInterfaceIsDisabled
    }
}
