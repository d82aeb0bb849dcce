/*
 * Converts property values to byte and int arrays. A value is a byte array, a sequence of numbers,
 * a single number or bool, or a text of numbers (decimal or 0x-prefixed hex) split by a separator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lanleLor.Utils
{
    public static class ArrayUtils
    {
        /// <summary>
        /// "1,2,0x0A" with ',' gives { 1, 2, 10 }. Blanks around the numbers are ignored; an empty
        /// text gives an empty array.
        /// </summary>
        public static byte[] ConvertToByteArray(this string data, char separator)
        {
            return SplitNumbers(data, separator).Select(token => (byte)ParseNumber(token)).ToArray();
        }

        /// <summary>
        /// A single number is written big-endian in the width of its type (a byte gives one byte,
        /// an int four); text is split by ',' or blanks; null gives null.
        /// </summary>
        public static byte[] ConvertToByteArray(this object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case byte[] bytes:
                    return bytes;
                case IEnumerable<byte> byteSequence:
                    return byteSequence.ToArray();
                case string text:
                    return SplitNumbers(text, ',').Select(token => (byte)ParseNumber(token)).ToArray();
                case bool flag:
                    return new[] { flag ? (byte)1 : (byte)0 };
                case byte single:
                    return new[] { single };
                case sbyte signedSingle:
                    return new[] { (byte)signedSingle };
                case short number:
                    return BigEndian(BitConverter.GetBytes(number));
                case ushort number:
                    return BigEndian(BitConverter.GetBytes(number));
                case int number:
                    return BigEndian(BitConverter.GetBytes(number));
                case uint number:
                    return BigEndian(BitConverter.GetBytes(number));
                case long number:
                    return BigEndian(BitConverter.GetBytes(number));
                case ulong number:
                    return BigEndian(BitConverter.GetBytes(number));
                case Enum enumValue:
                    return ConvertToByteArray(Convert.ChangeType(enumValue, Enum.GetUnderlyingType(enumValue.GetType()), CultureInfo.InvariantCulture));
                case IEnumerable sequence:
                    return sequence.Cast<object>().Select(item => Convert.ToByte(item, CultureInfo.InvariantCulture)).ToArray();
                default:
                    return new[] { Convert.ToByte(value, CultureInfo.InvariantCulture) };
            }
        }

        /// <summary>
        /// Element by element: each byte of a byte array becomes one int; text is split by ',' or
        /// blanks; a single number gives a one-element array; null gives null.
        /// </summary>
        public static int[] ConvertToIntArray(this object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return SplitNumbers(text, ',').Select(ParseNumber).ToArray();
                case IEnumerable sequence:
                    return sequence.Cast<object>().Select(item => Convert.ToInt32(item, CultureInfo.InvariantCulture)).ToArray();
                default:
                    return new[] { Convert.ToInt32(value, CultureInfo.InvariantCulture) };
            }
        }

        private static IEnumerable<string> SplitNumbers(string data, char separator)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return Enumerable.Empty<string>();
            }

            var separators = data.IndexOf(separator) >= 0 ? new[] { separator } : new[] { ' ', '\t' };
            return data.Split(separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(token => token.Trim())
                .Where(token => token.Length > 0);
        }

        private static int ParseNumber(string token)
        {
            return token.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? int.Parse(token.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : int.Parse(token, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return bytes;
        }
    }
}
