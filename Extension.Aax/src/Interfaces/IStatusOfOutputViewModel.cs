/*
 * Prepares an output-status view model for a given number of outputs.
 */
namespace lanleLor.Aax.Interfaces
{
    public interface IStatusOfOutputViewModel
    {
        void Initialize(int numberOfOutputs);
    }
}
