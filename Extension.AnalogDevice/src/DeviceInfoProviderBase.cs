/*
 * Base for classes that supply a device's DeviceInfo and cache the loaded instance. On the first
 * Get call it loads the shared device description through AnalogDeviceExtensionHelper and then
 * returns the derived class's GetDeviceInfo result. Later calls return the cached field directly.
 */
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Base;

namespace lanleLor.AnalogDevice
{
    public abstract class DeviceInfoProviderBase
    {
        protected ushort DeviceType;
        protected string DeviceName;

        protected DeviceInfo DeviceInfo = null;

        protected abstract DeviceInfo GetDeviceInfo();

        protected DeviceInfoProviderBase(ushort deviceType, string deviceName)
        {
            DeviceType = deviceType;
            DeviceName = deviceName;
        }

        public DeviceInfo Get<T>() where T : IAnalogDeviceDescriptor, new()
        {
            // Once DeviceInfo is set, the abstract GetDeviceInfo is never called again.
            if (DeviceInfo != null)
            {
                return DeviceInfo;
            }

            DeviceInfo = new AnalogDeviceExtensionHelper().GetDeviceInfo();

            var descriptionGenerator = new AnalogDeviceInfoPropertiesGenerator<T>(new T());

            return GetDeviceInfo();
        }
    }
}
