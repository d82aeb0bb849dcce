/*
 * Wraps a device descriptor together with a names generator built for the same descriptor type.
 * The constructor reads the descriptor's main communication object id and keeps it for this
 * instance.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.AnalogDevice
{
    public class AnalogDeviceInfoPropertiesGenerator<T> where T : IAnalogDeviceDescriptor, new()
    {
        protected readonly IAnalogDevicePropertiesNamesGenerator NamesGenerator;

        protected readonly T DeviceDescriptor;
        private readonly byte _objectId;

        public AnalogDeviceInfoPropertiesGenerator(T deviceDescriptor)
        {
            NamesGenerator = new AnalogDevicePropertiesNamesGenerator<T>();
            _objectId = deviceDescriptor.MainCommunicationObjectId;
            DeviceDescriptor = deviceDescriptor;
        }
    }
}
