/*
 * Claims non-simulated reads of indirect-access properties that target one channel with grid mode
 * off, or no channels, and excludes the programming-mode property. It is the counterpart of
 * IndirectReadFromAllChannelsOperationFactory: for an indirect single-channel read, the grid-mode
 * flag alone decides between the two.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class IndirectReadOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeIndirect 
                && conditions.IsReadOperation
                && ((conditions.IsSingleChannelOperation && !conditions.IsGridModeEnabled)
                    || conditions.IsNoChannelsOperation)
                && !conditions.ProgrammingMode
                && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new IndirectReadOperation(operationRequest, deviceInfo);
        }
    }
}
