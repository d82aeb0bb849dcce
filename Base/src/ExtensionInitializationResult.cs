/*
 * Outcome of the reads an extension runs right after connecting.
 */
namespace lanleLor.Base
{
    public enum ExtensionInitializationResult
    {
        Success,
        Cancelled,
        Error,
        CommunicationTimeoutOrDeviceIsLocked
    }
}
