/*
 * Four PWM valve types, 0 to 3; Inactive is last.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum ValvePwmType
    {
        Thermoelectric,
        ThreePoint,
        TwoPoint,
        Inactive
    }
}
