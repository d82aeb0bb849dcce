/*
 * Decodes one channel status byte into three yes/no flags: bit 0 for the channel instance and bits
 * 1 and 2 for its two thresholds. ReadConfigOverview builds one of these for each trailing byte,
 * and HasThresholds checks the threshold flags.
 */
using System.Diagnostics;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    [DebuggerDisplay("ChannelInstanceInUse = {ChannelInstanceInUse}, ChannelTreshold1InUse = {ChannelTreshold1InUse}, ChannelTreshold2InUse = {ChannelTreshold2InUse}")]
    public class ChannelInstance
    {
        public ChannelInstance(byte input)
        {
            ChannelInstanceInUse = AnalogDeviceConverters.ToNoYes(input.GetBitAsByte(0));
            ChannelTreshold1InUse = AnalogDeviceConverters.ToNoYes(input.GetBitAsByte(1));
            ChannelTreshold2InUse = AnalogDeviceConverters.ToNoYes(input.GetBitAsByte(2));
        }

        public AnalogNoYes ChannelInstanceInUse { get; private set; }
        public AnalogNoYes ChannelTreshold1InUse { get; private set; }
        public AnalogNoYes ChannelTreshold2InUse { get; private set; }
    }
}
