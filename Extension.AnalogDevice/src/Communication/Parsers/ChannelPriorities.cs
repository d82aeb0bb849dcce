/*
 * Adds three priority flags, taken from bits 0 to 2 of byte 2, to the response code and channel
 * read by ChannelDataBase; with fewer than three bytes all three stay false.
 */
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class ChannelPriorities : ChannelDataBase
    {
        public ChannelPriorities(byte[] rawData) : base(rawData)
        {
            if (rawData.Length < 3)
                return;

            Priority1 = rawData[2].GetBitAsBool(0);
            Priority2 = rawData[2].GetBitAsBool(1);
            Priority3 = rawData[2].GetBitAsBool(2);
        }

        public bool Priority1 { get; private set; }
        public bool Priority2 { get; private set; }
        public bool Priority3 { get; private set; }
    }
}
