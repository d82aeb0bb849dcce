/*
 * Cooling is 0 and Heating is 1 by declaration order, so reordering them changes their numbers.
 * Unknown is fixed at 0xFF.
 */
namespace Extension.Hvac.Model
{
    public enum HeatingOrCoolingMode
    {
        Cooling,

        Heating,

        Unknown = 0xFF
    }
}
