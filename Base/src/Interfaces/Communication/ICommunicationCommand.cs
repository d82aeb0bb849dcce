/*
 * One telegram exchange with the device (a property read or write). The time-driven command queue
 * executes commands one after the other; the operation that queued a command waits for it.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface ICommunicationCommand
    {
        ExecutionResult Result { get; }
        object Value { get; }

        void Execute();
        bool WaitForExecution(int timeoutInMilliseconds);
    }
}
