/*
 * Supplies DaliCommandOperation for reads of properties in PropertiesAccessModeDaliCommand mode,
 * outside programming and simulation mode. A strict match uses the same test as
 * SatisfiesCondition.
 */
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

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            // Accepts either a single-channel read with grid mode off, or a read that involves no
            // channels, because && binds tighter than ||.
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliCommand && conditions.IsReadOperation &&
                   (conditions.IsSingleChannelOperation && !conditions.IsGridModeEnabled || conditions.IsNoChannelsOperation) &&
                   (!conditions.ProgrammingMode && !conditions.SimulationMode);
        }


        public IOperation GetOperation(IOperationRequest operationRequest, lanleLor.Base.DeviceInfo deviceInfo)
        {
            return new DaliCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
