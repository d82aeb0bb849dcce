/*
 * Operating modes numbered 0 (Auto) to 4 (Protection) in declaration order, as passed to
 * IHvacDevice.SetOperatingMode.
 */
namespace Extension.Hvac.Model
{
    public enum OperatingMode
    {
        Auto,

        Comfort,

        Standby,

        Economy,

        Protection
    }
}
