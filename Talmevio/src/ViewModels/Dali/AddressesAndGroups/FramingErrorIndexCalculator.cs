/*
 * Mirrors an index within its block of eight, so 0 maps to 7 and 9 to 14.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    public class FramingErrorIndexCalculator
    {
        public int GetAddressIndex(int framingErrorIndex)
        {
            return (framingErrorIndex/8)*8+7-framingErrorIndex%8;
        }
    }
}
