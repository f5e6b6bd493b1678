/*
 * Adds a value getter; both type parameters are covariant (out).
 */
namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheItem<out K, out T> : ISydenorCacheItem<K> where K : ISydenorCacheKey
    {
        T Get();
    }
}
