/*
 * Contract of an object that watches the values read from the device and hands them on while it
 * is started.
 */
namespace lanleLor.Communication.Streams
{
    public interface IReadMonitor
    {
        void Start();

        void Stop();
    }
}
