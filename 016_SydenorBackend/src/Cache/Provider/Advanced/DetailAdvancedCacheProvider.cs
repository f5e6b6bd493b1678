/*
 * Two abstract bases turn a string key into a non-persisted cache item that holds a fetched detail
 * value. ResolveAsync rejects a missing key, fetches the value and hands it to Add, which stamps a
 * new item with times from the date-time provider and with the setup's default lifetime and
 * validity. Refresh fetches again for an existing item's key and Update takes a value from the
 * caller; both build a copy of the old item with fresh LastUpdated, LastUsed and ValidityTime.
 * Each path raises the change notification with the new value before it builds the item, and the
 * second base fetches by sending an HTTP operation that a subclass creates.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache.Provider.Advanced
{
    /// <summary>
    /// Subclasses supply the fetch through ResolveInternal. The notification is a plain public
    /// delegate field, so any caller can assign over it or clear it, and while it is null no one is
    /// told.
    /// </summary>
    public abstract class BaseBffDetailCacheItemProvider<T> : BaseCacheItemNotPersistedItemProvider<SydenorCacheStringKey, T>
    {
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        public Action<T> OnCacheChanged;
        
        protected BaseBffDetailCacheItemProvider(ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(setup)
        {
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // A null key and a key whose HasValue is false both end here, before any fetch starts.
            if (!(id?.HasValue ?? false))
            {
                throw new ArgumentOutOfRangeException($"Id: {id} is not supported");
            }
            
            // If the fetch throws, the exception reaches the caller, and Add and its notification
            // never run.
            var resolved = await ResolveInternal(id, ct);
            // Because the value goes through Add, a resolved value raises OnCacheChanged once,
            // inside Add.
            return Add(id, resolved);
        }
      
        protected abstract Task<T> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct);

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, T> item,
            CancellationToken ct)
        {
            var resolved = await ResolveInternal(item.Id, ct);
            // The clock is read after the fetch completes, so a slow fetch does not age the new
            // stamps.
            var now = currentDateTimeProvider.GetNow();

            OnCacheChanged?.Invoke(resolved);

            // Only LastUpdated, LastUsed and ValidityTime are set on the copy of the old item;
            // CreatedAt and LifeTime are left out here, unlike in Add.
            return new BasicCacheItem<SydenorCacheStringKey, T>(
                item,
                resolved)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        
        /// <summary>
        /// Takes a value from the caller instead of fetching one, so it completes synchronously.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey, T> Update(T newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = currentDateTimeProvider.GetNow();
            
            OnCacheChanged?.Invoke(newValue);

            return new BasicCacheItem<SydenorCacheStringKey, T>(oldCacheItem,newValue)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, T> Add(SydenorCacheStringKey id, T newValue, ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = currentDateTimeProvider.GetNow();
           
            OnCacheChanged?.Invoke(newValue);
            
            // A fresh item starts with CreatedAt, LastUpdated and LastUsed all equal to one
            // reading of the clock, and its lifetime and validity come from the setup defaults.
            return new BasicCacheItem<SydenorCacheStringKey, T>(
                new SydenorCacheItemSettings<SydenorCacheStringKey>()
                {
                    Id = id,
                    CreatedAt = now,
                    LastUpdated = now,
                    LastUsed = now,
                    LifeTime = CacheSetup.DefaultItemLifeTime,
                    ValidityTime = CacheSetup.DefaultItemValidityTime,
                }, newValue);
        }
    }

    /// <summary>
    /// Stamps items in the same way as the class above, but the fetch is fixed: a subclass only
    /// creates the API operation, and subscribers use a standard event that passes this provider as
    /// the sender.
    /// </summary>
    public abstract class BaseDetailCacheItemProvider<T> : BaseCacheItemNotPersistedItemProvider<SydenorCacheStringKey,T>
    {
        private readonly IHttpRequestManager httpRequestManager;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        public event EventHandler<T> OnCacheChanged;

        protected BaseDetailCacheItemProvider(IHttpRequestManager httpRequestManager, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) 
            : base(setup)
        {
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
            this.httpRequestManager = httpRequestManager ?? throw new ArgumentNullException(nameof(httpRequestManager));
        }
        
        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            if (!(id?.HasValue ?? false))
            {
                throw new ArgumentOutOfRangeException($"Id: {id} is not supported");
            }
            
            var apiResponse = await ResolveInternal(id, ct  );

            return Add(id, apiResponse);
        }
        
        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, T> item, CancellationToken ct)
        {
            var apiResponse = await ResolveInternal(item.Id, ct);
            var now = currentDateTimeProvider.GetNow();

            OnCacheChanged?.Invoke(this,apiResponse);

            return new BasicCacheItem<SydenorCacheStringKey, T>(
                item,
                apiResponse) 
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        /// <summary>
        /// Called on every fetch, for both ResolveAsync and Refresh, with the token those methods
        /// received.
        /// </summary>
        protected abstract BaseHttpApiOperation<T> CreateApiOperation(SydenorCacheStringKey id, CancellationToken ct);

        private async Task<T> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The operation is sent on the QueueId.High queue of the request manager.
            // ConfigureAwait(false) lets the continuation run without the captured context, and a
            // failed send propagates to ResolveAsync or Refresh.
            var apiResponse = await CreateApiOperation(id, ct)
                .SendAsync(httpRequestManager, QueueId.High)
                .ConfigureAwait(false);
            
            return apiResponse;
        }
        
        public override ISydenorCacheItem<SydenorCacheStringKey, T> Update(T newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = currentDateTimeProvider.GetNow();
            
            OnCacheChanged?.Invoke(this,newValue);

            return new BasicCacheItem<SydenorCacheStringKey, T>(oldCacheItem,newValue)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime,
            };
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, T> Add(SydenorCacheStringKey id, T newValue, ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = currentDateTimeProvider.GetNow();
           
            OnCacheChanged?.Invoke(this,newValue);
            
            return new BasicCacheItem<SydenorCacheStringKey, T>(
                new SydenorCacheItemSettings<SydenorCacheStringKey>()
                {
                    Id = id,
                    CreatedAt = now,
                    LastUpdated = now,
                    LastUsed = now,
                    LifeTime = CacheSetup.DefaultItemLifeTime,
                    ValidityTime = CacheSetup.DefaultItemValidityTime,
                }, newValue);
        }
    }
}
