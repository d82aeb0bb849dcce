/*
 * Turns a chip's raw signal strength into the text shown beside it.
 */
namespace lanleLor.EnOcean.Interfaces
{
    public interface ISignalStrengthRenderer
    {
        string RenderSignalStrength(int rawSignalStrength);
    }
}
