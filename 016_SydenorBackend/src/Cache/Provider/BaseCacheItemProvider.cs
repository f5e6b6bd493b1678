/*
 * Abstract base for every provider here. It holds the cache setup and declares the operations a
 * cache uses on items of value type T keyed by K: resolve, refresh, load, delete, update and add.
 * It also gives subclasses a freshness test that compares response metadata with a stored item.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class BaseCacheItemProvider<K, T> : ISydenorCacheItemProvider<K, T>
        where K : ISydenorCacheKey
    {
        protected SydenorCacheSetup CacheSetup { get; }

        protected BaseCacheItemProvider(SydenorCacheSetup setup)
        {
            // A setup is required; passing null fails at construction rather than on first use.
            this.CacheSetup = setup ?? throw new ArgumentNullException(nameof(setup));
        }

        protected static bool IsNewer(
            ApiOperationResponseMetadata responseMetadata,
            ISydenorCacheItem<K> item
        )
        {
            // The timestamp is compared only when both sides carry the same non-empty ETag. For
            // example, with ETag "a" on both, LastModified 10:05 against LastUpdated 10:00 gives
            // true, and 09:55 gives false. Null metadata, a missing ETag or differing ETags all
            // count as newer.
            if (responseMetadata != null &&
                !string.IsNullOrEmpty(responseMetadata.ETag) &&
                !string.IsNullOrEmpty(item.ETag) &&
                responseMetadata.ETag == item.ETag)
            {
                return responseMetadata.LastModified > item.LastUpdated;
            }

            return true;
        }

        protected static bool IsNewer(
            SoldeTia.Bff.Model.Response.HttpOperationResponseMetadata responseMetadata,
            ISydenorCacheItem<K> item
        )
        {
            // Converts the other metadata type with FromBffMetadata and applies the same ETag and
            // timestamp rule.
            return BaseCacheItemProvider<K, T>.IsNewer(responseMetadata.FromBffMetadata(), item);
        }

        public abstract Task<ISydenorCacheItem<K, T>> ResolveAsync(K id, System.Threading.CancellationToken ct);

        public abstract Task<ISydenorCacheItem<K, T>> Refresh(ISydenorCacheItem<K, T> item, System.Threading.CancellationToken ct);

        public abstract ISydenorCacheItem<K, T> Load(ISydenorCacheItem<K> itemDef);

        public abstract void Delete(ISydenorCacheItem<K> item);

        public abstract ISydenorCacheItem<K, T> Update(
            T newValue,
            ISydenorCacheItem<K> oldCacheItem
        );

        public abstract ISydenorCacheItem<K, T> Add(
            K id,
            T newValue,
            ApiOperationResponseMetadata apiMetadata = null
        );
    }
}
