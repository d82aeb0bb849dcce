/*
 * Converts a level byte (0-255) to percent and back.
 */
using System;

namespace lanleLor.Utils
{
    public static class ByteUtils
    {
        public static byte ToPercents(this byte value)
        {
            return (byte)Math.Round(value * 100.0 / 255.0);
        }

        public static byte FromPercents(this byte percents)
        {
            return (byte)Math.Round(Math.Min(percents, (byte)100) * 255.0 / 100.0);
        }

        /// <summary>
        /// The level as a percentage of the given full-scale level: 127 of 254 gives "50%".
        /// </summary>
        public static string RenderToPercents(this byte value, byte fullScale = 255)
        {
            return $"{Math.Round(value * 100.0 / fullScale)}%";
        }
    }
}
