/*
 * Sources that can control a fan, numbered 0 (Knx) to 5 (ManualControl) by declaration order.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum FanMode
    {
        Knx,

        mireRen,

        Auto,

        Rcu,

        Forced,

        ManualControl
    }
}
