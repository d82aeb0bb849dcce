/*
 * Builds a SetConfReadIdBasedOperation, sharing the factory's command queue, for read requests
 * whose access mode is SetConfReadIdAccessMode, following the selection rule in FactoryBase.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Communication.Factories
{
    public class SetConfReadIdBasedOperationFactory : FactoryBase<SetConfReadIdAccessMode>
    {
        public SetConfReadIdBasedOperationFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
            : base(timeDrivenCommandQueue)
        {

        }

        /// <summary>
        /// A new operation is built for every request, bound to that request's property and device
        /// info.
        /// </summary>
        public override IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new SetConfReadIdBasedOperation(TimeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
