/*
 * Builds write-then-read-multiple operations for non-simulated requests whose access mode is
 * WriteThenReadMultiplePropertiesAccess, and gives each one the command queue injected here. Its
 * strict test is the same as its loose test, so it is picked before any loose factory, such as
 * DirectWriteOperationFactory, that would also accept the request.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class WriteThenReadMultiplePropertiesOperationFactory : IOperationFactory
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _commandQueue;

        public WriteThenReadMultiplePropertiesOperationFactory(ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue)
        {
            _commandQueue = commandQueue;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return !conditions.SimulationMode && conditions.PropertiesAccessMode is WriteThenReadMultiplePropertiesAccess;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new WriteThenReadMultiplePropertiesOperation(operationRequest, deviceInfo, _commandQueue);
        }
    }
}
