/*
 * Valve role: heating is 0 and cooling is 1.
 */
namespace lanleLor.Fca.Model
{
    public enum HeatingOrCooling
    {
        HeatingValve,
        CoolingValve
    }
}
