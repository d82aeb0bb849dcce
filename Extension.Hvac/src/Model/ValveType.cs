/*
 * Valve kinds; ValveViewModel shows limits only for Analogue6Way.
 */
namespace Extension.Hvac.Model
{
    public enum ValveType
    {
        Analogue = 0,
        Analogue6Way = 1,
        Thermoelectric = 2,
    }
}
