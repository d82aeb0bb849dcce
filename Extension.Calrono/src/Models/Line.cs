/*
 * The coupling direction a settings tab shows: from the main line, or from the sub line.
 */
namespace lanleLor.Calrono.Models
{
    public enum Line
    {
        MainLine,
        SubLine
    }
}
