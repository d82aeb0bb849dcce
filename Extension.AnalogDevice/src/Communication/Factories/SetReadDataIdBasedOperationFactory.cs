/*
 * Builds a SetReadDataIdBasedOperation for read requests whose access mode is
 * SetReadDataIdAccessMode. It passes on the queue held by FactoryBase, so the operation's write
 * and read go through that queue.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.AnalogDevice.Communication.Factories
{
    public class SetReadDataIdBasedOperationFactory : FactoryBase<SetReadDataIdAccessMode>
    {
        public SetReadDataIdBasedOperationFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
            : base(timeDrivenCommandQueue)
        {
        }

        /// <summary>
        /// Creates a new operation on every call; no instance is reused.
        /// </summary>
        public override IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new SetReadDataIdBasedOperation(TimeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
