/*
 * Parses a binary-inputs configuration read: the first byte holds the channel instance count in a
 * bit range, and each later byte becomes one channel overview.
 */
using lanleLor.Utils;
using System.Linq;

namespace lanleLor.Fca.Model.ConfigOverviews
{
    public class FcaBinaryInputsReadCfgOverview
    {
        public byte NumberOfChannelInstances { get; }
        public FcaBinaryInputChannelConfigOverview[] BinaryInputChannelConfigOverviews { get; }

        public FcaBinaryInputsReadCfgOverview(byte[] rawData)
        {
            NumberOfChannelInstances = rawData[0].GetRangeAsByte(0, 4);

            // Channel numbers count from the byte after the header, so rawData[1] is channel 0;
            // the array length follows the data length, not NumberOfChannelInstances.
            BinaryInputChannelConfigOverviews = rawData.Skip(1)
                .Select((rawByte, index) => new FcaBinaryInputChannelConfigOverview((byte)index, rawByte))
                .ToArray();
        }
    }
}
