/*
 * Numbering starts at 1: OneBit is 1 and Time 2, so 0 is undefined.
 */
namespace lanleLor.Quasator.Model
{
    public enum StartType
    {
        OneBit = 1,
        Time,
    }
}
