/*
 * Reads one binary input's open/close state from a raw response, picking the bit selected by the
 * inherited Channel.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.Fca.Data
{
    public class FcaBinaryInputData : ChannelData
    {
        public FcaBinaryInputState StateOfChannel { get; }
        public FcaBinaryInputData(byte[] rawData) : base(rawData)
        {

            // A response shorter than four bytes leaves StateOfChannel at its default, Open.
            if (rawData.Length < 4)
            {
                return;
            }
            // Example: Channel 2 and rawData[3] = 0b00000100 gives bit 1, which casts to Close.
            var stateBit = (rawData[3] >> Channel) & 1;
            StateOfChannel = (FcaBinaryInputState)stateBit;
        }
    }
}
