/*
 * Decodes a fan status telegram with the stage in byte 0, the speed in byte 1, the fan mode in
 * byte 2, one limitation each in bytes 3 to 5, and status bits in byte 6.
 */
namespace Extension.Hvac.Model
{
    public class FanStatus
    {
        public byte Channel { get; }
        public byte FanIndex { get; }
        public bool Limit1 { get; }
        public bool Limit2 { get; }
        public bool Limit3 { get; }
        public bool SetPoint { get; }
        public bool Fault { get; }
        public bool Forced { get; }
        public bool Automatic { get; }
        public byte Stage { get; }
        public byte Speed { get; }
        public Enums.FanMode FanMode { get; }
        public FanStatus(byte channel, byte fanIndex, byte[] rawData)
        {
            Channel = channel;
            FanIndex = fanIndex;
            // Channel and fan index are set before the length check. A short telegram therefore
            // still reaches the right fan, but it reports stage 0 with no limits.
            if (rawData == null || rawData.Length < 7)
            {
                return;
            }
            Stage = rawData[0];
            Speed = rawData[1];
            // The cast does not check the byte, so an unknown mode keeps its numeric value.
            FanMode = (Enums.FanMode)rawData[2];
            Limit1 = rawData[3] != 0;
            Limit2 = rawData[4] != 0;
            Limit3 = rawData[5] != 0;
            SetPoint = (rawData[6] & 1) == 1;
            Fault = (rawData[6] & 2) == 2;
            Forced = (rawData[6] & 4) == 4;
            // Bits 3, 4, 5 and 7 of byte 6 are not read.
            Automatic = (rawData[6] & 64) == 64;
        }
    }
}
