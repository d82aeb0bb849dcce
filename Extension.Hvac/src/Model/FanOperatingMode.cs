/*
 * Ways a fan is driven. Values are explicit, and Irrelevant sits at 0xFF, well apart from the 0 to
 * 2 range.
 */
namespace Extension.Hvac.Model
{
    public enum FanOperatingMode
    {
        Changeover = 0,

        StepSwitch = 1,

        Voltage = 2,

        Irrelevant = 0xFF
    }
}
