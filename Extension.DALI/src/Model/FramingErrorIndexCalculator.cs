/*
 * Reverses the position within each block of eight: 0 gives 7, and 9 gives 14.
 */
namespace Extension.DALI.Model
{
    public class FramingErrorIndexCalculator
    {
        public int GetAddressIndex(int framingErrorIndex)
        {
            return (framingErrorIndex/8*8) + 7 - (framingErrorIndex%8);
        }
    }
}
