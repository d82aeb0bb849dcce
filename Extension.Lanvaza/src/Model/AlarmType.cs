/*
 * Groups the alarms as wind, rain or frost; each CustomStatusRowViewModel holds one.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum AlarmType
    {
        Wind = 0,
        Rain = 1,
        Frost = 2
    }
}
