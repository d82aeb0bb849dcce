/*
 * Claims every non-simulated write to an indirect-access property other than the programming-mode
 * property, as a strict match. Strict matches are checked first, so an indirect write gets an
 * IndirectWriteOperation even where DirectWriteOperationFactory's loose test, which ignores the
 * access mode, would also accept it.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class IndirectWriteOperationFactory : IOperationFactory
    {
        public PropertiesAccessModeBase StrictMatch => null;

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeIndirect
                && !conditions.IsReadOperation
                && !conditions.ProgrammingMode
                && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new IndirectWriteOperation(operationRequest, deviceInfo);
        }
    }
}
