/*
 * Contact position; Closed is defined as Open - 1, so it equals 0.
 */
namespace lanleLor.Fca.Model
{
    public enum Position
    {
        Open = 1,
        Closed = Open-1
    }
}
