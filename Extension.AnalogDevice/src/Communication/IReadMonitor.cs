/*
 * Contract to start and stop watching read changes, as ReadMonitor does.
 */
namespace lanleLor.AnalogDevice.Communication
{
   public interface IReadMonitor
    {
       void Start();
       void Stop();
    }
}
