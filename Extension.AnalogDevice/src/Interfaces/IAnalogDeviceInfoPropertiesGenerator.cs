/*
 * Marks a generator of analog-device info properties; device-specific generator interfaces extend
 * it with their own property factories.
 */
namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IAnalogDeviceInfoPropertiesGenerator
    {
    }
}
