/*
 * Adapts the generic value-setter interface to an AAX device's input values, forwarding set and
 * reset to SetInputValue and ResetInputValue.
 */
using lanleLor.Aax.Interfaces;
using lanleLor.AnalogDevice;

namespace lanleLor.Aax.Communication
{
    internal sealed class AaxInputValueSetter : IAnalogDeviceValueSetter
    {
        private readonly IAaxDevice _device;

        internal AaxInputValueSetter(IAaxDevice device)
        {
            _device = device;
        }
        
        /// <summary>
        /// The object index is ignored; the channel alone picks the target.
        /// </summary>
        public void SetValue(byte channelIndex, object value, byte objectIndex)
        {
            _device.SetInputValue(value, channelIndex);
        }
        
        public void ResetValue(byte channelIndex, byte objectIdx)
        {
            _device.ResetInputValue(channelIndex);
        }
    }
}
