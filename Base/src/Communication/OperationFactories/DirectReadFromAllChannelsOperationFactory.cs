/*
 * Claims non-simulated reads of direct-access properties that span all channels, or a single
 * channel while grid mode is on, and excludes the programming-mode property. An all-channels
 * direct read goes here whether or not grid mode is on. A single-channel one goes here only with
 * grid mode on, and otherwise goes to DirectReadOperationFactory.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class DirectReadFromAllChannelsOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeDirect 
                   && conditions.IsReadOperation
                   && (conditions.IsAllChannelsOperation || conditions.IsSingleChannelOperation && conditions.IsGridModeEnabled)
                   && !conditions.ProgrammingMode
                   && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DirectReadFromAllChannelsOperation(operationRequest, deviceInfo);
        }
    }
}
