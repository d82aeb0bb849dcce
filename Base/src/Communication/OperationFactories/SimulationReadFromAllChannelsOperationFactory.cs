/*
 * Claims simulated requests that span all channels or run with grid mode on. It does not check
 * whether the request is a read, nor its access mode or property, and it never claims a strict
 * match. For example, a simulated single-channel request with grid mode on is accepted here.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class SimulationReadFromAllChannelsOperationFactory : IOperationFactory
    {
        public PropertiesAccessModeBase StrictMatch => null;

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.SimulationMode && (conditions.IsAllChannelsOperation || conditions.IsGridModeEnabled);
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new SimulationReadFromAllChannelsOperation(operationRequest, deviceInfo);
        }
    }
}
