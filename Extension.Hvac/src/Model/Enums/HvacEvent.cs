/*
 * Event codes with fixed numeric values; codes 1, 3 and 4 are not used.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum HvacEvent
    {
        NoEvent = 0,
        DeviceParameters = 2,
        Valve = 5,
        Input = 6,
        Fan = 7,
        Crl = 8,
        Key = 9,
        Led = 10,
        Rel = 11,
        Pump = 12,
        Hal = 13,
    }
}
