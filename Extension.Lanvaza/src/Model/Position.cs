/*
 * Four positions, numbered from zero although named from one.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum Position
    {
        Position1 = 0,
        Position2 = 1,
        Position3 = 2,
        Position4 = 3
    }
}
