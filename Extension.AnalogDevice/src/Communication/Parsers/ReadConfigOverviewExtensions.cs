/*
 * HasThresholds is true when any channel instance has threshold 1 or threshold 2 in use, and false
 * for an empty channel list.
 */
using System.Linq;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public static class ReadConfigOverviewExtensions
    {
        public static bool HasThresholds(this IReadConfigOverview config)
        {
            return config.ChannelsInstances.Any(i => i.ChannelTreshold1InUse == AnalogNoYes.Yes || i.ChannelTreshold2InUse == AnalogNoYes.Yes);
        }
    }
}
