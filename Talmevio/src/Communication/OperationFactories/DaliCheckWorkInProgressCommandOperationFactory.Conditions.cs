/*
 * Supplies the operation for DALI work-in-progress reads, building a
 * DaliCheckWorkInProgressCommand with the stored event aggregator. It applies only to reads in
 * PropertiesAccessModeDaliWorkInProgress mode, outside programming and simulation mode.
 */
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.OperationFactories
{
    public class DaliCheckWorkInProgressCommandOperationFactory : IOperationFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public DaliCheckWorkInProgressCommandOperationFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Never reports a strict match, unlike the other DALI factories, which repeat
        /// SatisfiesCondition.
        /// </summary>
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliWorkInProgress &&
                   conditions.IsReadOperation && !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, lanleLor.Base.DeviceInfo deviceInfo)
        {
            return new DaliCheckWorkInProgressCommand(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
