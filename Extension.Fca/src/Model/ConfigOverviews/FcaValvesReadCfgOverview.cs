/*
 * Parses a valve configuration read: a bit range of the first byte holds the channel instance
 * count, and every later byte becomes one valve channel overview.
 */
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.ConfigOverviews
{
    public class FcaValvesReadCfgOverview
    {
        public byte NumberOfChannelInstances { get; }
        public FcaValveChannelConfigOverview[] ValveChannelsConfigOverviews { get; }

        public FcaValvesReadCfgOverview(byte[] rawData)
        {
            NumberOfChannelInstances = rawData[0].GetRangeAsByte(0, 4);
            
            // No channel number is stored, so the array position is the only channel identity.
            ValveChannelsConfigOverviews = rawData.Skip(1)
                .Select(b => new FcaValveChannelConfigOverview(b))
                .ToArray();
        }
    }
}
