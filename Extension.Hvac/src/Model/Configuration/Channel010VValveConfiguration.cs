/*
 * Builds and parses the valve part of a channel configuration for 0–10 V valves. The count
 * overload of Initialize creates one valve entry and one purge entry per 0–10 V valve, plus one
 * general entry, and adds their sizes into Size. The parsing overload then reads from rawData in a
 * fixed order: all valve entries, then all purge entries, then the general entry. The same offset
 * is passed by reference through every entry, so each one starts where the previous one stopped.
 */
namespace Extension.Hvac.Model.Configuration
{
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using Outputs;

    public class Channel010VValveConfiguration : IHvacChannelValvesConfigurations
    {
        public int Size { get; private set; }
        /// <summary>
        /// Requires the count overload to have run first, because the three collections and the
        /// general entry are only assigned there.
        /// </summary>
        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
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

        public IEnumerable<IValveConfiguration> ValvesConfigurations { get; private set; }
        public IEnumerable<IValvePurgeConfiguration> ValvesPurgeConfigurations { get; private set; }
        public IValveGeneralConfiguration GeneralConfiguration { get; private set; }

        public byte NumberOfPwmValvesPerChannel { get; private set; }
        public byte NumberOf010VValvesPerChannel { get; private set; }

        public void Initialize(byte numberOfPwmValvesPerChannel, byte numberOf010ValvesPerChannel)
        {
            this.NumberOfPwmValvesPerChannel = numberOfPwmValvesPerChannel;
            this.NumberOf010VValvesPerChannel = numberOf010ValvesPerChannel;

            if (this.NumberOf010VValvesPerChannel == 0)
            {
                this.ValvesConfigurations = Enumerable.Empty<IValveConfiguration>();
                this.ValvesPurgeConfigurations = Enumerable.Empty<IValvePurgeConfiguration>();
            }

            // ToArray creates the entries once, so the objects parsed later are the same ones that
            // were sized here; for example, a count of 2 gives two Valve10VConfiguration
            // instances.
            this.ValvesConfigurations = Enumerable.Range(0, this.NumberOf010VValvesPerChannel)
                                                  .Select(vc => new Valve10VConfiguration())
                                                  .ToArray();

            this.ValvesPurgeConfigurations = Enumerable.Range(0, this.NumberOf010VValvesPerChannel)
                                                  .Select(vpc => new ValvePurgeConfiguration())
                                                  .ToArray();
            this.GeneralConfiguration = new Valve10VGeneralConfiguration();
            // Size is the total byte span of this part. For example, with two valves it is two
            // valve sizes plus two purge sizes plus the general size.
            this.Size = this.ValvesConfigurations.Sum(vc => vc.Size) +
                        this.ValvesPurgeConfigurations.Sum(vc => vc.Size) +
                        this.GeneralConfiguration.Size;
        }
    }
}
