/*
 * The logic input renderer of the WS/S, under its own type for registration and injection.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wss.Model
{
    public interface IWssLogicInputRenderer : ILogicInputRenderer
    {
    }
}
