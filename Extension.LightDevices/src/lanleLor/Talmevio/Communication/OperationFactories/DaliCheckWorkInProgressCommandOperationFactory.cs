/*
 * Creates DaliCheckWorkInProgressCommand operations for reads of properties whose access mode is
 * PropertiesAccessModeDaliWorkInProgress, outside programming and simulation mode. It never
 * reports a strict match. Each operation it creates gets the injected event aggregator.
 */
using lanleLor.Base;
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
        /// False for any conditions.
        /// </summary>
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            var propertiesAccessMode = conditions.PropertiesAccessMode as PropertiesAccessModeDaliWorkInProgress;
            return propertiesAccessMode != null &&
                   conditions.IsReadOperation && !conditions.ProgrammingMode &&
                   !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DaliCheckWorkInProgressCommand(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
