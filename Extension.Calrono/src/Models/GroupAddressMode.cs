/*
 * The format the filter table shows its group addresses in.
 */
namespace lanleLor.Calrono.Models
{
    public enum GroupAddressMode
    {
        ThreeLevels,
        TwoLevels,
        Free
    }
}
