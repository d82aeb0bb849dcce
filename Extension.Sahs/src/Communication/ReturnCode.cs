/*
 * Signed status codes: 0 is success, 1 and 2 signal further data or indexes, and negative values
 * are failures.
 */
namespace Extension.Elvotix.Communication
{
    public enum ReturnCode
    {
        FurtherListIndexesAvailable = 2,
        AdditionalDataAvailable = 1,
        ExecutedOperationSuceeded = 0,
        ExecutedOperationFailed = -1,
        IndexIsInvalid = -2,
        InvalidPayloadSize = -3,
        CommandNotSupported = -128,
    }
}
