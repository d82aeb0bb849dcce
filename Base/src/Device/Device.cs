/*
 * Base of an extension's device model: it keeps the communication controller that schedules the
 * device's operations. By default no operation is read initially.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Device
{
    public abstract class Device : IDevice
    {
        protected Device(ICommunicationController communicationController)
        {
            CommunicationController = communicationController;
        }

        protected ICommunicationController CommunicationController { get; }

        public virtual IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            return Enumerable.Empty<IOperation>();
        }
    }
}
