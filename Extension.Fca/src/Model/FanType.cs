/*
 * Fan kinds: one level (0), multiple levels (1) or continuous (2).
 */
namespace lanleLor.Fca.Model
{
    public enum FanType
    {
        OneLevel, 
        MultiLevel, 
        Continuous
    }
}
