/*
 * Alarm identifiers passed to CreateAlarmOperation; the numbering starts at 4.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum AlarmCode
    {
        Wind1 = 4,
        Wind2 = 5,
        Wind3 = 6,
        Rain = 7,
        Frost = 8
    }
}
