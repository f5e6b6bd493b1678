/*
 * Caches route geometry and video-point data in file storage through a CustomCacheItemDao that
 * reads stored files back with RouteDataFactory.ParseRouteGeometry. Fresh data comes from the CDN:
 * ResolveAsync and Refresh download from the key's URL through
 * GetRouteGeometryVideoPointsCdnOperation on the main request queue. Add, Update and Refresh each
 * write the value through ItemDao.SaveOrUpdate before returning a new BasicCacheItem stamped with
 * one "now" from the date-time provider. Load only reads back what the DAO already holds. The key
 * class carries the route id and URL and packs both into one serialization string that Init
 * unpacks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Route.Cache
{
    public class RouteGeometryCacheItemProvider : BaseFileStorageCacheItemProvider<RouteGeometryVideoPointsCacheKey,
        RouteGeometryVideoPointsData>
    {
        private readonly IHttpRequestManager httpRequestManager;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        public RouteGeometryCacheItemProvider(IHttpRequestManager httpRequestManager,
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup) : base(setup,
            CustomCacheItemDao<RouteGeometryVideoPointsData>.Create(setup, RouteDataFactory.ParseRouteGeometry))
        {
            this.currentDateTimeProvider = currentDateTimeProvider ??
                                           throw new ArgumentNullException(nameof(currentDateTimeProvider));
            this.httpRequestManager = httpRequestManager ??
                                      throw new ArgumentNullException(nameof(httpRequestManager));
        }

        public override async Task<ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>>
            ResolveAsync(
                RouteGeometryVideoPointsCacheKey id, CancellationToken ct)
        {
            // A null key and a key whose HasValue is false both end here, because the
            // null-conditional yields null and ?? turns that into false.
            if (!(id?.HasValue ?? false))
            {
                throw new ArgumentOutOfRangeException($"Id: {id} is not supported");
            }

            // The download runs before Add, so a failed or cancelled request writes nothing to
            // storage.
            var value = await ResolveInternal(id, ct);
            return Add(id, value);
        }

        public override async Task<
                ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>>
            Refresh(ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData> item,
                CancellationToken ct)
        {
            // Unlike Update, Refresh downloads the value again from the stored item's URL instead
            // of taking it from the caller.
            var value = await ResolveInternal(item.Id, ct);

            // One timestamp is taken and used for both LastUpdated and LastUsed, so the two always
            // match on a refreshed item.
            var now = (System.DateTimeOffset) currentDateTimeProvider.GetNow();
            ItemDao.SaveOrUpdate(item.Id, value);
            return new BasicCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>(
                item,
                value)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime
            };
        }

        public override ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData> Load(
            ISydenorCacheItem<RouteGeometryVideoPointsCacheKey> itemDef)
        {
            // Returns null when there is no definition, its id has no value, or the DAO has no
            // stored data for it; only then does it read from disk.
            if (itemDef == null || !itemDef.Id.HasValue || !ItemDao.Exists(itemDef.Id))
            {
                return null;
            }

            // The item is built from the stored definition and the value read from the DAO, and no
            // timestamps are set here.
            return new BasicCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>(
                itemDef,
                ItemDao.Get(itemDef.Id)
            );
        }

        public override ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData> Update(
            RouteGeometryVideoPointsData newValue,
            ISydenorCacheItem<RouteGeometryVideoPointsCacheKey> oldCacheItem)
        {
            var now = (System.DateTimeOffset) currentDateTimeProvider.GetNow();
            // The new value is persisted under the old item's id before the in-memory item is
            // rebuilt, so storage and the returned item hold the same value.
            ItemDao.SaveOrUpdate(oldCacheItem.Id, newValue);
            return new BasicCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>(oldCacheItem,
                newValue)
            {
                LastUpdated = now,
                LastUsed = now,
                ValidityTime = CacheSetup.DefaultItemValidityTime
            };
        }

        public override ISydenorCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData> Add(
            RouteGeometryVideoPointsCacheKey id, RouteGeometryVideoPointsData newValue,
            ApiOperationResponseMetadata apiMetadata = null)
        {
            // CreatedAt, LastUpdated and LastUsed all get this one value, and lifetime and
            // validity come from the cache setup defaults.
            var now = (System.DateTimeOffset) currentDateTimeProvider.GetNow();
            ItemDao.SaveOrUpdate(id, newValue);
            return new BasicCacheItem<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>(
                new SydenorCacheItemSettings<RouteGeometryVideoPointsCacheKey>
                {
                    Id = id,
                    CreatedAt = now,
                    LastUpdated = now,
                    LastUsed = now,
                    LifeTime = CacheSetup.DefaultItemLifeTime,
                    ValidityTime = CacheSetup.DefaultItemValidityTime
                }, newValue);
        }

        public override void Delete(ISydenorCacheItem<RouteGeometryVideoPointsCacheKey> item)
        {
            ItemDao.Delete(item.Id);
        }

        private async Task<RouteGeometryVideoPointsData> ResolveInternal(RouteGeometryVideoPointsCacheKey id,
            CancellationToken ct)
        {
            // The request is sent with the cancellation token given to the operation and is queued
            // on QueueId.Main of the shared request manager.
            return await new GetRouteGeometryVideoPointsCdnOperation(id.Url, ct)
                .SendAsync(httpRequestManager, QueueId.Main)
                .ConfigureAwait(false);
        }
    }

    public sealed class RouteGeometryVideoPointsCacheKey : BaseSydenorCacheKey
    {
        /// <summary>
        /// Leaves RouteId, Url and Key unset until Init fills them from serialization data.
        /// </summary>
        public RouteGeometryVideoPointsCacheKey()
        {
        }

        public RouteGeometryVideoPointsCacheKey(int routeId, string url)
        {
            RouteId = routeId.ToString();
            Url = url;
            // Key is the route id alone, while the URL is kept only in Url and SerializationData.
            Key = RouteId;
            // Escaping the URL turns every '/' inside it into %2F, so the result has exactly one
            // '/'; for route 42 and URL "a/b.json" it is "42/a%2Fb.json".
            SerializationData = string.Join('/', routeId, Uri.EscapeDataString(url));
        }

        public string RouteId { get; private set; }
        public string Url { get; private set; }

        public override string Key { get; protected set; }

        public override void Init(string serializationData)
        {
            base.Init(serializationData);

            // StringSplitOptions.None keeps empty parts, so "42/" still gives two parts with an
            // empty URL, while an extra unescaped '/' makes three and is rejected.
            var splits = serializationData.Split('/', StringSplitOptions.None);
            if (splits.Length != 2)
            {
                throw new ArgumentException(nameof(serializationData));
            }

            // The route id stays a string here and is not checked to be numeric; "42/a%2Fb.json"
            // gives RouteId "42" and Url "a/b.json".
            RouteId = splits[0];
            Url = Uri.UnescapeDataString(splits[1]);
            Key = RouteId;
        }
    }
}
