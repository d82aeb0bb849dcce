/*
 * Supplies DaliWriteCommandOperation for writes to properties in
 * PropertiesAccessModeDaliWriteCommand mode, outside programming and simulation mode. A strict
 * match uses the same test as SatisfiesCondition, so this factory is chosen only when all of these
 * conditions hold.
 */
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.OperationFactories
{
    public class DaliWriteOperationFactory : IOperationFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public DaliWriteOperationFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliWriteCommand && !conditions.IsReadOperation && !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, lanleLor.Base.DeviceInfo deviceInfo)
        {
            return new DaliWriteCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
