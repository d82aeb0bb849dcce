/*
 * Claims non-simulated reads of indirect-access properties that span all channels, or a single
 * channel while grid mode is on, and excludes the programming-mode property. For example, an
 * indirect single-channel read with grid mode on lands here, while the same read with grid mode
 * off goes to IndirectReadOperationFactory.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class IndirectReadFromAllChannelsOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeIndirect
                   && conditions.IsReadOperation
                   && (conditions.IsAllChannelsOperation || conditions.IsSingleChannelOperation && conditions.IsGridModeEnabled)
                   && !conditions.ProgrammingMode
                   && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new IndirectReadFromAllChannelsOperation(operationRequest, deviceInfo);
        }
    }
}
