/* Bit tests on a byte written as calls on the byte (value.IsBitSet(3)). */
namespace Extension.Elvotix.Utils
{
    public static class ByteExtensions
    {
        public static bool IsBitSet(this byte value, int position)
        {
            return BitUtils.IsBitSet(value, position);
        }
    }
}
