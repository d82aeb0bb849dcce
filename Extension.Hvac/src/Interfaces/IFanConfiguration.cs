/*
 * Read-only fan settings of a channel, filled from raw bytes through the inherited Initialize.
 */
using Extension.Hvac.Model;

namespace Extension.Hvac.Interfaces
{
    public interface IFanConfiguration : IHvacConfigurationPart
    {
        FanType FanType { get; }

        FanOperatingMode FanOperatingMode { get; }
    }
}
