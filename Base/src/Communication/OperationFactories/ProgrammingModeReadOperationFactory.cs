/*
 * Accepts every request for the property named ProgrammingMode in both its strict and its loose
 * test. Strict matches are tried first, so it wins over factories whose loose test would also
 * accept that property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class ProgrammingModeReadOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return conditions.ProgrammingMode;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.ProgrammingMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new ProgrammingModeReadOperation(operationRequest, deviceInfo);
        }
    }
}
