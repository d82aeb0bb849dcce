/*
 * Chooses DaliWriteCommandOperation for writes to PropertiesAccessModeDaliWriteCommand properties,
 * outside programming and simulation mode. These requests carry raw ten-byte commands or the
 * configuration command. The strict match uses the same test as SatisfiesCondition.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Operations;
using lanleLor.Talmevio.ViewModels.Dali;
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
            return conditions.PropertiesAccessMode is PropertiesAccessModeDaliWriteCommand &&
                  !conditions.IsReadOperation
                   && !conditions.ProgrammingMode
                   && !conditions.SimulationMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DaliWriteCommandOperation(operationRequest, deviceInfo, _eventAggregator);
        }
    }
}
