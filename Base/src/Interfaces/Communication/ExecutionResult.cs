/*
 * How the execution of a command or an operation ended. Successful is the older name of Success.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public enum ExecutionResult
    {
        Nothing,
        Success,
        Successful = Success,
        Executed,
        Completed,
        InProgress,
        Busy,
        Timeout,
        Error,
        PhysicalBusError
    }
}
