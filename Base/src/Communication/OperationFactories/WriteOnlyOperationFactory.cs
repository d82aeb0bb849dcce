/*
 * Handles properties whose access mode is WriteOnlyAccess. Its strict test ignores simulation mode
 * while its loose test excludes it, so a write-only property in simulation is still claimed
 * strictly and gets a WriteOnlyOperation.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class WriteOnlyOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is WriteOnlyAccess;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return !conditions.SimulationMode && conditions.PropertiesAccessMode is WriteOnlyAccess;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new WriteOnlyOperation(operationRequest, deviceInfo);
        }
    }
}
