/*
 * The outcome of testing a configured connection.
 */
namespace lanleLor.Application
{
    public enum ConnectionTestResult
    {
        NoExecuted,
        Passed,
        Failed
    }
}
