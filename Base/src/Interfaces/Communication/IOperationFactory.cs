/*
 * Declares a factory that tests operation conditions, by strict or looser match, and builds the
 * operation for a request.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface IOperationFactory
    {
        bool CheckIfThereIsStrictMatch(IOperationConditions conditions);
        bool SatisfiesCondition(IOperationConditions conditions);
        IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo);
    }
}
