/*
 * The scaling service of the WS/S, under its own type; the device hands it on as its
 * IScallingService.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wss.Model
{
    public interface IWssScallingService : IScallingService
    {
    }
}
