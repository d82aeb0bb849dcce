/*
 * Factory for device operations. One call builds the fan operations for a channel and instance
 * that feed the given receivers, and the other builds a single set-stage operation.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.Hvac.Interfaces
{
    public interface IOperationCreator
    {
        IEnumerable<IOperation> CreateFanOperations(byte channel, byte instanceId,
            IEnumerable<IFanDataReceiver> fanDataReceivers);

        IOperation CreateSetFanStageOperation(byte channel, byte instanceId, byte stage);
    }
}
