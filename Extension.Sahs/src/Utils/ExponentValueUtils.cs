/*
 * Packs integers into a 16-bit value with an 11-bit mantissa in bits 0–10 and a shift count from
 * bit 11 upward. It also expands such values back into integers.
 */
using System;

namespace Extension.Elvotix.Utils
{
    public static class ExponentValueUtils
    {
        public static UInt16 CalculateUShortExponentValue(UInt16 value)
        {
            var bitcounter = 0;
            // Halves the value until it fits in 11 bits, dropping low bits; the loops below then
            // add 0x800 once per halving. Example: 5000 halves twice to 1250, giving 1250 + 0x1000
            // = 5346.
            while (value > 0x7FF)
            {
                value = (UInt16)(value / 2);
                bitcounter++;
            }

            var exponentValue = 0;
            if (bitcounter > 0)
            {
                exponentValue = 0x800;
                bitcounter--;

                while (bitcounter > 0)
                {
                    exponentValue = exponentValue + 0x800;
                    bitcounter--;
                }
            }

            value = (UInt16)(value + exponentValue);

            return value;
        }

        /// <summary>
        /// Same encoding for int input. Values of 2047 or less, negatives included, skip the loop
        /// and come back as their low 16 bits.
        /// </summary>
        public static ushort CalculateUShortExponentValue(int value)
        {
            var bitcounter = 0;
            while (value > 0x7FF)
            {
                value = value / 2;
                bitcounter++;
            }

            var exponentValue = 0;
            if (bitcounter > 0)
            {
                exponentValue = 0x800;
                bitcounter--;

                while (bitcounter > 0)
                {
                    exponentValue = exponentValue + 0x800;
                    bitcounter--;
                }
            }

            value = (UInt16)(value + exponentValue);

            return (ushort)value;
        }

        public static long ConvertFloat16ToInt(this UInt16 value)
        {
            long resultValue = 0;
            var exponentResult = 0;

            // Bit 15 sign-extends the mantissa to a negative long, and bits 11–14 give the left
            // shift. Example: 5346 decodes to 1250 << 2 = 5000.
            if ((value & 0x8000) != 0)
            {
                resultValue = value & 0x7FF;
                resultValue |= ~0x7FFL;
            }
            else
            {
                resultValue = value & 0x7FF;
            }

            exponentResult = (value & 0x7800) >> 11;

            resultValue <<= exponentResult;

            return resultValue;
        }
    }
}
