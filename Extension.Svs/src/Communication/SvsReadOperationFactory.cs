/*
 * Chooses SvsReadOperation for property access in the SvsRead mode. SatisfiesCondition is true
 * only when the access mode is PropertiesAccessModeSvsRead and neither programming nor simulation
 * mode is on; the factory never reports a strict match.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Svs.Communication
{
    public class SvsReadOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return (conditions.SimulationMode || conditions.PropertiesAccessMode is PropertiesAccessModeSvsRead) &&
                         !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new SvsReadOperation(operationRequest, deviceInfo);
        }
    }
}
