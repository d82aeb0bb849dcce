/*
 * Holds a channel's valve settings: a configuration and a purge configuration per valve, shared
 * general settings, and the number of PWM and 0–10 V valves.
 */
using System.Collections.Generic;

namespace Extension.Hvac.Interfaces
{
    public interface IHvacChannelValvesConfigurations : IHvacConfigurationPart
    {
        IEnumerable<IValveConfiguration> ValvesConfigurations { get; }

        IEnumerable<IValvePurgeConfiguration> ValvesPurgeConfigurations { get; }

        IValveGeneralConfiguration GeneralConfiguration { get; }

        byte NumberOfPwmValvesPerChannel { get; }

        byte NumberOf010VValvesPerChannel { get; }

        /// <summary>
        /// Overload that takes the PWM and 0–10 V valve counts per channel. It is separate from the
        /// inherited Initialize, which reads raw bytes.
        /// </summary>
        void Initialize(byte numberOfPwmValvesPerChannel, byte numberOf010ValvesPerChannel);
    }
}
