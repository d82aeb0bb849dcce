/*
 * Converts a requested colour warmness into a WPF brush by clamping and rounding it to one of the
 * fixed table entries and building a solid colour from that entry's bytes.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Extension.DALI.Model
{
    public class ColorWarmness
    {
        /// <summary>
        /// Keys run from 2700 to 7000 in steps of 100 with no gaps, and each value holds three
        /// bytes that GetWarmnessBrush reads in order as red, green and blue.
        /// </summary>
        private static readonly Dictionary<int, byte[]> _warmnessToRgbMap = new Dictionary<int, byte[]>()
        {
            { 2700, new byte[] { 255, 174, 84 } },
            { 2800, new byte[] { 255, 178, 91 } },
            { 2900, new byte[] { 255, 182, 98 } },
            { 3000, new byte[] { 255, 185, 105 } },
            { 3100, new byte[] { 255, 189, 111 } },
            { 3200, new byte[] { 255, 192, 118 } },
            { 3300, new byte[] { 255, 195, 124 } },
            { 3400, new byte[] { 255, 198, 130 } },
            { 3500, new byte[] { 255, 201, 135 } },
            { 3600, new byte[] { 255, 203, 141 } },
            { 3700, new byte[] { 255, 206, 146 } },
            { 3800, new byte[] { 255, 208, 151 } },
            { 3900, new byte[] { 255, 211, 156 } },
            { 4000, new byte[] { 255, 213, 161 } },
            { 4100, new byte[] { 255, 215, 166 } },
            { 4200, new byte[] { 255, 217, 171 } },
            { 4300, new byte[] { 255, 219, 175 } },
            { 4400, new byte[] { 255, 221, 180 } },
            { 4500, new byte[] { 255, 223, 184 } },
            { 4600, new byte[] { 255, 225, 188 } },
            { 4700, new byte[] { 255, 226, 192 } },
            { 4800, new byte[] { 255, 228, 196 } },
            { 4900, new byte[] { 255, 229, 200 } },
            { 5000, new byte[] { 255, 231, 204 } },
            { 5100, new byte[] { 255, 232, 208 } },
            { 5200, new byte[] { 255, 234, 211 } },
            { 5300, new byte[] { 255, 235, 215 } },
            { 5400, new byte[] { 255, 237, 218 } },
            { 5500, new byte[] { 255, 238, 222 } },
            { 5600, new byte[] { 255, 239, 225 } },
            { 5700, new byte[] { 255, 240, 228 } },
            { 5800, new byte[] { 255, 241, 231 } },
            { 5900, new byte[] { 255, 243, 234 } },
            { 6000, new byte[] { 255, 244, 237 } },
            { 6100, new byte[] { 255, 245, 240 } },
            { 6200, new byte[] { 255, 246, 243 } },
            { 6300, new byte[] { 255, 247, 245 } },
            { 6400, new byte[] { 255, 248, 248 } },
            { 6500, new byte[] { 255, 249, 251 } },
            { 6600, new byte[] { 255, 249, 253 } },
            { 6700, new byte[] { 254, 250, 255 } },
            { 6800, new byte[] { 252, 248, 255 } },
            { 6900, new byte[] { 250, 247, 255 } },
            { 7000, new byte[] { 247, 245, 255 } }
        };

        /// <summary>
        /// Returns a value that is always a key in the table, so the lookup in GetWarmnessBrush
        /// cannot miss.
        /// </summary>
        private int GetClosestMappedWarmness(int desiredWarmness)
        {
            // Out-of-range input, negative values included, is pinned to the table ends, e.g. 1500
            // becomes 2700 and 9000 becomes 7000.
            int clampedWarmness = desiredWarmness < 2700 ? 2700 : (desiredWarmness > 7000 ? 7000 : desiredWarmness);
            // Integer division drops the last two digits, so values round down: 4370 → 43 → 4300,
            // and 2799 maps to 2700.
            return (clampedWarmness / 100) * 100;
        }

        public SolidColorBrush GetWarmnessBrush(int warmness)
        {
            int mappedWarmness = GetClosestMappedWarmness(warmness);
            var color = _warmnessToRgbMap[mappedWarmness];
            // Each call creates a new brush; the shared byte arrays are only read, never handed
            // out.
            return new SolidColorBrush(Color.FromRgb(color[0], color[1], color[2]));
        }
    }
}
