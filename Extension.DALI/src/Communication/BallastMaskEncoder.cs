/*
 * Builds an 8-byte mask in which every index from start to end inclusive sets bit i%8 of byte i/8.
 * For example, start 3 and end 9 give byte 0 = 0xF8 and byte 1 = 0x03.
 */
namespace Extension.DALI.Communication
{
    public class BallastMaskEncoder
    {
        public byte[] Encode(int start, int end)
        {
            var mask = new byte[8];
            for (var i = start; i <= end; i++)
            {
                var arrayIndex = i / 8;
                mask[arrayIndex] = (byte) (mask[arrayIndex] | (1 << (i % 8)));
            }
            return mask;
        }
    }
}
