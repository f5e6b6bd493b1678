/*
 * Adds a typed key Id; K is covariant (out).
 */
namespace Sydenor.Backend.Cache
{
    public interface ISydenorCacheItem<out K> : ISydenorCacheItem where K : ISydenorCacheKey
    {
        K Id { get; }
    }
}
