/*
 * Combines bytes into unsigned integers, with the first argument as the most significant byte.
 */
namespace Extension.Elvotix.Utils
{
    public static class BigEndian
    {
        /// <summary>
        /// Example: 0x12 and 0x34 give 0x1234.
        /// </summary>
        public static ushort Create(this byte highByte, byte lowByte)
        {
            return (ushort)((highByte << 8) + lowByte);
        }

        public static uint Create(byte firstByte, byte secondByte, byte thirdByte, byte fourthByte)
        {
            return (uint)((firstByte << 24) + (secondByte << 16) + (thirdByte << 8) + fourthByte);
        }

        /// <summary>
        /// Same arithmetic as the four-byte Create, widened to ulong, so the result never exceeds
        /// 32 bits.
        /// </summary>
        public static ulong CreateULong(byte firstByte, byte secondByte, byte thirdByte, byte fourthByte)
        {
            return ((ulong)firstByte << 24) + ((ulong)secondByte << 16) + ((ulong)thirdByte << 8) + fourthByte;
        }
    }
}
