/*
 * Provides a single file-stored cache item that holds the weekly goals fetched from the BFF client
 * and is accepted only under the id weekly_goals_cache_item. ResolveAsync fetches the goals and
 * hands the result to Add. Refresh fetches again and returns an item with the new data, and Load
 * rebuilds an item from stored data. Update and Add write the data through ItemDao and stamp the
 * item with the injected clock's time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.WeeklyGoal.Cache
{
    public class WeeklyGoalCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, WeeklyGoalsContractData>
    {
        public const string WeeklyGoalsCacheItemId = "weekly_goals_cache_item";

        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        private readonly IBffWeeklyGoalsClient client;

        public WeeklyGoalCacheItemProvider(SydenorCacheSetup setup, IBffWeeklyGoalsClient client, ICurrentDateTimeProvider currentDateTimeProvider) : base(setup)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // Null ids, ids without a value and any other key throw ArgumentException.
            if (id is null || !id.HasValue || id.Key != WeeklyGoalsCacheItemId)
            {
                throw new ArgumentException($"Id: {id} is not supported");
            }

            var response = await client.GetWeeklyGoalsAsync(ct);
            // A null response is passed on as null data and null metadata, which Add records as
            // size 0 and no ETag.
            return Add(id, response?.Data, response?.ResponseMetadata.FromBffMetadata());
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData> item, CancellationToken ct)
        {
            var apiResponse =  await client.GetWeeklyGoalsAsync(ct);
            var metadata = apiResponse.ResponseMetadata.FromBffMetadata();
            // The DateTime converts to DateTimeOffset according to its Kind: a UTC time gets a
            // zero offset, while a local or unspecified one gets the local offset.
            var currentDateTime = (DateTimeOffset)currentDateTimeProvider.GetNow();
            // Storage is written only when IsNewer holds for the response metadata against the
            // item, yet the returned item carries the fetched data either way.
            if (IsNewer(metadata, item))
            {
                ItemDao.SaveOrUpdate(item.Id, apiResponse.Data);
            }

            // ETag and Size fall back to the old item's values when the metadata lacks them.
            var cacheItem = new WeeklyGoalCacheItem(item, apiResponse.Data)
            {
                LastUpdated = currentDateTime,
                ETag = metadata?.ETag ?? item.ETag,
                LastUsed = currentDateTime,
                Size = metadata?.ContentSize ?? item.Size,
            };

            return cacheItem;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData>? Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            // Returns null unless the id matches and ItemDao already holds data for it.
            return itemDef != null && itemDef.Id.HasValue && itemDef.Id.Key == WeeklyGoalsCacheItemId && ItemDao.Exists(itemDef.Id) ?
                new WeeklyGoalCacheItem(itemDef, ItemDao.Get(itemDef.Id)) : null;
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData> Update(WeeklyGoalsContractData newValue,
            ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            var currentDateTime = (DateTimeOffset)currentDateTimeProvider.GetNow();
            // Update writes unconditionally and builds the new item from the old one with fresh
            // LastUpdated and LastUsed times.
            ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
            var cacheItem = new WeeklyGoalCacheItem(oldCacheItem, newValue) { LastUpdated = currentDateTime, LastUsed = currentDateTime };

            return cacheItem;
        }
        
        public override ISydenorCacheItem<SydenorCacheStringKey, WeeklyGoalsContractData> Add(SydenorCacheStringKey id, WeeklyGoalsContractData newValue, ApiOperationResponseMetadata? apiMetadata = null)
        {
            var currentDateTime = (DateTimeOffset)currentDateTimeProvider.GetNow();
            ItemDao.SaveOrUpdate(id, newValue);
            // The settings take the constant id rather than the id passed in. All three timestamps
            // are set to now, and lifetime and validity come from the setup defaults.
            var cacheItemSettings = new SydenorCacheItemSettings<SydenorCacheStringKey>()
            {
                Id = new SydenorCacheStringKey(WeeklyGoalsCacheItemId),
                CreatedAt = currentDateTime,
                LastUpdated = currentDateTime,
                LastUsed = currentDateTime,
                LifeTime = CacheSetup.DefaultItemLifeTime, 
                ValidityTime = CacheSetup.DefaultItemValidityTime,
                Size = apiMetadata?.ContentSize ?? 0,
                ETag = apiMetadata?.ETag
            };

            var cacheItem = new WeeklyGoalCacheItem(cacheItemSettings, newValue) { LastUpdated = currentDateTime, LastUsed = currentDateTime };

            return cacheItem;
        }

    }
}
