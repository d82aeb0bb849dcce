/*
 * Ties the shared FcaDevice behaviour to one device variant by passing the fixed code 0xA0A1, with
 * both services, to the base constructor.
 */
using lanleLor.Base.Interfaces;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Fca.Devices
{
    public class Fca1212Device : FcaDevice
    {
        public Fca1212Device(ICommunicationController communicationController, IConversionService conversionService) : base(0xA0A1, communicationController, conversionService)
        {
        }
    }
}
