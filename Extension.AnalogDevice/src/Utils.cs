/*
 * Packs an input channel number and a threshold number into one byte and unpacks them again, and
 * tells floating-point object data types apart from the others.
 */
using System;
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.AnalogDevice
{
    public static class Utils
    {
        const int InputChannelNumberMask = 0x0F;
        const int ThresholdNumberMask = 0xF0;

        /// <summary>
        /// The channel goes in the low nibble and the threshold in the high nibble, so channel 3
        /// with threshold 2 gives 0x23. Values above 15 lose their upper bits, so channel 17
        /// encodes as 1.
        /// </summary>
        public static byte EncodeInputChannelAndThresholdNumber(int inputChannelNumber, int thresholdNumber)
        {
            return (byte)((inputChannelNumber & InputChannelNumberMask) | (((thresholdNumber << 4) & ThresholdNumberMask)));
        }

        /// <summary>
        /// Item1 is the channel and Item2 is the threshold, so 0x23 decodes to (3, 2).
        /// </summary>
        public static Tuple<byte, byte> DecodeInputChannelAndThresholdNumber(byte rawValue)
        {
            return new Tuple<byte, byte>((byte)(rawValue & InputChannelNumberMask), (byte)((rawValue & ThresholdNumberMask) >> 4));
        }

        /// <summary>
        /// True only for the 16-bit and 32-bit float types.
        /// </summary>
        public static bool IsFloatingPointType(this AnalogObjectDataType objectDataType)
        {
            return objectDataType == AnalogObjectDataType.BIT16_FLOAT || objectDataType == AnalogObjectDataType.BIT32_FLOAT;
        }
    }
}
