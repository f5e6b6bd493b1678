/*
 * Caches the full set of avatar parts as one entry under the key "all_parts_id" and keeps a copy
 * in ItemDao storage. ResolveAsync fetches the parts and passes them to Add, which calls CheckId
 * before writing storage. A resolve for any other key therefore still sends the network request
 * and only then throws ArgumentException. Refresh rewrites storage only when IsNewer accepts the
 * new metadata, Load reads the stored data back, and Update overwrites it unconditionally. Each of
 * these stamps its timestamps from the injected time provider.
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
    public class AvatarPartsCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, AllAvatarPartsData>
    {
        private readonly IBffAvatarClient avatarClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public AvatarPartsCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(setup)
        {
            this.avatarClient = avatarClient;
            this.currentDateTimeProvider = currentDateTimeProvider;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            var bffContractResponse = await this.avatarClient.GetPartsAsync(ct);
            // A payload that converts to null is replaced by an empty AllAvatarPartsData before
            // Add sees it.
            return Add(id, bffContractResponse.Data.ToAllAvatarPartsData() ?? new AllAvatarPartsData(), bffContractResponse.ResponseMetadata.FromBffMetadata());
        }

        /// <summary>
        /// Only the literal key "all_parts_id" passes. Any other key, for example "parts_2", throws
        /// and names the rejected id in the message.
        /// </summary>
        private static string CheckId(SydenorCacheStringKey id)
        {
            if (id.Key != "all_parts_id")
            {
                throw new ArgumentException($"Id: {id} is not supported");
            }

            return id.Key;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData> item, CancellationToken ct)
        {
            // No key check is made here, so whatever id the existing item has is refreshed and
            // kept.
            var bffContractResponse = await this.avatarClient.GetPartsAsync(ct);

            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            // The metadata is used unconverted both for the IsNewer check and as the source of the
            // new ETag and size.
            var metadata = bffContractResponse.ResponseMetadata;
            var avatarData = bffContractResponse.Data.ToAllAvatarPartsData() ?? new AllAvatarPartsData();

            // Storage changes only when the server copy is newer, yet the returned item always
            // holds the just-fetched data, which is empty when the response carries none.
            if (IsNewer(metadata, item))
            {
                this.ItemDao.SaveOrUpdate(item.Id, avatarData ?? new AllAvatarPartsData());
            }

            return new PartDetailCacheItem(item, avatarData)
            {
                LastUpdated = now,
                ETag = metadata?.ETag ?? item.ETag,
                LastUsed = now,
                Size = metadata?.ContentSize ?? item.Size
            };
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            // Unlike the gender and presets loaders, this one does not check HasValue or the key.
            // It returns null only for a missing definition or when storage has no entry.
            if (itemDef == null || !this.ItemDao.Exists(itemDef.Id))
            {
                return null;
            }

            var avatarData = this.ItemDao.Get(itemDef.Id);
            return new PartDetailCacheItem(itemDef, avatarData);
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData> Update(AllAvatarPartsData newValue, ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            // Writes storage with no CheckId call, so Update accepts whatever id the old item
            // carries.
            this.ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);

            var cacheItem = new PartDetailCacheItem(oldCacheItem, newValue)
            {
                LastUpdated = now,
                LastUsed = now
            };

            return cacheItem;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, AllAvatarPartsData> Add(SydenorCacheStringKey id, AllAvatarPartsData newValue,
            Sydenor.Http.Operation.ApiOperationResponseMetadata apiMetadata = null)
        {
            // The check runs before the storage write, so a rejected key leaves storage untouched.
            CheckId(id);
            this.ItemDao.SaveOrUpdate(id, newValue);

            var now = (DateTimeOffset)this.currentDateTimeProvider.GetNow();

            var settings = new SydenorCacheItemSettings<SydenorCacheStringKey>
            {
                Id = id,
                CreatedAt = now,
                LastUpdated = now,
                LifeTime = this.CacheSetup.DefaultItemLifeTime,
                ValidityTime = this.CacheSetup.DefaultItemValidityTime,
                ETag = apiMetadata?.ETag,
                Size = apiMetadata?.ContentSize ?? 0L,
                LastUsed = now
            };

            return new PartDetailCacheItem(settings, newValue);
        }
    }
}
