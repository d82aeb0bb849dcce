/*
 * A device model of an extension: it builds the operations that read the device's configuration
 * once the connection is established (the extension wraps them in requests).
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Device
{
    public interface IDevice
    {
        IEnumerable<IOperation> CreateOperationsToReadInitially();
    }
}
