/*
 * Converts the bytes of a channel's object value to a typed, boxed value and back, according to
 * the analog object data type. It also formats raw coordinate values as degrees and minutes.
 * Decoding reads only the leading bytes the type needs, and every array returned by encoding has
 * four bytes, zero-padded after the value. Unsupported types throw NotSupportedException in both
 * directions, and values too large for the type while encoding turn into four zero bytes.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Services
{
    public class ConversionService : IConversionService
    {
        /// <summary>
        /// One raw coordinate unit is a hundredth of a degree.
        /// </summary>
        private const double CoordinatesConversionFactor = 0.01;
        private const int NumberOfMinutesInDegree = 60;

        public virtual object ConvertBytesToValue(byte[] data, AnalogObjectDataType analogObjectDataType )
        {
            switch (analogObjectDataType)
            {
                case AnalogObjectDataType.BIT1_UNSIGNED:
                    return BitUtils.GetBitAsByte(data[0], 0);
                case AnalogObjectDataType.BIT8_SIGNED:
                    // The byte is reinterpreted as two's complement, so 200 reads as -56.
                    return (sbyte)data[0];
                case AnalogObjectDataType.BIT8_UNSIGNED:
                    return data[0];
                case AnalogObjectDataType.BIT8_DPT_5001:
                    // Maps 0..255 onto 0..100 and truncates; for example, 128 gives 50 and 255
                    // gives 100.
                    return (byte)((double)data[0] / (double)Byte.MaxValue * 100);
                case AnalogObjectDataType.BIT16_UNSIGNED:
                    // The 16-bit integer and 32-bit float reads use BitConverter, which follows
                    // the platform byte order, little-endian on x86 and x64.
                    return BitConverter.ToUInt16(data,0);
                case AnalogObjectDataType.BIT16_SIGNED:
                    return BitConverter.ToInt16(data, 0);
                case AnalogObjectDataType.BIT16_FLOAT:
                    // The first two bytes are reversed before BitUtils.ToKNX16BitFloatingPoint
                    // sees them; ConvertyValueToBytes reverses its bytes again on the way back.
                    return (float)BitUtils.ToKNX16BitFloatingPoint(data.Take(2).Reverse().ToArray());
                case AnalogObjectDataType.BIT32_FLOAT:
                    return BitConverter.ToSingle(data.Take(4).ToArray(), 0);
                default: throw new NotSupportedException($"ObjectDataType {analogObjectDataType} is not supported");
            }
        }

        public virtual byte[] ConvertyValueToBytes(object value, AnalogObjectDataType analogObjectDataType)
        {
            try
            {
                switch (analogObjectDataType)
                {
                    case AnalogObjectDataType.BIT1_UNSIGNED:
                        // Only 0 and 1 are accepted; a value such as 2 throws ArgumentException,
                        // which the overflow handler below does not catch.
                        var byteValue = (byte) Convert.ChangeType(value, typeof (byte));
                        byte bitValue;
                        if (byteValue == 0)
                        {
                            bitValue = 0;
                        }
                        else if (byteValue == 1)
                        {
                            bitValue = 1;
                        }
                        else
                        {
                            throw new ArgumentException($"Cannot accept {value} with {analogObjectDataType}");
                        }
                        return new[] { bitValue, (byte)0, (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT8_SIGNED:
                        // The value is converted to sbyte first, then reinterpreted as a byte, so
                        // -1 is sent as 255.
                        var sByteValue = (byte)(sbyte)Convert.ChangeType(value, typeof(sbyte));
                        return new[] { sByteValue, (byte)0, (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT8_UNSIGNED:
                        var byteVal = (byte)Convert.ChangeType(value, typeof(byte));
                        return new[] { byteVal, (byte)0, (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT8_DPT_5001:
                        var val = (byte) Convert.ChangeType(value, typeof (byte));
                        // Maps a 0..100 percentage onto 0..255 and truncates; for example, 50
                        // gives 127.
                        var converted = (byte)(val/(double)100*(double) Byte.MaxValue);
                        return new[] {converted, (byte) 0, (byte) 0, (byte) 0};
                    case AnalogObjectDataType.BIT16_SIGNED:
                        var shortValue = BitConverter.GetBytes((short)Convert.ChangeType(value, typeof(short)));
                        return new[] { shortValue[0], shortValue[1], (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT16_UNSIGNED:
                        var ushortValue = BitConverter.GetBytes((ushort) Convert.ChangeType(value, typeof (ushort)));
                        return new[] { ushortValue[0], ushortValue[1], (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT16_FLOAT:
                        var bytes = ((double) ((float) Convert.ChangeType(value, typeof (float)))).ToKNX16Bits().Reverse().ToArray();
                        return new[] { bytes[0], bytes[1], (byte)0, (byte)0 };
                    case AnalogObjectDataType.BIT32_FLOAT:
                        return BitConverter.GetBytes((float) Convert.ChangeType(value, typeof (float)));
                    default: throw new NotSupportedException($"ObjectDataType {analogObjectDataType} is not supported");
                }
            }
            catch (OverflowException)
            {
                // Convert.ChangeType throws OverflowException when a value does not fit the target
                // type, such as 300 for a byte; the result is then four zero bytes instead of an
                // exception.
                return new byte[4];
            }
        }

        /// <summary>
        /// Degrees are the whole part of raw × 0.01, and minutes are its fraction × 60, truncated
        /// and padded to two digits. For example, 1234 gives 12.34 and renders as 12° 20' E. The E
        /// or W letter follows the coordinate's sign.
        /// </summary>
        public string RenderLongitude(ushort rawValue)
        {
            var coordinate = unchecked((short)rawValue) * CoordinatesConversionFactor;
            var degree = (int)Math.Abs(coordinate);
            var numberOfMinutes = Math.Abs(ExtractNumberOfMinutes(coordinate));
            if (coordinate >= 0)
            {                
                return $"{degree}° {numberOfMinutes:D2}' E";
            }
            return $"{degree}° {numberOfMinutes:D2}' W";
        }

        /// <summary>
        /// Same arithmetic as RenderLongitude, with N and S in place of E and W.
        /// </summary>
        public string RenderLatitude(ushort rawValue)
        {
            var coordinate = unchecked((short)rawValue) * CoordinatesConversionFactor;
            var degree = (int)Math.Abs(coordinate);
            var numberOfMinutes = Math.Abs(ExtractNumberOfMinutes(coordinate));
            if (coordinate >= 0)
            {
                return $"{degree}° {numberOfMinutes:D2}' N";
            }
            return $"{degree}° {numberOfMinutes:D2}' S";
        }

        /// <summary>
        /// Takes the fractional part by subtracting the truncated whole degrees, so the result
        /// keeps the coordinate's sign and callers apply Math.Abs.
        /// </summary>
        private int ExtractNumberOfMinutes(double coordinate)
        {
            double rest = coordinate - (int)(coordinate);
            return (int)(NumberOfMinutesInDegree * rest);
        }
    }
}
