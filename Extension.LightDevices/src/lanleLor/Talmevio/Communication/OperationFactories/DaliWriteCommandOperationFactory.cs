/*
 * Chooses DaliCommandOperation for writes to PropertiesAccessModeDaliCommand properties, outside
 * programming and simulation mode. The strict match uses the same test as SatisfiesCondition.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.OperationFactories
{
    public class DaliWriteCommandOperationFactory : IOperationFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public DaliWriteCommandOperationFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliCommand &&
                   !conditions.IsReadOperation
                   && !conditions.ProgrammingMode
                   && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            // The same class the read factory creates; either way it sends the property's Data
            // pattern and checks its Response.
            return new DaliCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
