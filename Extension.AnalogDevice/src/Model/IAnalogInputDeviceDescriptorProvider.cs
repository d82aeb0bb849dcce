/*
 * Supplies the device descriptor for an analog input device model.
 */
namespace lanleLor.AnalogDevice.Model
{
    using Interfaces;

    public interface IAnalogInputDeviceDescriptorProvider
    {
        IAnalogDeviceDescriptor GetAnalogDeviceDescriptor();
    }
}
