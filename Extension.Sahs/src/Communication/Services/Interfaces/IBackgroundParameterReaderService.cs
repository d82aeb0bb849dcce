/*
 * Starts background parameter reading with a given parameter-services instance, and can force
 * reading for a single channel.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    public interface IBackgroundParameterReaderService
    {
        void StartBackgroundParametersReading(IParameterServices parameterServices);
        void ForceBackgroundReadingForChannel(ushort channelIndex);
    }
}
