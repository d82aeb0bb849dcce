/*
 * Claims any non-simulated write that is not for the programming-mode property, not all-channels
 * and not in grid mode, whatever its access mode. It never claims a strict match, so strict
 * factories such as the write-only or indirect-write factories take precedence.
 */
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Base;

namespace lanleLor.Communication.OperationFactories
{
    public class DirectWriteOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            if (conditions.SimulationMode)
            {
                return false;
            }
            return !conditions.IsReadOperation
                    && !conditions.ProgrammingMode
                    && !conditions.IsAllChannelsOperation
                    && !conditions.IsGridModeEnabled;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DirectWriteOperation(operationRequest, deviceInfo);
        }
    }
}
