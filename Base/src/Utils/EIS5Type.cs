/*
 * The KNX 2-byte floating point value (EIS 5, e.g. a temperature) as the 16-bit word a device
 * frame carries, least significant byte first in the frame.
 */
using System;

namespace lanleLor.Utils
{
    public static class EIS5Type
    {
        /// <summary>
        /// 21.0 gives 0x0C1A.
        /// </summary>
        public static ushort EncodeDouble(double value)
        {
            var bytes = value.ToKNX16Bits();
            return (ushort)(bytes[0] | (bytes[1] << 8));
        }

        /// <summary>
        /// 0x0C1A gives 21.0.
        /// </summary>
        public static double GetValue(short value)
        {
            return BitUtils.ToKNX16BitFloatingPoint(BitConverter.GetBytes(value));
        }
    }
}
