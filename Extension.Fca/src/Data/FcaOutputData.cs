/*
 * Decodes a raw output channel response. Byte 0 is the channel number, byte 1 holds the staircase,
 * time-lock and output-lock flags, and byte 2 holds the switching result and contact position.
 */
using lanleLor.Fca.Model;
using lanleLor.Utils;

namespace lanleLor.Fca.Data
{
    public class FcaOutputData
    {
        public byte ChannelNumber { get; }

        public bool TimeFunctionIsLocked { get; }

        public bool StaircaseLightIsRuning { get; }

        public bool OutputIsLocked { get; }

        public bool ResultOfSwitching { get; }

        public byte PositionRaw { get; }

        public Position Position { get; }

        public FcaOutputData(byte[] data)
        {
            // Fewer than three bytes leaves every property at its default, so Position reads as
            // Closed (0).
            if (data.Length < 3)
            {
                return;
            }
            ChannelNumber = data[0];
            StaircaseLightIsRuning = data[1].GetBitAsBool(0);
            TimeFunctionIsLocked = data[1].GetBitAsBool(1);
            OutputIsLocked = data[1].GetBitAsBool(3);

            ResultOfSwitching = data[2].GetBitAsBool(0);
            // PositionRaw and Position read the same bit; Position only casts it, 1 to Open and 0
            // to Closed.
            PositionRaw = data[2].GetBitAsByte(7);
            Position = (Position)data[2].GetBitAsByte(7);
        }
    }
}
