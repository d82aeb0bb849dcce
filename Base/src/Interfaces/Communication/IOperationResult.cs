/*
 * The outcome of an operation for one property: the value read (or written) and how it went.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface IOperationResult
    {
        DeviceInfoProperty Property { get; }
        object Value { get; }
        ExecutionResult Result { get; set; }
        OperationResultFailCause FailCause { get; set; }
        string CustomMessageInCaseOfError { get; set; }
    }
}
