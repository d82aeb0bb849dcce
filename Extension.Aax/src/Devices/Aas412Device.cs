/*
 * Counterpart of Aaa212Device for Aas412Extension: it passes true to the base device and sets a
 * descriptor of (true, 4).
 */
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax.Devices
{
    public class Aas412Device : AaxDevice
    {
        public Aas412Device(ICommunicationController communicationController, IAaxConversionService conversionService) 
            : base(communicationController, conversionService, true)
        {
            DeviceDescriptor = new AaxDeviceDescriptor(true, 4);
        }
    }
}
