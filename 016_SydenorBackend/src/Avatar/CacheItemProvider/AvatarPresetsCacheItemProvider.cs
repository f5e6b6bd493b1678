/*
 * Two providers live here. The first caches all avatar presets as one stored entry, and only the
 * key AllAvatarPresetId is accepted for resolving and loading. ResolveAsync validates the key
 * before any request, fetches the presets and stores them through Add. Refresh rewrites storage
 * only when IsNewer accepts the response metadata, and Update writes a value the caller supplies.
 * The second is an abstract generic base for data that is never written to storage. A subclass
 * supplies BffRequest, which returns data and converted metadata together, and the base wraps the
 * result in BasicCacheItem objects that hold the value only in memory.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Avatar.CacheItemProvider
{
    public class AvatarPresetsCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, AllAvatarPresetsData>
    {
        /// <summary>
        /// ResolveAsync and Load compare against this key, but Add and Update do not.
        /// </summary>
        public const string AllAvatarPresetId = "all_user_avatar_presets";

        private readonly IBffAvatarClient avatarClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public AvatarPresetsCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(setup)
        {
            this.currentDateTimeProvider = currentDateTimeProvider;
            this.avatarClient = avatarClient;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // A null key, a key without a value, or any other key throws before the network call,
            // so an unsupported key never sends a request.
            if (!(id?.HasValue ?? false) || id.Key != AvatarPresetsCacheItemProvider.AllAvatarPresetId)
            {
                throw new ArgumentException($"Id: {id} is not supported");
            }

            var bffContractResponse = await this.avatarClient.GetPresetsAsync(ct);
            var data = bffContractResponse.Data.ToAllAvatarPresetsData();
            // Null converted data becomes an empty AllAvatarPresetsData. The metadata is converted
            // so that it fits the Add signature.
            return Add(id, data ?? new AllAvatarPresetsData(), bffContractResponse.ResponseMetadata.FromBffMetadata());
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData> item, CancellationToken ct)
        {
            var bffContractResponse = await this.avatarClient.GetPresetsAsync(ct);
            // The null replacement happens before the IsNewer check, so both storage and the
            // returned item get an empty object rather than null.
            var avatarPresetsData = bffContractResponse.Data.ToAllAvatarPresetsData() ?? new AllAvatarPresetsData();

            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();
            // The raw response metadata is kept for IsNewer and for the ETag and ContentSize read
            // below.
            var metadata = bffContractResponse.ResponseMetadata;

            // Storage is rewritten only when the server data is newer; the returned item still
            // carries the response data, which is empty when the response carries none.
            if (IsNewer(metadata, item))
            {
                this.ItemDao.SaveOrUpdate(item.Id, avatarPresetsData ?? new AllAvatarPresetsData());
            }

            return new AllAvatarPresetsCacheItem(item, avatarPresetsData)
            {
                LastUpdated = now,
                ETag = metadata?.ETag ?? item.ETag,
                LastUsed = now,
                Size = metadata?.ContentSize ?? item.Size
            };
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            // Any key other than AllAvatarPresetId yields null here rather than an exception, and
            // so does a key that storage does not hold.
            if (itemDef == null || !itemDef.Id.HasValue || itemDef.Id.Key != AvatarPresetsCacheItemProvider.AllAvatarPresetId || !this.ItemDao.Exists(itemDef.Id))
            {
                return null;
            }

            var avatarPresetsData = this.ItemDao.Get(itemDef.Id);

            return new AllAvatarPresetsCacheItem(itemDef, avatarPresetsData);
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData> Update(AllAvatarPresetsData newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            // Overwrites storage without a key or version check.
            this.ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);

            var cacheItem = new AllAvatarPresetsCacheItem(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now
            };

            return cacheItem;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPresetsData> Add(SydenorCacheStringKey id, AllAvatarPresetsData newValue, Sydenor.Http.Operation.ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            // Add itself does not check the key. A direct call with another key writes storage,
            // but Load then returns null for that key.
            this.ItemDao.SaveOrUpdate(id, newValue);

            var settings = new SydenorCacheItemSettings<SydenorCacheStringKey>
            {
                Id = id,
                CreatedAt = now,
                LastUpdated = now,
                LastUsed = now,
                LifeTime = this.CacheSetup.DefaultItemLifeTime,
                ValidityTime = this.CacheSetup.DefaultItemValidityTime,
                Size = apiMetadata?.ContentSize ?? 0L,
                ETag = apiMetadata?.ETag
            };

            return new AllAvatarPresetsCacheItem(settings, newValue);
        }
    }

    /// <summary>
    /// T must have a parameterless constructor so that a missing payload can be replaced by new
    /// T(). Nothing in this class touches ItemDao or storage.
    /// </summary>
    public abstract class BaseAvatarWithoutPersistCacheItemProvider<T> : BaseCacheItemNotPersistedItemProvider<SydenorCacheStringKey, T> where T : new()
    {
        /// <summary>
        /// Protected so that subclasses can call the client from their BffRequest implementation.
        /// </summary>
        protected readonly IBffAvatarClient avatarClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public BaseAvatarWithoutPersistCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(setup)
        {
            this.avatarClient = avatarClient;
            this.currentDateTimeProvider = currentDateTimeProvider;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // Both a null key and a key without a value raise ArgumentNullException. The text
            // passed in lands in the exception's parameter-name slot, because that is what the
            // single-string constructor takes.
            if (!(id?.HasValue ?? false))
            {
                throw new System.ArgumentNullException($"Id: {id} is not supported");
            }

            var bffContractResponse = await this.BffRequest(id, ct);
            var data = bffContractResponse.Data;
            // BffRequest already returns converted metadata, so it goes to Add unchanged, unlike
            // the persisted providers, which call FromBffMetadata at this point.
            return Add(id, data ?? new T(), bffContractResponse.Metadata);
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, T>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, T> item, CancellationToken ct)
        {
            // Refresh always takes the new data without a version check, since there is no stored
            // copy to protect; as in ResolveAsync, a null result is replaced by new T().
            var bffContractResponse = await this.BffRequest(item.Id, ct);
            var result = bffContractResponse.Data ?? new T();

            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();
            // This metadata is already the converted type, and it may be null if the subclass
            // supplies none.
            var metadata = bffContractResponse.Metadata;

            return new BasicCacheItem<SydenorCacheStringKey, T>(item, result)
            {
                LastUpdated = now,
                ETag = metadata?.ETag ?? item.ETag,
                LastUsed = now,
                Size = metadata?.ContentSize ?? item.Size
            };
        }

        /// <summary>
        /// Receives the key, so a subclass can fetch different data per key. It must wrap the
        /// payload and metadata into one MetadataResponse.
        /// </summary>
        protected abstract Task<MetadataResponse<T>> BffRequest(SydenorCacheStringKey id, CancellationToken ct);

        /// <summary>
        /// Builds a new in-memory item from the old one. The value exists only in the returned
        /// object and is written nowhere else.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey, T> Update(T newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            var cacheItem = new BasicCacheItem<SydenorCacheStringKey, T>(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now
            };

            return cacheItem;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, T> Add(
            SydenorCacheStringKey id,
            T newValue,
            Sydenor.Http.Operation.ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            var settings = new SydenorCacheItemSettings<SydenorCacheStringKey>
            {
                Id = id,
                CreatedAt = now,
                LastUpdated = now,
                LastUsed = now,
                Size = apiMetadata?.ContentSize ?? 0L,
                LifeTime = this.CacheSetup.DefaultItemLifeTime,
                ValidityTime = this.CacheSetup.DefaultItemValidityTime,
                ETag = apiMetadata?.ETag,
            };

            return new BasicCacheItem<SydenorCacheStringKey, T>(settings, newValue);
        }
    }
}
