/*
 * Caches the full set of avatar genders under a string key and keeps a copy in ItemDao storage
 * from the file-storage base class. ResolveAsync fetches the genders and passes them to Add, which
 * writes storage and builds a fresh item with the CacheSetup default lifetime and validity.
 * Refresh fetches again but rewrites storage only when IsNewer accepts the response metadata
 * against the current item. Load rebuilds an item from storage for an existing definition, and
 * Update writes a value the caller supplies. Every path stamps LastUpdated and LastUsed from the
 * injected time provider.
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
    public class AvatarGenderCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, AllAvatarGendersData>
    {
        private readonly IBffAvatarClient avatarClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public AvatarGenderCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(setup)
        {
            this.avatarClient = avatarClient;
            this.currentDateTimeProvider = currentDateTimeProvider;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            var bffContractResponse = await this.avatarClient.GetGendersAsync(ct);
            // When the payload converts to null, an empty AllAvatarGendersData is cached instead.
            // The metadata goes through FromBffMetadata so that it matches the metadata type Add
            // expects.
            return Add(id, bffContractResponse.Data.ToAllAvatarGendersData() ?? new AllAvatarGendersData(), bffContractResponse.ResponseMetadata.FromBffMetadata());
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData> item, CancellationToken ct)
        {
            var bffContractResponse = await avatarClient.GetGendersAsync(ct);

            // The same timestamp is used for LastUpdated and LastUsed, so the two fields are
            // always equal after a refresh.
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();
            var avatarData = bffContractResponse.Data.ToAllAvatarGendersData() ?? new AllAvatarGendersData();
            // Here the raw response metadata is used without conversion. It goes to IsNewer and
            // also supplies ETag and ContentSize.
            var metadata = bffContractResponse.ResponseMetadata;

            // When IsNewer says no, the stored copy stays as it was. The returned item is still
            // built below.
            if (IsNewer(metadata, item))
            {
                this.ItemDao.SaveOrUpdate(item.Id, avatarData ?? new AllAvatarGendersData());
            }

            // The returned item carries the fresh response data even when storage was not
            // rewritten, and it is empty when the response carries none.
            return new AvatarGenderCacheItem(item, avatarData)
            {
                LastUpdated = now,
                ETag = metadata?.ETag ?? item.ETag,
                LastUsed = now,
                Size = metadata?.ContentSize ?? item.Size
            };
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            // Returns null when there is no definition, when its key has no value, or when storage
            // has nothing under that key. Get is called only after Exists succeeds.
            if (itemDef == null || !itemDef.Id.HasValue || !this.ItemDao.Exists(itemDef.Id))
            {
                return null;
            }

            var avatarData = this.ItemDao.Get(itemDef.Id);
            return new AvatarGenderCacheItem(itemDef, avatarData);
        }

        /// <summary>
        /// Writes newValue to storage without any version check. Only the two timestamps are set on
        /// the new item, and the ETag and Size are not assigned in this method.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData> Update(AllAvatarGendersData newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            this.ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);

            var cacheItem = new AvatarGenderCacheItem(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now
            };

            return cacheItem;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarGendersData> Add(SydenorCacheStringKey id, AllAvatarGendersData newValue, Sydenor.Http.Operation.ApiOperationResponseMetadata apiMetadata = null)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            // Storage is written before the settings are built, so a failed write throws before
            // any item is returned.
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
                ETag = apiMetadata?.ETag,
            };

            return new AvatarGenderCacheItem(settings, newValue);
        }
    }
}
