/*
 * Parses one channel's configuration bytes. The type byte at index 1 flags the channel as rain
 * amount, rain on/off or other sensor, and two 32-bit output limits are read from fixed offsets.
 */
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.Model
{
    public class WssChannelConfiguration : StandardAnalogInputChannelConfiguration
    {
        public const byte RainAmount = 0x17;
        public const byte RainOnOff = 0x18;
        public const byte OtherSensor = 0x1D;

        public bool ChannelIsRainOnOff { get; }
        public bool ChannelIsRainAmount { get; }
        public bool ChannelIsOtherSensor { get; }

        public WssChannelConfiguration(byte[] bytes)
            : base(bytes)
        {
            // Fill runs after the base constructor and before the checks below, which read
            // SignalType and override ChannelInUse.
            Fill(bytes);
            ChannelIsRainOnOff = bytes[1] == RainOnOff;
            ChannelIsRainAmount = bytes[1] == RainAmount;
            ChannelIsOtherSensor = bytes[1] == OtherSensor;
            // A channel of these three types is forced to Used, whatever in-use value was parsed.
            if (ChannelIsRainOnOff || ChannelIsRainAmount || ChannelIsOtherSensor)
            {
                ChannelInUse = AnalogNoYes.Used;
            }

            if (SignalType == SignalType.FloatingPoint)
            {
                ChannelInUse = AnalogNoYes.Used;
            }

            // This reads 4 bytes at offsets 15 and 19 in machine byte order, so the array needs at
            // least 23 bytes; a shorter array makes ToInt32 throw ArgumentException.
            OutputValueAtLowerLimit = System.BitConverter.ToInt32(bytes.Skip(15).ToArray(), 0);
            OutputValueAtUpperLimit = System.BitConverter.ToInt32(bytes.Skip(19).ToArray(), 0);
        }
    }
}
