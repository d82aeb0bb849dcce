/*
 * Parses one 32-byte threshold configuration record into read-only properties. The constructor
 * reads fixed offsets: byte 0 holds both the channel and the threshold number, followed by a use
 * flag, a send mode, two 32-bit limits, a send type, value and delay for each limit, two cyclic
 * intervals and an object type. No field depends on another, so the order of the reads doesn't
 * matter.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    using System;
    using lanleLor.Utils;

    public class ThresholdConfiguration
    {
        #region Properties (15)

        public AnalogSendType SendWhenUpperLimit { get; }

        public AnalogSendType SendWhenBelowLowerLimit { get; }

        public int ThresholdNumber { get; }
     
        public AnalogInstanceUse ThresholdInUse { get; }

        public int ChannelNumber { get; }

        public AnalogObjectSendMode SendMode { get; }
      
        public int LowerTresholdLimit { get; }
     
        public int UpperTresholdLimit { get; }
 
        public byte SendLowerValue { get; }

        public AnalogTime SendLowerDelay { get; }

        public byte SendUpperValue { get; }

        public AnalogTime SendUpperDelay { get; }

        public AnalogTime CyclicSendIntervalBelowLowerLimit { get; }

        public AnalogTime CyclicSendIntervalAboveUpperLimit { get; }

        public AnalogObjectType ObjectType { get; }

        #endregion Properties

        #region Constructors (1)

        public ThresholdConfiguration(byte[] bytes)
        {
            // A null array throws here. An array under 32 bytes returns early and leaves every
            // property at its default, and any bytes past index 31 are ignored.
            if (bytes.Length < 32)
            {
                return;
            }

            // Byte 0 is read twice, with bit ranges (0,3) and (4,7).
            ChannelNumber = bytes[0].GetRangeAsByte((byte) 0, (byte) 3);
            ThresholdNumber = bytes[0].GetRangeAsByte((byte)4, (byte) 7);
            ThresholdInUse = bytes[1].GetBitAsByte((byte) 0).ToInstanceUse();
            SendMode = bytes[2].GetRangeAsByte((byte) 0, (byte) 7).ToObjectSendMode();
            // Four bytes are copied into a new array and decoded by BitConverter in host byte
            // order; on a little-endian machine the bytes 10 27 00 00 hex give 10000.
            LowerTresholdLimit = BitConverter.ToInt32(new byte[4] { bytes[3], bytes[4], bytes[5], bytes[6] }, 0);
            UpperTresholdLimit = BitConverter.ToInt32(new byte[4] { bytes[7], bytes[8], bytes[9], bytes[10] }, 0);
            SendWhenBelowLowerLimit = bytes[11].GetRangeAsByte((byte) 0, (byte) 7).ToSendType();
            SendLowerValue = bytes[12];
            // The raw 32-bit delay goes through ToTime; the upper delay and both cyclic intervals
            // follow the same pattern at offsets 19, 23 and 27.
            SendLowerDelay = BitConverter.ToInt32(new byte[4] { bytes[13], bytes[14], bytes[15], bytes[16] }, 0).ToTime();
            SendWhenUpperLimit = bytes[17].GetRangeAsByte((byte) 0, (byte) 7).ToSendType();
            SendUpperValue = bytes[18];
            SendUpperDelay = BitConverter.ToInt32(new byte[4] { bytes[19], bytes[20], bytes[21], bytes[22] }, 0).ToTime();
            CyclicSendIntervalBelowLowerLimit = BitConverter.ToInt32(new byte[4] { bytes[23], bytes[24], bytes[25], bytes[26] }, 0).ToTime();
            CyclicSendIntervalAboveUpperLimit = BitConverter.ToInt32(new byte[4] { bytes[27], bytes[28], bytes[29], bytes[30] }, 0).ToTime();
            ObjectType = bytes[31].GetRangeAsByte((byte) 0, (byte) 1).ToObjectType();
        }

        #endregion Constructors

        #region Methods (1)

        public override string ToString()
        {
            // Reports only the channel, the threshold, the use flag and the two limits; the send
            // settings are left out.
            return $"Channel number: {ChannelNumber}\n" +
                   $"Threshold number: {ThresholdNumber}\n" +
                   $"Threshold in use: {ThresholdInUse}, Lower threshold limit: {LowerTresholdLimit}, Upper threshold limit: {UpperTresholdLimit}";
        }

        #endregion Methods
    }
}
