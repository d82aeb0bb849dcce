/*
 * Renders a value for the log: a byte array (or anything ArrayUtils turns into bytes) as its bytes
 * joined by the separator, in hex or decimal, with or without the 0x prefix.
 */
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice
{
    public static class Renderer
    {
        public static string Render(object value, bool hex, string separator, bool withPrefix)
        {
            if (value == null)
                return string.Empty;

            var bytes = value as byte[] ?? ArrayUtils.ConvertToByteArray(value);
            return string.Join(separator, bytes.Select(b => hex ? (withPrefix ? "0x" : string.Empty) + b.ToString("X2") : b.ToString()));
        }
    }
}
