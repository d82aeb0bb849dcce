/*
 * This also starts at 1: OneBit is 1, Time 2, Limit 3 and Duration 4.
 */
namespace lanleLor.Quasator.Model
{
    public enum StopType
    {
        OneBit = 1,
        Time,
        Limit,
        Duration,

    }
}
