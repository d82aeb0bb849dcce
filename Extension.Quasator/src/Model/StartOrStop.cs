/*
 * Passed to IEnergyDevice.WriteTime to pick the start or stop setting.
 */
namespace lanleLor.Quasator.Model
{
    public enum StartOrStop
    {
        Start,
        Stop
    }
}
