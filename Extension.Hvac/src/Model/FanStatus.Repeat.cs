/*
 * Decodes a seven-byte fan status frame: stage, speed and mode bytes, then three limitation bytes,
 * then a flag byte.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model
{
    public class FanStatus
    {
        #region Properties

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

        public FanMode FanMode { get; }

        #endregion Properties

        #region Constructor

        public FanStatus(byte channel, byte fanIndex, byte[] rawData)
        {
            Channel = channel;
            FanIndex = fanIndex;
            // With null or fewer than seven bytes, only Channel and FanIndex are set; every other
            // property keeps its default.
            if (rawData == null || rawData.Length < 7)
            {
                return;
            }

            Stage = rawData[0];
            Speed = rawData[1];
            // The cast does not check that the byte names a defined FanMode member.
            FanMode = (FanMode)rawData[2];
            // Any nonzero byte counts as an active limitation, not only 0x01.
            Limit1 = rawData[3] != 0x00;
            Limit2 = rawData[4] != 0x00;
            Limit3 = rawData[5] != 0x00;
            SetPoint = (rawData[6] & 0x01) == 0x01;
            Fault = (rawData[6] & 0x02) == 0x02;
            Forced = (rawData[6] & 0x04) == 0x04;
            // Bits 0x08, 0x10, 0x20 and 0x80 of the flag byte are not read.
            Automatic = (rawData[6] & 0x40) == 0x40;
        }

        #endregion Constructor
    }
}
