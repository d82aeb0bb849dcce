/*
 * Loads the analog device's DeviceInfo by passing a fixed knxml resource name and this helper's
 * type to DeviceInfoExtension.LoadDeviceInfo.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.Base;

namespace lanleLor.AnalogDevice
{
    public class AnalogDeviceExtensionHelper
    {
        public DeviceInfo GetDeviceInfo()
        {
            return
                DeviceInfoExtension.LoadDeviceInfo("lanleLor.AnalogDevice.AnalogDevice.knxml",
                    typeof(AnalogDeviceExtensionHelper));
        }

        public void SendBlockConfigurationModeEvent(IEventAggregator eventAggregator)
        {
        }
    }
}
