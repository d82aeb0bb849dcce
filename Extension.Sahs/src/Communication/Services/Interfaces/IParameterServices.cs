/*
 * Groups session control (reset, revoke, stop), background parameter reading, clearing, and typed
 * service lookup, where GetService accepts only IService types. A channel's parameters are fetched
 * by channel index and function handle.
 */
using System.Collections.Generic;
using Extension.Elvotix.Communication.Model.Parameters;

namespace Extension.Elvotix.Communication.Services.Interfaces
{
    public interface IParameterServices
    {
        void ResetSession();
        void RevokeSession();
        void StopSession();
        void StartBackgroundParametersReading();
        void ForceBackgroundReadingForChannel(ushort channelIndex);
        void ClearServices();
        T GetService<T>() where T : IService;
        IEnumerable<IParameter> GetParametersForChannel(ushort channelIndex, string functionHandle);
    }
}
