/*
 * Builds write-then-read operations for non-simulated requests with WriteAndThenReadAccess. Each
 * one gets the command queue this factory received at construction, so all of them queue on that
 * same instance. Because the strict test equals the loose one, a match here is found in the
 * manager's first pass, and loose factories are never consulted.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class WriteThenReadOperationFactory : IOperationFactory
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _commandQueue;

        public WriteThenReadOperationFactory(ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue)
        {
            _commandQueue = commandQueue;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return SatisfiesCondition(conditions);
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return !conditions.SimulationMode && conditions.PropertiesAccessMode is WriteAndThenReadAccess;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new WriteThenReadOperation(operationRequest, deviceInfo, _commandQueue);
        }
    }
}
