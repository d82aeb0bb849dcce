/*
 * Four fan speeds whose values 0–3 are sent directly as the fan stage byte.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum FanSpeed
    {
        Speed0 = 0,
        Speed1 = 1,
        Speed2 = 2,
        Speed3 = 3
    }
}
