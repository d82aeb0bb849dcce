/*
 * Purge mode of one valve, read from raw bytes through the inherited Initialize.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Interfaces
{
    public interface IValvePurgeConfiguration : IHvacConfigurationPart
    {
        Purge PurgeMode { get; }
    }
}
