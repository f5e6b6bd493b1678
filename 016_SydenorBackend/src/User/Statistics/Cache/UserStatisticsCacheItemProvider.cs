/*
 * Supplies user statistics to a file-backed cache. Values are persisted through ItemDao and
 * wrapped in UserStatisticsCacheItem records that hold timestamps, size and ETag. ResolveAsync
 * fetches from the user client and stores a new entry via Add, while Refresh fetches again and
 * persists only when the response is newer. Load rebuilds an entry from storage, and Update stores
 * a value the caller supplies. ResolveAsync and Load accept only the UserStatisticsCacheItemId
 * key.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.User.Statistics.Cache
{
    public class UserStatisticsCacheItemProvider : BaseFileStorageCacheItemProvider<SydenorCacheStringKey, UserStatisticsContractData>
    {
        /// <summary>
        /// The one key this provider serves; any other id makes ResolveAsync throw and Load return
        /// null.
        /// </summary>
        public const string UserStatisticsCacheItemId = "user_statistics_cache_item";

        private readonly IBffUserClient userClient;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public UserStatisticsCacheItemProvider(SydenorCacheSetup setup, IBffUserClient userClient, ICurrentDateTimeProvider currentDateTimeProvider) : base(setup)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));
        }

        /// <summary>
        /// Stores the value under id, then builds fresh metadata. Creation, update and use are all
        /// set to the same instant, and validity comes from the cache setup. Without apiMetadata,
        /// size is 0 and ETag is null. The settings Id is always the fixed
        /// UserStatisticsCacheItemId key, not the id argument.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData> Add(SydenorCacheStringKey id,
                                                                                             UserStatisticsContractData newValue,
                                                                                             ApiOperationResponseMetadata apiMetadata = null)
        {
            DateTimeOffset now = currentDateTimeProvider.GetNow();
            ItemDao.SaveOrUpdate(id, newValue);
            SydenorCacheItemSettings<SydenorCacheStringKey> settings = new()
                                                                    {
                                                                        Id = new SydenorCacheStringKey(UserStatisticsCacheItemId),
                                                                        CreatedAt = now,
                                                                        LastUpdated = now,
                                                                        LastUsed = now,
                                                                        ValidityTime = CacheSetup.DefaultItemValidityTime,
                                                                        Size = apiMetadata?.ContentSize ?? 0,
                                                                        ETag = apiMetadata?.ETag
                                                                    };
            return new UserStatisticsCacheItem(settings, newValue);
        }

        public override ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData> Load(ISydenorCacheItem<SydenorCacheStringKey> itemDef)
        {
            // A null definition, an empty id, a different key or nothing stored all return null
            // rather than throwing.
            if (itemDef == null || !itemDef.Id.HasValue || itemDef.Id.Key != UserStatisticsCacheItemId || !ItemDao.Exists(itemDef.Id))
            {
                return null;
            }

            return new UserStatisticsCacheItem(itemDef, ItemDao.Get(itemDef.Id));
        }

        /// <summary>
        /// Always calls the API first. The returned item carries the fetched model even when it is
        /// not persisted, and it keeps the old ETag and Size when the response lacks them.
        /// </summary>
        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData>> Refresh(ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData> item,
                                                                                                             CancellationToken ct)
        {
            (UserStatisticsContractData model, ApiOperationResponseMetadata responseMetadata) = await GetUserStatisticsFromApiAsync(ct).ConfigureAwait(false);
            DateTime now = currentDateTimeProvider.GetNow();

            // Storage is overwritten only when IsNewer reports the response as newer than the
            // cached item.
            if (IsNewer(responseMetadata, item))
            {
                ItemDao.SaveOrUpdate(item.Id, model);
            }

            UserStatisticsCacheItem result = new(item, model)
                                             {
                                                 ETag = responseMetadata?.ETag ?? item.ETag,
                                                 LastUpdated = now,
                                                 LastUsed = now,
                                                 Size = responseMetadata?.ContentSize ?? item.Size
                                             };
            return result;
        }

        public override async Task<ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData>> ResolveAsync(SydenorCacheStringKey id, CancellationToken ct)
        {
            // A null id and an id without a value both fail this check, so both throw
            // ArgumentException.
            if (!(id?.HasValue ?? false) || id.Key != UserStatisticsCacheItemId)
            {
                throw new ArgumentException($"Id: {id} is not supported");
            }

            (UserStatisticsContractData model, ApiOperationResponseMetadata responseMetadata) = await GetUserStatisticsFromApiAsync(ct).ConfigureAwait(false);

            return Add(id, model, responseMetadata);
        }

        /// <summary>
        /// Persists the new value under the old id. Only LastUpdated and LastUsed are set here; the
        /// rest comes from constructing the item with the old one.
        /// </summary>
        public override ISydenorCacheItem<SydenorCacheStringKey, UserStatisticsContractData> Update(UserStatisticsContractData newValue,
                                                                                                ISydenorCacheItem<SydenorCacheStringKey> oldCacheItem)
        {
            DateTimeOffset now = currentDateTimeProvider.GetNow();
            ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
            return new UserStatisticsCacheItem(oldCacheItem, newValue)
                   {
                       LastUpdated = now, //Suggested by cache flow
                       LastUsed = now     //Suggested by cache flow
                   };
        }


        /// <summary>
        /// Unpacks the response into its data and the metadata converted by FromBffMetadata; Add
        /// and Refresh take ETag and size for cache entries from that metadata.
        /// </summary>
        private async Task<(UserStatisticsContractData, ApiOperationResponseMetadata)> GetUserStatisticsFromApiAsync(CancellationToken ct)
        {
            var response = await userClient.GetUserStatisticsAsync(ct);
            return (response.Data, response.ResponseMetadata.FromBffMetadata());
        }
    }
}
