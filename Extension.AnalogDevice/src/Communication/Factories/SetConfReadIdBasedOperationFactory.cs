/*
 * Builds a SetConfReadIdBasedOperation for read requests whose access mode is
 * SetConfReadIdAccessMode. It passes on the queue held by FactoryBase, so the operation's write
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
    public class SetConfReadIdBasedOperationFactory : FactoryBase<SetConfReadIdAccessMode>
    {
        public SetConfReadIdBasedOperationFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
                : base(timeDrivenCommandQueue)
        {
        }

        /// <summary>
        /// Creates a new operation on every call; no instance is reused.
        /// </summary>
        public override IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new SetConfReadIdBasedOperation(TimeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
