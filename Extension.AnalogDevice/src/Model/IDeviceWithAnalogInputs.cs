/*
 * Sets an analog input channel to a value or resets it.
 */
namespace lanleLor.AnalogDevice.Model
{
    public interface IDeviceWithAnalogInputs
    {
        void SetAnalogInputValue(byte channelIndex, object value);
        void ResetAnalogInputValue(byte channelIndex);
    }
}
