/*
 * Deactivated aliases No, so both are 0; Flashing is 3.
 */
namespace Extension.Elvotix.Model
{
    public enum SwitchingTimeFunction
    {
        No,
        StaircaseLighting,
        DelayForSwitchingOnOff,
        Flashing,
        Deactivated = No
    }
}
