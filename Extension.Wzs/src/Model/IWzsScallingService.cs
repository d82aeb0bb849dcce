/*
 * Scaling service with one extra call that takes an int source and a value and returns an object.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wzs.Model
{
    public interface IWzsScallingService : IScallingService
    {
        object ScaleMemoryValue(int source, object value);
    }
}
