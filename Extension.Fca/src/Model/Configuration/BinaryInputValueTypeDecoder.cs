/*
 * Turns the raw bytes of a binary input value into a displayable .NET value according to its
 * configured value type, and reports how many bytes each type occupies. Decode dispatches on the
 * type: integer and four-byte float types go straight through BitConverter, while the two-byte
 * float and the time-with-weekday layouts are unpacked by private helpers. The weekday name is
 * looked up in the localized message table.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice.Localization;

namespace lanleLor.Fca.Model.Configuration
{
    internal class BinaryInputValueTypeDecoder : IBinaryInputValueTypeDecoder
    {
        private const byte HourMask = 0x1F;
        private const byte DayOfWeekMask = 0xE0;

        /// <summary>
        /// Every branch reads from index 0, so rawValue must hold at least as many bytes as
        /// GetNumberOfBytesForType gives for the type; a shorter array makes the indexer or
        /// BitConverter throw.
        /// </summary>
        public object Decode(byte[] rawValue, BinaryInputValueType valueType)
        {
            switch (valueType)
            {
                case BinaryInputValueType.OneBitValue:
                case BinaryInputValueType.TwoBitValue:
                case BinaryInputValueType.OneByteValue:
                case BinaryInputValueType.EightBitScene:
                    return rawValue[0];
                case BinaryInputValueType.OneSignedByteValue:
                    return (sbyte) rawValue[0];
                case BinaryInputValueType.ShortValue:
                    // BitConverter reads in the platform's byte order, which is little-endian on
                    // common hardware: bytes 0x34, 0x12 give 0x1234.
                    return BitConverter.ToInt16(rawValue, 0);
                case BinaryInputValueType.UnsignedShortValue:
                    return BitConverter.ToUInt16(rawValue, 0);
                case BinaryInputValueType.TwoByteFloat:
                    return DecodeTwoByteFloat(rawValue);
                case BinaryInputValueType.FourByteFloat:
                    return BitConverter.ToSingle(rawValue, 0);
                case BinaryInputValueType.TimeDayOfWeek:
                    return RenderTimeAndDayOfWeek(rawValue);
                case BinaryInputValueType.IntValue:
                    return BitConverter.ToInt32(rawValue, 0);
                case BinaryInputValueType.UnsignedIntValue:
                    return BitConverter.ToUInt32(rawValue, 0);
                default:
                    // Types without a dedicated decoding, NoSending included, are shown as hex
                    // bytes, e.g. {0x0A, 0xFF} becomes "0x0A,0xFF".
                    return string.Join(",", rawValue.Select(b => "0x" + b.ToString("X2")));
            }
        }

        /// <summary>
        /// Any type not listed below shares the default branch with NoSending and reports zero
        /// bytes.
        /// </summary>
        public int GetNumberOfBytesForType(BinaryInputValueType valueType)
        {
            switch (valueType)
            {
                default:
                    case BinaryInputValueType.NoSending:
                        return 0;
                    case BinaryInputValueType.OneBitValue:
                    case BinaryInputValueType.TwoBitValue:
                    case BinaryInputValueType.OneSignedByteValue:
                    case BinaryInputValueType.OneByteValue:
                    case BinaryInputValueType.EightBitScene:
                        return 1;
                    case BinaryInputValueType.ShortValue:
                    case BinaryInputValueType.UnsignedShortValue:
                    case BinaryInputValueType.TwoByteFloat:
                        return 2;
                    case BinaryInputValueType.TimeDayOfWeek:
                        return 3;
                    case BinaryInputValueType.FourByteFloat:
                    case BinaryInputValueType.IntValue:
                    case BinaryInputValueType.UnsignedIntValue:
                        return 4;

            }
        }

        /// <summary>
        /// Bit 15 is the sign, bits 11 to 14 the exponent and bits 0 to 10 the mantissa; the value
        /// is 0.01 times mantissa times two to the exponent. Bytes 0x64, 0x08 give raw 0x0864,
        /// exponent 1, mantissa 100, result 2.0.
        /// </summary>
        private static float DecodeTwoByteFloat(byte[] rawValue)
        {
            var raw = BitConverter.ToUInt16(rawValue, 0);
            var exponent = (raw >> 11) & 0x0F;
            var mantissa = raw & 0x07FF;
            if ((raw & 0x8000) != 0)
            {
                // With the sign bit set, the 11-bit mantissa is turned into a negative two's
                // complement value: raw 0x87FF gives mantissa 2047 - 2048 = -1 and so -0.01.
                mantissa -= 0x0800;
            }
            return 0.01f * mantissa * (1 << exponent);
        }

        /// <summary>
        /// Byte 0 carries the hour in its low five bits and the weekday in its top three; bytes 1
        /// and 2 are minutes and seconds. Bytes 0x4E, 0x1E, 0x05 give "14:30:05" followed by the
        /// name stored under "Day1".
        /// </summary>
        private string RenderTimeAndDayOfWeek(byte[] rawValue)
        {
            var day = GetDayName(rawValue[0]);
            return string.Format("{0:D2}:{1:D2}:{2:D2}{3}", rawValue[0] & HourMask, rawValue[1], rawValue[2], string.IsNullOrEmpty(day) ? string.Empty : string.Format(" {0}", day));
        }

        private string GetDayName(byte value)
        {
            // The top three bits give 0 to 7; only 0 falls outside 1 to 7, which leaves the name
            // off, and weekday n maps to the key "Day" followed by n - 1.
            value = (byte) ((value & DayOfWeekMask) >> 5);
            if (value < 1 || value > 7)
            {
                return string.Empty;
            }
            return LocalizableStrings.Messages[string.Format("Day{0}", value - 1)].ToString();
        }
    }
}
