/*
 * Ties the shared FcaDevice behaviour to one device variant by passing the fixed code 0xA09F, with
 * both services, to the base constructor.
 */
using lanleLor.Base.Interfaces;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Fca.Devices
{
    public class Fca1112Device : FcaDevice
    {
        public Fca1112Device(ICommunicationController communicationController, IConversionService conversionService) : base(0xA09F, communicationController, conversionService)
        {
        }
    }
}
