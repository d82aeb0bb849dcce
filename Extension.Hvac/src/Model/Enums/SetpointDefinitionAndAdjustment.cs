/*
 * Setpoint handling; Absolute is 0, so it is the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum SetpointDefinitionAndAdjustment
    {
        Absolute,
        Relative
    }
}
