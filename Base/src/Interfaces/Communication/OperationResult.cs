/*
 * The outcome of an operation for one property; GetEmpty gives a result without a value, e.g. for
 * a failed operation.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public class OperationResult : IOperationResult
    {
        public DeviceInfoProperty Property { get; }
        public object Value { get; }
        public ExecutionResult Result { get; set; }
        public OperationResultFailCause FailCause { get; set; }
        public string CustomMessageInCaseOfError { get; set; }

        /// <summary>
        /// Shortcut for a read or write that went through: Result is Success and FailCause is None.
        /// </summary>
        public OperationResult(DeviceInfoProperty property, object value)
            : this(property, value, ExecutionResult.Success)
        {
        }

        /// <summary>
        /// FailCause defaults to None, so an error result built without a cause names none. Result
        /// and FailCause can still be changed after construction, and CustomMessageInCaseOfError
        /// starts null.
        /// </summary>
        public OperationResult(DeviceInfoProperty property, object value, ExecutionResult result, OperationResultFailCause failCause = OperationResultFailCause.None)
        {
            Property = property;
            Value = value;
            Result = result;
            FailCause = failCause;
        }

        /// <summary>
        /// The fail cause comes before the result here, the reverse of the constructor's order,
        /// which this call swaps back.
        /// </summary>
        public static OperationResult GetEmpty(DeviceInfoProperty property, OperationResultFailCause failCause, ExecutionResult result)
        {
            return new OperationResult(property, null, result, failCause);
        }
    }
}
