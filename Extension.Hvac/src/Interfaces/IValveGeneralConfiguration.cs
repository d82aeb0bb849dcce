/*
 * Settings shared by all valves of a channel (PWM or 0–10 V), read as one configuration part.
 */
namespace Extension.Hvac.Interfaces
{
    public interface IValveGeneralConfiguration : IHvacConfigurationPart
    {
    }
}
