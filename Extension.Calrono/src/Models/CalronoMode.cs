/*
 * How the coupler works: as a line (or backbone) coupler with its filter table, or as a repeater.
 */
namespace lanleLor.Calrono.Models
{
    public enum CalronoMode
    {
        Coupler,
        Repeater
    }
}
