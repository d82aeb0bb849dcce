/*
 * Converts an object holding an int[] or a byte[] into the other array type. An input already of
 * the wanted type is returned as the same instance, and null or any other type gives null.
 */
using System.Linq;

namespace Extension.DALI.Communication
{
    public static class DaliTools
    {
        public static int[] GetIntArray(object vector)
        {
            if (vector is int[] vectorIntArray)
            {
                return vectorIntArray;
            }

            if (!(vector is byte[] vectorByteArray))
            {
                return null;
            }

            return vectorByteArray.Select(i => (int)i).ToArray();
        }

        public static byte[] GetByteArray(object vector)
        {
            if (vector is byte[] vectorByteArray)
            {
                return vectorByteArray;
            }

            if (!(vector is int[] vectorIntArray))
            {
                return null;
            }

            // In an unchecked context the cast keeps only the low 8 bits, so 300 becomes 44.
            return vectorIntArray.Select(i => (byte)i).ToArray();
        }
    }
}
