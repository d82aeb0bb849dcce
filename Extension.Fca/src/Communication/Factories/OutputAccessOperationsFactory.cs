/*
 * Builds a SetChannelAndReadOutputParameter for requests FactoryBase accepts, namely reads of
 * OutputAccessMode properties outside programming and simulation mode, passing the shared queue.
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
    /// Output access operations factory.
    /// </summary>
    public class OutputAccessOperationsFactory : FactoryBase<OutputAccessMode>
    {
        public OutputAccessOperationsFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue) : base(timeDrivenCommandQueue)
        {
        }

        public override IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            // Performs no checks of its own; it creates an operation for any request it is given.
            return new SetChannelAndReadOutputParameter(this.TimeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
