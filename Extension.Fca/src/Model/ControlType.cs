/*
 * Control modes: Continually is 0 and OpenClose is 1.
 */
namespace lanleLor.Fca.Model
{
    public enum ControlType
    {
        Continually = 0, 
        OpenClose = 1,
    }
}
