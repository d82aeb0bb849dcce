/*
 * Builds a SetChannelAndReadFanParameter for requests FactoryBase accepts, namely reads of
 * FanAccessMode properties outside programming and simulation mode, handing on the shared command
 * queue.
 */
namespace lanleLor.Fca.Communication.Factories
{
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Communication;
    using lanleLor.Fca.Communication.AccessModes;
    using lanleLor.Fca.Communication.Operations;
    using lanleLor.Base;

    /// <summary>
    /// Fan access operations factory.
    /// </summary>
    public class FanAccessOperationsFactory : FactoryBase<FanAccessMode>
    {
        public FanAccessOperationsFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue) : base(timeDrivenCommandQueue)
        {
        }

        public override IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            // Performs no checks of its own; it creates an operation for any request it is given.
            return new SetChannelAndReadFanParameter(this.TimeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
