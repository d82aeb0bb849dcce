/*
 * Lets an extension list the steps it runs while it is initialized after connecting.
 */
using System.Threading.Tasks;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Interfaces
{
    public interface IExtensionInitializationProgressController
    {
        OperationExecutionStatusViewModel ReportOperationExecution(string description, ExecutionResult executionResult);
        Task<OperationExecutionStatusViewModel> ReportOperationExecutionAsync(string description, ExecutionResult executionResult);
    }
}
