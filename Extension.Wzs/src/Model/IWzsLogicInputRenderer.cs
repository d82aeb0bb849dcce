/*
 * The logic input renderer of the weather station, under its own type for registration and
 * injection.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wzs.Model
{
    public interface IWzsLogicInputRenderer : ILogicInputRenderer
    {
    }
}
