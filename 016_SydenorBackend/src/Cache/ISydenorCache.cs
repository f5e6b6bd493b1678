/*
 * Defines the cache contract in two forms that share every operation: one keyed by strings, and
 * one keyed by any ISydenorCacheKey. Reads come synchronously, asynchronously or force-refreshed.
 * Writes add or update, either with a value or with an async update function. Removal covers
 * deleting one item or all items, cleaning unused or oversize items, and invalidating, which is a
 * separate operation from deleting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Cache
{
    /// <summary>
    /// String-keyed form; GetCacheItem still returns items keyed by SydenorCacheStringKey.
    /// </summary>
    public interface ISydenorCache<T>
    {
        Task<T> GetAsync(string id, CancellationToken ct = default);

        T Get(string id);

        /// <summary>
        /// Returns the item wrapper, which carries Size, LastUsed, ETag and IsInvalidated besides
        /// the value that Get() gives.
        /// </summary>
        ISydenorCacheItem<SydenorCacheStringKey, T> GetCacheItem(string id);

        Task<T> GetForceRefreshAsync(string id, CancellationToken ct = default);

        Task DeleteItemAsync(string id, CancellationToken ct = default);

        Task CleanUnusedItemsAsync(CancellationToken ct = default);

        Task CleanOversizeItemsAsync(CancellationToken ct = default);

        Task CleanUpAsync(CancellationToken ct = default);

        Task DeleteAllAsync(CancellationToken ct = default);

        Task InvalidateAllAsync(CancellationToken ct = default);

        Task InvalidateAsync(string id, CancellationToken ct = default);

        bool Exist(string id);

        Task<T> AddOrUpdateAsync(string id, T data, CancellationToken ct = default);

        /// <summary>
        /// The update function maps a T to a Task&lt;T&gt;, so the new value can be computed
        /// asynchronously before the call completes.
        /// </summary>
        Task<T> AddOrUpdateAsync(string id, Func<T, Task<T>> updateFnc, CancellationToken ct = default);
    }
    
    /// <summary>
    /// General form keyed by any ISydenorCacheKey; only this form offers InvalidateWhereAsync.
    /// </summary>
    public interface ISydenorCache<K,T> where K:ISydenorCacheKey
    {
        Task<T> GetAsync(K id, CancellationToken ct = default);

        T Get(K id);

        ISydenorCacheItem<K, T> GetCacheItem(K id);

        Task<T> GetForceRefreshAsync(K id, CancellationToken ct = default);

        Task DeleteItemAsync(K id, CancellationToken ct = default);

        Task CleanUnusedItemsAsync(CancellationToken ct = default);

        Task CleanOversizeItemsAsync(CancellationToken ct = default);

        Task CleanUpAsync(CancellationToken ct = default);

        Task DeleteAllAsync(CancellationToken ct = default);

        Task InvalidateAllAsync(CancellationToken ct = default);

        Task InvalidateAsync(K id, CancellationToken ct = default);

        /// <summary>
        /// The predicate is tested against keys only, not values, and is offered only on the
        /// generic form.
        /// </summary>
        Task InvalidateWhereAsync(Func<K, bool> predicate, CancellationToken ct = default);

        bool Exist(K id);

        Task<T> AddOrUpdateAsync(K id, T data, CancellationToken ct = default);

        Task<T> AddOrUpdateAsync(K id, Func<T, Task<T>> updateFnc, CancellationToken ct = default);
    }
}
