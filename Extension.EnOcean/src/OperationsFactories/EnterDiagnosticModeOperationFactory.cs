/*
 * Lets the operation lookup pick EnterDiagnosticModeOperation for a write-only property named
 * EnterDiagnosticMode on an EnOcean device outside simulation mode, building the operation around
 * the requested property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.EnOcean.Communication;
using lanleLor.EnOcean.Operations;

namespace lanleLor.EnOcean.OperationsFactories
{
    public class EnterDiagnosticModeOperationFactory : IOperationFactory
    {

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            // Strict and loose matching use the same test, so this factory never matches loosely
            // without also matching strictly.
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return !conditions.SimulationMode && conditions.PropertiesAccessMode is PropertiesAccessModeEnOcean &&
                   conditions.PropertyIsWriteOnly && conditions.PropertyName == "EnterDiagnosticMode";
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new EnterDiagnosticModeOperation(deviceInfo, operationRequest.DeviceInfoProperty);
        }
    }
}
