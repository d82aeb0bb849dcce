/*
 * Cooling stage kinds, with Disabled as 0 and the rest numbered 1 to 3 by order.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum CoolingStage
    {
        Disabled,

        Area,

        Free,

        FanCoil
    }
}
