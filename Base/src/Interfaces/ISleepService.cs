/*
 * Blocks the calling thread for a while; a seam so waits can be shortened.
 */
namespace lanleLor.Base.Interfaces
{
    public interface ISleepService
    {
        void Sleep(int miliseconds);
    }
}
