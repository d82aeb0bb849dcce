/*
 * Runs one operation against the connected device right away and hands back its results (the
 * firmware update and the device models that read or write outside the scheduled refresh).
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.Interfaces
{
    public interface ICommunicationService
    {
        IEnumerable<IOperationResult> ExecuteOperation(IOperation operation);
    }
}
