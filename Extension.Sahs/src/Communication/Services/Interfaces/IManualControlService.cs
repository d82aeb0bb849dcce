/*
 * Exposes the manual control model and its operation requests, a callback read of manual-operation
 * status as raw bytes, and a void call taking a bool to end manual operation.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface IManualControlService : IService
    {
        ManualControl GetManualControlParameters();

        IEnumerable<IOperationRequest> GetAllManualControlOperation();

        void ReadManualOperationStatus(System.Action<byte[]> responseAction);
        void EndManualOperation(bool endManualOperation);
    }
}
