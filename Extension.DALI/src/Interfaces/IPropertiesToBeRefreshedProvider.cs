/*
 * Operations that read the state of one output again after it was changed.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.DALI.Interfaces
{
    public interface IPropertiesToBeRefreshedProvider
    {
        IEnumerable<IOperation> GetAllToBeRefreshed(byte channel);

        IEnumerable<IOperationRequest> GetOperationsToBeExecutedAfterResettingBallast(byte channel);

        IEnumerable<IOperation> GetOperationsToBeExecutedAfterNewDaliAddressing(byte channel);
    }
}
