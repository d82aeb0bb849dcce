/*
 * Groups every configuration part of one channel under its channel number: application, device,
 * fan, valves, relays, inputs, and controller and setpoint parameters. Each part is itself an
 * IHvacConfigurationPart, so the ref offset of Initialize lets the parts be read one after another
 * from the same byte array.
 */
using System.Collections.Generic;
using Extension.Hvac.Model.Configuration;
using Extension.Hvac.Model.Configuration.Inputs;
using Extension.Hvac.Model.Configuration.Outputs;

namespace Extension.Hvac.Interfaces
{
    public interface IHvacChannelConfiguration : IHvacConfigurationPart
    {
        byte Channel { get; }

        IHvacChannelApplicationConfiguration Application { get; }

        IHvacChannelDeviceConfiguration Device { get; }

        IFanConfiguration FanConfiguration { get; }

        IHvacChannelValvesConfigurations ValvesConfigurations { get; }

        IEnumerable<RelayOutputConfiguration> RelaysConfigurations { get; }

        IEnumerable<InputConfiguration> InputConfigurations { get; }

        IHvacConfigurationPart ParaControllerConfiguration { get; }

        ParaSetpointConfiguration ParaSetPointConfiguration { get; }
    }
}
