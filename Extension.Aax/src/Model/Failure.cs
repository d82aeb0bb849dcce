/*
 * Fault state of a device, where None means no fault.
 */
namespace lanleLor.Aax.Model
{
    public enum Failure
    {
        None,
        ShortCircuit,
        OpenLoop
    }
}
