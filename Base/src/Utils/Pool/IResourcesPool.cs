/*
 * A pool that hands out one shared resource per key, creating it at the first request, and
 * releases them all at once.
 */
namespace lanleLor.Utils.Pool
{
    public interface IResourcesPool<in TKey, out TResource>
    {
        TResource Get(TKey key);

        void ReleaseAll();
    }
}
