/*
 * The properties filter of the AE/S model, under its own type for registration and injection.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Aes.Model
{
    public interface IAesPropertiesFilter : IAnalogDevicePropertiesFilter
    {
    }
}
