/*
 * Adapts a cache keyed by SydenorCacheStringKey to the string-id ISydenorCache interface. Each id
 * is wrapped in a new key, and every call is forwarded unchanged, token included. Calls that take
 * no id pass straight through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;

namespace Sydenor.Backend.Cache.Common
{
    /// <summary>
    /// String-keyed face of a cache keyed by SydenorCacheStringKey: each id becomes a key.
    /// </summary>
    public class BasicSydenorAppStringKeyCache<T> : ISydenorCache<T>
    {
        /// <summary>
        /// All items and all state live in this wrapped cache; the adapter keeps none of its own.
        /// </summary>
        private readonly ISydenorCache<SydenorCacheStringKey, T> cache;

        public BasicSydenorAppStringKeyCache(ISydenorCache<SydenorCacheStringKey, T> cache)
        {
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        /// <summary>
        /// A new key object is built on every call and nothing is cached here. A null id is handed
        /// to the key's constructor as is.
        /// </summary>
        private static SydenorCacheStringKey Key(string id) => new SydenorCacheStringKey(id);

        public Task<T> GetAsync(string id, CancellationToken ct = default) => cache.GetAsync(Key(id), ct);

        public T Get(string id) => cache.Get(Key(id));

        /// <summary>
        /// The item is returned with its typed key, not the string, so callers see the inner key
        /// type.
        /// </summary>
        public ISydenorCacheItem<SydenorCacheStringKey, T> GetCacheItem(string id) => cache.GetCacheItem(Key(id));

        public Task<T> GetForceRefreshAsync(string id, CancellationToken ct = default) => cache.GetForceRefreshAsync(Key(id), ct);

        public Task DeleteItemAsync(string id, CancellationToken ct = default) => cache.DeleteItemAsync(Key(id), ct);

        public Task CleanUnusedItemsAsync(CancellationToken ct = default) => cache.CleanUnusedItemsAsync(ct);

        public Task CleanOversizeItemsAsync(CancellationToken ct = default) => cache.CleanOversizeItemsAsync(ct);

        public Task CleanUpAsync(CancellationToken ct = default) => cache.CleanUpAsync(ct);

        public Task DeleteAllAsync(CancellationToken ct = default) => cache.DeleteAllAsync(ct);

        public Task InvalidateAllAsync(CancellationToken ct = default) => cache.InvalidateAllAsync(ct);

        public Task InvalidateAsync(string id, CancellationToken ct = default) => cache.InvalidateAsync(Key(id), ct);

        public bool Exist(string id) => cache.Exist(Key(id));

        public Task<T> AddOrUpdateAsync(string id, T data, CancellationToken ct = default) => cache.AddOrUpdateAsync(Key(id), data, ct);

        /// <summary>
        /// The update function receives the current value and returns the one to store; the inner
        /// cache's task is returned as is.
        /// </summary>
        public Task<T> AddOrUpdateAsync(string id, Func<T, Task<T>> updateFnc, CancellationToken ct = default)
            => cache.AddOrUpdateAsync(Key(id), updateFnc, ct);
    }
}
