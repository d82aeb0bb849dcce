/*
 * An operation that does nothing: handed back where a request has nothing to send to the device
 * (for example toggling an additional function that the group doesn't have). Executing it reports no result.
 */
using lanleLor.Base.Interfaces.Communication;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Communication.Operations
{
    public class BlankOperation : Operation
    {
        public BlankOperation()
            : base(null, null)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            return Enumerable.Empty<IOperationResult>();
        }
    }
}
