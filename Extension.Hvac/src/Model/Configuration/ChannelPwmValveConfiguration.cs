/*
 * Builds and parses the valve part of a channel configuration for PWM valves, in the same two
 * steps as the 0–10 V variant. The count overload creates one valve entry and one purge entry per
 * PWM valve, plus a general entry, and adds their sizes into Size. The parsing overload then reads
 * valve entries, purge entries and the general entry in that order, passing offset by reference.
 * When there are no PWM valves, the part has Size 0 and parsing returns at once, so the channel's
 * offset is not moved.
 */
namespace Extension.Hvac.Model.Configuration
{
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using Outputs;

    public class ChannelPwmValveConfiguration : IHvacChannelValvesConfigurations
    {
        public IEnumerable<IValveConfiguration> ValvesConfigurations { get; private set; }
        public IEnumerable<IValvePurgeConfiguration> ValvesPurgeConfigurations { get; private set; }
        public IValveGeneralConfiguration GeneralConfiguration { get; private set; }
        public int Size { get; private set; }

        public bool IsEnabled { get; private set; }

        public byte NumberOfPwmValvesPerChannel { get; private set; }
        public byte NumberOf010VValvesPerChannel { get; private set; }

        public void Initialize(byte numberOfPwmValvesPerChannel, byte numberOf010ValvesPerChannel)
        {
            this.NumberOfPwmValvesPerChannel = numberOfPwmValvesPerChannel;
            this.NumberOf010VValvesPerChannel = numberOf010ValvesPerChannel;

            // With zero PWM valves the general entry still exists, but Size is forced to 0, so
            // this part takes no bytes in the channel's layout.
            if (this.NumberOfPwmValvesPerChannel == 0)
            {
                this.ValvesConfigurations = Enumerable.Empty<IValveConfiguration>();
                this.ValvesPurgeConfigurations = Enumerable.Empty<IValvePurgeConfiguration>();
                this.GeneralConfiguration = new ValvePvmGeneralConfiguration();
                this.Size = 0;
                return;
            }

            // Repeat only supplies n items; each one is replaced by a new configuration. For
            // example, 3 gives three ValvePwmConfiguration objects.
            this.ValvesConfigurations = Enumerable.Repeat(0, this.NumberOfPwmValvesPerChannel)
                                                  .Select(v => new ValvePwmConfiguration())
                                                  .ToArray();

            this.ValvesPurgeConfigurations = Enumerable.Repeat(0, this.NumberOfPwmValvesPerChannel)
                                                       .Select(p => new ValvePurgeConfiguration())
                                                       .ToArray();
            this.GeneralConfiguration = new ValvePvmGeneralConfiguration();
            this.Size = this.ValvesConfigurations.Sum(vc => vc.Size) +
                        this.ValvesPurgeConfigurations.Sum(vpc => vpc.Size) +
                        this.GeneralConfiguration.Size;
        }

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            if (this.NumberOfPwmValvesPerChannel == 0)
            {
                return;
            }

            // IsEnabled is true when index 0 of the whole rawData array is zero; this byte is read
            // independently of offset.
            this.IsEnabled = rawData[0] == 0;

            foreach (var valveConfiguration in this.ValvesConfigurations)
            {
                valveConfiguration.Initialize(device, rawData, ref offset);
            }

            foreach (var valvePurgeConfiguration in this.ValvesPurgeConfigurations)
            {
                valvePurgeConfiguration.Initialize(device, rawData, ref offset);
            }

            this.GeneralConfiguration.Initialize(device, rawData, ref offset);
        }
    }
}
