/*
 * A unit of device communication that the communication controller executes: it runs its commands
 * through the device access it is given and reports one result per property it handled.
 */
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces.Communication
{
    public interface IOperation
    {
        string Name { get; }
        string UserFriendlyName { get; set; }
        string Caption { get; set; }
        object Value { get; }
        string DetailedInformation { get; set; }
        DeviceInfoProperty DeviceInfoProperty { get; }

        IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate);
    }
}
