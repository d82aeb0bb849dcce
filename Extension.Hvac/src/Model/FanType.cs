/*
 * Fan kinds with explicit values 1 and 2; None is 0xFF, so a zero byte maps to no named member.
 */
namespace Extension.Hvac.Model
{
    public enum FanType
    {
        MultiLevel = 1,

        Continuous = 2,

        None = 0xFF
    }
}
