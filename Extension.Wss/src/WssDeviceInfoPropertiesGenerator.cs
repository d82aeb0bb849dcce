/*
 * Supplies the device-info properties for this device by reusing the analog-device generator with
 * this device's descriptor, changing only how the channel-configuration read is built.
 */
using lanleLor.AnalogDevice;
using lanleLor.Base;
using lanleLor.Wss.Model;

namespace lanleLor.Wss
{
    public class WssDeviceInfoPropertiesGenerator : AnalogDeviceInfoPropertiesGenerator<WssDeviceDescriptor>
    {
        public WssDeviceInfoPropertiesGenerator()
            : base(new WssDeviceDescriptor())
        {
        }

        protected override DeviceInfoProperty CreatePidReadInputChannelConfigurationProperty(byte channelNumber)
        {
            var deviceInfoProperty = base.CreatePidReadInputChannelConfigurationProperty(channelNumber);
            // Only the element count differs from the property the base builds; every other
            // setting is kept as it comes back.
            deviceInfoProperty.Elements = 24;
            return deviceInfoProperty;
        }
    }
}
