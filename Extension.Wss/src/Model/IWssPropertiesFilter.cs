/*
 * The properties filter of the WS/S, under its own type for registration and injection.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wss.Model
{
    public interface IWssPropertiesFilter : IAnalogDevicePropertiesFilter
    {
    }
}
