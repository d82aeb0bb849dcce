/*
 * Extends the analog device contract with typed configuration-overview and date-time access.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Device;

namespace lanleLor.Wss.Model;

public interface IWssDevice: IAnalogDevice
{
    ReadConfigOverview ReadConfigOverview { get; }
    RdDateTime RdDateTime { get; }
} 
