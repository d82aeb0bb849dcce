/*
 * Builds this device's info properties by reusing the generic analog generator with its own
 * descriptor, changing only the channel input configuration read property.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Aes.Model;
using lanleLor.Base;

namespace lanleLor.Aes
{
    public class AesDeviceInfoPropertiesGenerator : AnalogDeviceInfoPropertiesGenerator<AesDeviceDescriptor>
    {
        public AesDeviceInfoPropertiesGenerator()
            : base(new AesDeviceDescriptor())
        {
        }

        protected override DeviceInfoProperty CreatePidReadInputChannelConfigurationProperty(byte channelNumber)
        {
            var property = base.CreatePidReadInputChannelConfigurationProperty(channelNumber);
            // Replaces the element count set by the base property; every other setting of the
            // property comes from the base method.
            property.Elements = 24;
            return property;
        }
    }
}
