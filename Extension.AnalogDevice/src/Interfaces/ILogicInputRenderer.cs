/*
 * Turns one raw logic-input configuration byte into display text.
 */
namespace lanleLor.AnalogDevice.Interfaces
{
    public interface ILogicInputRenderer
    {
        string RenderInput(byte inputConfigurationRaw);
    }
}
