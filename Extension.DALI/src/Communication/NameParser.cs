/*
 * Reads the name of a ballast or group from a gateway answer: [header, channel, item, name bytes ...],
 * the name padded with zero bytes.
 */
using System.Linq;
using System.Text;

namespace Extension.DALI.Communication
{
    public static class NameParser
    {
        public static string ConvertToItemName(byte[] rawData)
        {
            if (rawData == null || rawData.Length <= 3)
            {
                return string.Empty;
            }

            return Encoding.Default.GetString(rawData.Skip(3).ToArray()).Replace("\0", string.Empty).Trim();
        }
    }
}
