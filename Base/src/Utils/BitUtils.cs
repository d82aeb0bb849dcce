/*
 * Bit and KNX number helpers for device frames: single bits and bit ranges of a byte, and the KNX
 * 2-byte floating point value (0.01 * mantissa * 2^exponent), whose bytes these helpers take and
 * give least significant first.
 */
using System;

namespace lanleLor.Utils
{
    public static class BitUtils
    {
        public static byte GetBitAsByte(this byte value, int bit)
        {
            return (byte)((value >> bit) & 0x01);
        }

        public static bool GetBitAsBool(this byte value, int bit)
        {
            return GetBitAsByte(value, bit) == 1;
        }

        /// <summary>
        /// Bits from..to (both included) moved down to bit 0: GetRangeAsByte(0xA5, 4, 7) gives 0x0A.
        /// </summary>
        public static byte GetRangeAsByte(this byte value, int from, int to)
        {
            var width = to - from + 1;
            return (byte)((value >> from) & ((1 << width) - 1));
        }

        /// <summary>
        /// { 0x1A, 0x0C } (0x0C1A: exponent 1, mantissa 0x41A) gives 21.0.
        /// </summary>
        public static double ToKNX16BitFloatingPoint(byte[] bytes)
        {
            var raw = bytes[0] | (bytes[1] << 8);
            var exponent = (raw >> 11) & 0x0F;
            var mantissa = raw & 0x07FF;
            if ((raw & 0x8000) != 0)
                mantissa -= 0x0800;
            return 0.01 * mantissa * (1 << exponent);
        }

        /// <summary>
        /// The reverse of ToKNX16BitFloatingPoint, with the smallest exponent that fits the mantissa.
        /// </summary>
        public static byte[] ToKNX16Bits(this double value)
        {
            var mantissa = (int)Math.Round(value * 100);
            var exponent = 0;
            while (mantissa < -2048 || mantissa > 2047)
            {
                mantissa = (int)Math.Round(mantissa / 2.0);
                exponent++;
            }

            var raw = (mantissa < 0 ? 0x8000 : 0) | (exponent << 11) | (mantissa & 0x07FF);
            return new[] { (byte)(raw & 0xFF), (byte)(raw >> 8) };
        }
    }
}
