/*
 * Adapts the generic value-setter interface to an AAX device's outputs, forwarding to the physical
 * value methods, which scale before sending.
 */
using lanleLor.Aax.Interfaces;
using lanleLor.AnalogDevice;

namespace lanleLor.Aax.Communication
{
    internal sealed class AaxPhysicalValueSetter : IAnalogDeviceValueSetter
    {
        private readonly IAaxDevice _device;
        
        public AaxPhysicalValueSetter(IAaxDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// The object index is ignored; the channel alone picks the output.
        /// </summary>
        public void SetValue(byte channelIndex, object value, byte objectIndex)
        {
            _device.SetPhysicalValue(value, channelIndex);
        }

        public void ResetValue(byte channelIndex, byte objectIdx)
        {
            _device.ResetPhysicalValue(channelIndex);
        }
    }
}
