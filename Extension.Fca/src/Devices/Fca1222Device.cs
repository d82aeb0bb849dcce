/*
 * Ties the shared FcaDevice behaviour to one device variant by passing the fixed code 0xA0A2, with
 * both services, to the base constructor.
 */
using lanleLor.Base.Interfaces;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Fca.Devices
{
    public class Fca1222Device : FcaDevice
    {
        public Fca1222Device(ICommunicationController communicationController, IConversionService conversionService) : base(0xA0A2, communicationController, conversionService)
        {
        }
    }
}
