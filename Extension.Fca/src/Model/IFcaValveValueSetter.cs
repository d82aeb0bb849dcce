/*
 * Declares a valve setter that takes a channel index and an untyped value.
 */
using lanleLor.AnalogDevice;

namespace lanleLor.Fca.Model
{
    /// <summary>
    /// Analog device value setter.
    /// </summary>
    public interface IFcaValveValueSetter : IAnalogDeviceValueSetter
    {
        void SetValue(byte channelIndex, object value);
    }
}
