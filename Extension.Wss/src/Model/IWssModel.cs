/*
 * Extends the analog-device model contract with the clock reading and the typed configuration
 * overview.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.Model
{
    public interface IWssModel : IAnalogDeviceModel
    {
        RdDateTime RdDateTime { get; }
        ReadConfigOverview ReadConfigOverview { get; }
    }
}
