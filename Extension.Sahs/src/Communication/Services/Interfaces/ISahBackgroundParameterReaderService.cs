/* Reads the switch actuators' parameters in the background, channel by channel. */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    public interface ISahBackgroundParameterReaderService : IBackgroundParameterReaderService
    {
        void ExecuteOperations(IParameterServices parameterServices);
    }
}
