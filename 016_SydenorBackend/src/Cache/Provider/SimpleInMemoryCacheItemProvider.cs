/*
 * A generic abstract base stamps values that a subclass fetches into non-persisted cache items,
 * for any key type that implements the cache key interface. ResolveAsync fetches a value and
 * passes it to Add, Refresh fetches again for an item's key, and Update wraps a value from the
 * caller; each raises OnCacheChanged with the new value before it builds the item.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Cache.Provider
{
    public abstract class SimpleInMemoryCacheItemProvider<K, T> : BaseCacheItemNotPersistedItemProvider<K, T> where K : ISydenorCacheKey
    {
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        public event EventHandler<T> OnCacheChanged;
        
        protected SimpleInMemoryCacheItemProvider(ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
        : base(setup)
        {
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
        }

        public override async Task<ISydenorCacheItem<K, T>> ResolveAsync(K id, CancellationToken ct)
        {
            // Unlike the detail providers, this method does not check the key, so a null or empty
            // key reaches the subclass fetch unchanged.
            var newValue = await ResolveInternal(id, ct);
            return Add(id, newValue);
        }

        protected abstract Task<T> ResolveInternal(K id, CancellationToken ct);

        public override async Task<ISydenorCacheItem<K, T>> Refresh(ISydenorCacheItem<K, T> item, CancellationToken ct)
        {
            var newValue = await ResolveInternal(item.Id, ct);
            var now = currentDateTimeProvider.GetNow();

            OnCacheChanged?.Invoke(this, newValue);

            // Only the use, update and validity stamps are renewed on the copy; only Add sets
            // CreatedAt and LifeTime.
            return new BasicCacheItem<K, T>(item, newValue)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        public override ISydenorCacheItem<K, T> Update(T newValue, ISydenorCacheItem<K> oldCacheItem)
        {
            var now = currentDateTimeProvider.GetNow();
            
            OnCacheChanged?.Invoke(this, newValue);
            
            return new BasicCacheItem<K, T>(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        public override ISydenorCacheItem<K, T> Add(K id, T newValue, Sydenor.Http.Operation.ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = currentDateTimeProvider.GetNow();
            
            OnCacheChanged?.Invoke(this, newValue);

            // All three time stamps of a new item come from one reading of the clock, so
            // CreatedAt, LastUpdated and LastUsed start out equal.
            return new BasicCacheItem<K, T>(new SydenorCacheItemSettings<K>
            {
                Id = id,
                CreatedAt = now,
                LastUpdated = now,
                LastUsed = now,
                LifeTime = CacheSetup.DefaultItemLifeTime,
                ValidityTime = CacheSetup.DefaultItemValidityTime
            }, newValue);
        }
    }
}
