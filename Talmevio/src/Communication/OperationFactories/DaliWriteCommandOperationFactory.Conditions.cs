/*
 * Supplies DaliCommandOperation for writes in PropertiesAccessModeDaliCommand mode, outside
 * programming and simulation mode. Reads and writes in that mode therefore run the same Data and
 * Response exchange. A strict match uses the same test as SatisfiesCondition.
 */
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
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliCommand && !conditions.IsReadOperation && !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, lanleLor.Base.DeviceInfo deviceInfo)
        {
            return new DaliCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
