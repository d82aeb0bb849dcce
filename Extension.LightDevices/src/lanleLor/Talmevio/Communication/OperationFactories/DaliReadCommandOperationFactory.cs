/*
 * Chooses DaliCommandOperation for reads of PropertiesAccessModeDaliCommand properties, outside
 * programming and simulation mode. The strict match uses the same test as SatisfiesCondition, and
 * the injected event aggregator goes to each new operation.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.OperationFactories
{
    public class DaliReadCommandOperationFactory : IOperationFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public DaliReadCommandOperationFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        /// <summary>
        /// Accepts a single channel with grid mode off, or an operation with no channels;
        /// multi-channel reads and grid mode are refused.
        /// </summary>
        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliCommand &&
                   conditions.IsReadOperation
                   && ((conditions.IsSingleChannelOperation && !conditions.IsGridModeEnabled) ||
                       conditions.IsNoChannelsOperation)
                   && !conditions.ProgrammingMode
                   && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DaliCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
