/*
 * Decodes a threshold state response of at least 12 bytes. Byte 1 packs the channel index in its
 * low nibble and the threshold number in its high nibble. Bytes 3 to 6 and 7 to 10 are the lower
 * and upper threshold values, kept raw. Bits 0 and 1 of byte 11 give the state and whether the
 * output was actively sent. Shorter input leaves every property at its default, with both value
 * arrays null.
 */
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class ThresholdData
    {
        public ThresholdData(byte[] bytes)
        {
            if (bytes.Count() < 12)
                return;
            ResponseCode = bytes[0];
            ChannelIndex = bytes[1].GetRangeAsByte(0, 3);
            ThresholdNumber = bytes[1].GetRangeAsByte(4, 7);
            OutputObjectValue = bytes[2];
            LowerTresholdValue = bytes.Skip(3).Take(4).ToArray();
            UpperTresholdValue = bytes.Skip(7).Take(4).ToArray();
            ThresholdState = AnalogDeviceConverters.ToTresholdState(bytes[11].GetBitAsByte(0));
            OutputObjectActivelySent = AnalogDeviceConverters.ToNoYes(bytes[11].GetBitAsByte(1));
        }

        public byte ResponseCode { get; private set; }
        public int ChannelIndex { get; private set; }
        public int ThresholdNumber { get; private set; }
        public byte OutputObjectValue { get; private set; }
        public byte[] LowerTresholdValue { get; private set; }
        public byte[] UpperTresholdValue { get; private set; }
        public AnalogThresholdState ThresholdState { get; private set; }
        public AnalogNoYes OutputObjectActivelySent { get; private set; }
    }
}
