/*
 * Ties the shared FcaDevice behaviour to one device variant by passing the fixed code 0xA0A0, with
 * both services, to the base constructor.
 */
using lanleLor.Base.Interfaces;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Fca.Devices
{
    public class Fca1122Device : FcaDevice
    {
        public Fca1122Device(ICommunicationController communicationController, IConversionService conversionService) : base(0xA0A0, communicationController, conversionService)
        {
        }
    }
}
