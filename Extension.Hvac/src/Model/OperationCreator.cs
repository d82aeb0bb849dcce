/*
 * Returns an empty operation sequence for every channel and instance.
 */
namespace Extension.Hvac.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using lanleLor.Base.Interfaces.Communication;

    public class OperationCreator
    {
        private const byte DefaultChannel = 0;
        private const byte DefaultInstanceId = 0;

        public IEnumerable<IOperation> CreateFanOperations(byte channel, byte instanceId)
        {
            return Enumerable.Empty<IOperation>();
        }
    }
}
