/*
 * Defines the device type Aaa212Extension works with: it passes false to the base device and sets
 * a descriptor of (false, 2).
 */
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax.Devices
{
    public class Aaa212Device : AaxDevice
    {
        public Aaa212Device(ICommunicationController communicationController, IAaxConversionService conversionService) 
            : base(communicationController, conversionService, false)
        {
            // The 2 matches the channel count Aaa212Extension passes to SimulatedDeviceCreator.
            DeviceDescriptor = new AaxDeviceDescriptor(false, 2);
        }
    }
}
