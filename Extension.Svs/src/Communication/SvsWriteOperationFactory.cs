/*
 * Chooses SvsWriteOperation for property access in the SvsWrite mode. SatisfiesCondition is true
 * only when the access mode is PropertiesAccessModeSvsWrite and neither programming nor simulation
 * mode is on; the factory never reports a strict match.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Svs.Communication
{
    public class SvsWriteOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return (conditions.SimulationMode || conditions.PropertiesAccessMode is PropertiesAccessModeSvsWrite) &&
                         !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            // Each request gets a new operation.
            return new SvsWriteOperation(operationRequest, deviceInfo);
        }
    }
}
