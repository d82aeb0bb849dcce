/*
 * Valve drive kind: PWM is 0, 0–10 V is 1.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum GeneralValveType
    {
        ValvePwm,

        Valve010V
    }
}
