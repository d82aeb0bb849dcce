/*
 * Pipe layout of the system: two pipes is 0, four pipes is 1.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum HeatingCoolingSystemType
    {
        TwoPipes,

        FourPipes
    }
}
