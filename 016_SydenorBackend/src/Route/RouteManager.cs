/*
 * Serves route data to the backend by combining a remote routes client, two persisted caches and
 * the local video download state. A route detail is read from a string-keyed detail cache and then
 * completed with geometry and video points from a second cache, which is keyed by route id and
 * geometry URL. Collection edits go to the routes client. Favourite and ride-later edits are then
 * followed by a forced detail refresh, so the cached detail reflects the change. Search results
 * become content tiles, and a locally built "downloaded" collection tile can be put in front of
 * them. Two event aggregator handlers invalidate cached details after activity uploads and keep
 * the downloaded collection in step with video downloads, without awaiting either call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Api;
using Sydenor.Backend.Route.Cache;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Search;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using SoldeTia.Bff.Client;

namespace Sydenor.Backend.Route
{
    public class RouteManager : EventAggregatorSubscriber, IRouteManager, IHandle<ActivityUploadStatusMessage>, IHandle<RouteVideoDownloadedMessage>
    {
        /// <summary>
        /// Slug of the tag group that GetRouteSearchFilters removes before converting the remaining
        /// groups into search filters.
        /// </summary>
        private const string PartnersCategorySlug = "partners";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Passed to the detail cache builder as the default item validity.
        /// </summary>
        private static readonly TimeSpan RouteDetailValidityTime = TimeSpan.FromHours(1);
        /// <summary>
        /// Geometry entries are given a 30-day lifetime but a 12-hour validity, so the two values
        /// play separate roles in the geometry cache builder.
        /// </summary>
        private static readonly TimeSpan RouteGeometryLifeTime = TimeSpan.FromDays(30);
        private static readonly TimeSpan RouteGeometryValidityTime = TimeSpan.FromHours(12);

        private readonly IBffRoutesClient routesClient;
        private readonly IRouteVideoManager routeVideoManager;

        private readonly ISydenorCache<RouteDetailContractData> routeDetailCache;
        private readonly ISydenorCache<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData> routeGeometryCache;
        /// <summary>
        /// Used to derive the favourite and ride-later collection slugs, and given to the detail
        /// cache builder; unlike the other dependencies it is not null-checked.
        /// </summary>
        private readonly string firebaseUid;

        /// <summary>
        /// Throws ArgumentNullException for a null routesClient, routeVideoManager or
        /// cacheBuilderFactory; requestManager and currentDateTimeProvider are handed to the item
        /// providers as they are.
        /// </summary>
        public RouteManager(
            string firebaseUid,
            IBffRoutesClient routesClient,
            IRouteVideoManager routeVideoManager,
            IHttpRequestManager requestManager,
            ICurrentDateTimeProvider currentDateTimeProvider,
            ISydenorCacheBuilderFactory cacheBuilderFactory) : base(null, true)
        {
            this.firebaseUid = firebaseUid;
            this.routesClient = routesClient ?? throw new ArgumentNullException(nameof(routesClient));
            this.routeVideoManager = routeVideoManager ?? throw new ArgumentNullException(nameof(routeVideoManager));
            if (cacheBuilderFactory == null)
            {
                throw new ArgumentNullException(nameof(cacheBuilderFactory));
            }

            // The detail cache fetches missing or stale items through RouteDetailCacheItemProvider
            // and the routes client, persists them under the "routes" parent and, unlike the
            // geometry cache below, is built with firebaseUid.
            routeDetailCache =
                cacheBuilderFactory.GetStringCacheBuilder<RouteDetailContractData>("route_detail_cache", setup => new RouteDetailCacheItemProvider(this.routesClient, currentDateTimeProvider, setup))
                    .WithDefaultItemTimeValidity(RouteDetailValidityTime)
                    .WithoutSizeLimitation()
                    .WithoutCleanUpOnStart()
                    .WithPersisting()
                    .WithPersistenceParents(new[] { "routes" })
                    .WithoutInvalidateDataOnStartUp()
                    .WithFirebaseUid(firebaseUid)
                    .Build();

            // Geometry is loaded by RouteGeometryCacheItemProvider through the HTTP request
            // manager rather than the routes client, because it comes from a URL carried in the
            // route detail.
            routeGeometryCache =
                cacheBuilderFactory.GetCompositeCacheBuilder<RouteGeometryVideoPointsCacheKey, RouteGeometryVideoPointsData>(
                        "route_geometry_cache", setup => new RouteGeometryCacheItemProvider(requestManager, currentDateTimeProvider, setup))
                    .WithDefaultLifeTime(RouteGeometryLifeTime)
                    .WithDefaultItemTimeValidity(RouteGeometryValidityTime)
                    .WithoutSizeLimitation()
                    .WithoutCleanUpOnStart()
                    .WithPersisting()
                    .WithPersistenceParents(new[] { "routes" })
                    .WithoutInvalidateDataOnStartUp()
                    .BuildComposite();
        }

        /// <summary>
        /// The cache key is the id's string form, so route 42 is stored as "42". With force set,
        /// GetForceRefreshAsync reloads the entry instead of reading it. A null route throws, while
        /// cancellation seen after either await makes the method return null instead of throwing.
        /// </summary>
        public async Task<RouteDetail> GetRouteDetailAsync(int routeId, bool force = false, CancellationToken ct = default)
        {
            var routeCacheKey = routeId.ToString();
            var route = force
                ? await routeDetailCache.GetForceRefreshAsync(routeCacheKey, ct)
                : await routeDetailCache.GetAsync(routeCacheKey, ct);

            if (route == null)
            {
                throw new ArgumentNullException(nameof(route));
            }

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            // The geometry URL comes from the loaded detail, so the detail must be read before the
            // geometry can be requested.
            var geometryWithVideoPoints = await FetchRouteGeometryVideoPointsAsync(route.Id, route.GeometryJsonUrl, ct);

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            return new RouteDetail(route, geometryWithVideoPoints);
        }

        /// <summary>
        /// Builds a detail entirely from local files, without either cache: the preview JSON is
        /// read first, and its GeometryJsonUrl is then read as a file path. Cancellation is checked
        /// only after both reads, and ReadAllTextAsync can itself throw when the token is
        /// cancelled.
        /// </summary>
        public async Task<RouteDetail> GetCreatorPreviewRouteDetail(string filePath, CancellationToken ct = default)
        {
            var jsonFileContent = await File.ReadAllTextAsync(filePath, ct);
            var preview = JsonUtils.ToObject<RouteCreatorPreviewData>(jsonFileContent);

            var geometryContent = await File.ReadAllTextAsync(preview.GeometryJsonUrl, ct);

            if (ct.IsCancellationRequested)
            {
                return null;
            }

            var geometryData = JsonUtils.ToObject<RouteGeometryVideoPointsData>(geometryContent);

            return new RouteDetail(preview, geometryData);
        }

        public async Task<SearchResult> SearchAsync(SearchQuery query, string searchForWorkoutId = null, CancellationToken ct = default)
        {
            // Each query field is passed straight through. List fields are joined with commas, so
            // Countries ["a","b"] becomes "a,b", while a null list stays null. SortOrder is
            // converted with ToQueryParam.
            var searchResponse = await routesClient.SearchRoutesAsync(
                searchQuery: query.SearchTerm,
                minDistance: query.MinDistance,
                maxDistance: query.MaxDistance,
                minAscended: query.MinAscended,
                maxAscended: query.MaxAscended,
                minEta: query.MinEta,
                maxEta: query.MaxEta,
                minMaxSlope: query.MinMaxSlope,
                maxMaxSlope: query.MaxMaxSlope,
                minAvgSlope: query.MinAvgSlope,
                maxAvgSlope: query.MaxAvgSlope,
                minLatitude: query.MinLatitude,
                maxLatitude: query.MaxLatitude,
                minLongitude: query.MinLongitude,
                maxLongitude: query.MaxLongitude,
                createdBy: query.CreatedBy != null ? string.Join(",", query.CreatedBy) : null,
                countries: query.Countries != null ? string.Join(",", query.Countries) : null,
                routeTags: query.RouteTags != null ? string.Join(",", query.RouteTags) : null,
                multiLapOnly: query.MultiLapOnly,
                inCollectionSlug: query.InCollectionSlug,
                contentSource: query.ContentSource,
                includeFriendsRoutes: query.CreatedByFriends,
                includeMyRoutes: query.CreatedByMe,
                includeNonArRoutes: query.IncludeNonAR,
                excludeRiddenRoutes: query.ExcludeRiddenRoutes,
                searchForWorkoutId: searchForWorkoutId,
                offset: query.Offset,
                limit: query.Limit,
                sort: query.SortBy,
                order: query.SortOrder.ToQueryParam(),
                ct: ct);

            var searchItems = searchResponse?.Items;
            var totalCount = searchResponse?.TotalCount;
            // An empty or null item list gives a fresh empty list; otherwise each item is
            // converted with ToContentData.
            var items = searchItems.IsNullOrEmpty()
                ? new List<IContentData>()
                : searchItems?.Select(i => i.ToContentData()).ToList();

            // When the response metadata contains "add-local-collections", the downloaded-routes
            // tile is placed ahead of all server items. The workout id is passed on so that the
            // tile's deeplink carries it.
            if (searchResponse.Metadata?.Contains("add-local-collections") ?? false)
            {
                var localCollectionTile = await CreateDownloadedCollectionTileAsync(searchForWorkoutId, ct);
                var collections = new List<RouteCollectionTileViewModel> { localCollectionTile };
                items = collections.Concat(items).ToList();
            }

            // Sort options are built only when the response includes them; otherwise SearchResult
            // receives null.
            var sortOptions = null as SortSettingsOptions;
            if (searchResponse.SortOptions != null)
            {
                sortOptions = new SortSettingsOptions(searchResponse.SortOptions);
            }

            return new SearchResult(items, totalCount, searchResponse.ResultsHeaderTitle, sortOptions);
        }

        public async Task<IReadOnlyList<RouteOverview>> GetRouteOverviewsAsync(IEnumerable<int> ids, CancellationToken ct = default)
        {
            // All ids are joined into one comma-separated argument for a single request, so ids 3
            // and 7 become "3,7". A null response gives null, not an empty list.
            var response = await routesClient.GetRoutesAsync(string.Join(",", ids), ct);
            return response?.Select(r => r.ToRouteOverview()).ToList();
        }

        public async Task<RouteOverview> GetRouteOverviewAsync(int id, CancellationToken ct = default)
        {
            // Wraps the batch call for one id and throws ArgumentOutOfRangeException when the
            // returned list is empty.
            var overview = await GetRouteOverviewsAsync(new[] { id }, ct);
            if (overview.Count == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(id), "Route overview was not correctly loaded. Route Id: {ride.RouteId}");
            }

            return overview.FirstOrDefault();
        }

        public async Task<IReadOnlyList<RouteTagGroupData>> GetRouteSearchFilters(CancellationToken ct = default)
        {
            // Tag groups whose slug is "partners" are filtered out before ToRouteTags converts the
            // rest.
            return (await routesClient.GetRouteTagsAsync(ct))
                .Where(t => t.Slug != PartnersCategorySlug)
                .ToList()
                .ToRouteTags();
        }

        public async Task RateRouteAsync(int routeId, int rating, CancellationToken ct = default)
        {
            // The rating is sent first, and the forced reload then replaces the cached detail so
            // later reads show the new rating. The reloaded detail, which also fetches geometry,
            // is discarded.
            await routesClient.RateRouteAsync(routeId.ToString(), rating, ct);
            await GetRouteDetailAsync(routeId, force: true, ct);
        }

        // Route's geometry could be considered almost part of route detail, but we are fetching it from
        // different endpoint, that's way it's separated into different method
        public Task<RouteGeometryVideoPointsData> FetchRouteGeometryVideoPointsAsync(int routeId, string url, CancellationToken ct = default)
        {
            // The key pairs the route id with the URL, so a route whose geometry URL changes gets
            // a separate cache entry.
            return routeGeometryCache.GetAsync(new RouteGeometryVideoPointsCacheKey(routeId, url), ct);
        }

        public async Task UpdateCollectionAsync(
            string slug,
            IEnumerable<int> itemsToAdd = null,
            IEnumerable<int> itemsToRemove = null,
            IEnumerable<int> orderedRouteIds = null,
            CancellationToken ct = default)
        {
            // Null id sequences stay null rather than becoming empty lists, so the client receives
            // null for any list that was not given.
            var add = ToStringIdsOrNull(itemsToAdd);
            var remove = ToStringIdsOrNull(itemsToRemove);
            var ordered = ToStringIdsOrNull(orderedRouteIds);

            // Returns without a request when all three lists are null or empty; for example, an
            // empty itemsToAdd with the other two lists null sends nothing.
            var hasWork = (add != null && add.Count > 0)
                          || (remove != null && remove.Count > 0)
                          || ordered != null && ordered.Count > 0;

            if (!hasWork)
            {
                return;
            }

            await routesClient.UpdateRouteCollectionAsync(slug, add, remove, ordered, ct);
        }

        public async Task SetRouteAsFavouriteAsync(int routeId, CancellationToken ct = default)
        {
            // The favourite collection slug is derived from firebaseUid. After the add, a forced
            // detail reload refreshes the cached detail so it reflects the new membership.
            var favSlug = RouteCollectionUtils.GetFavouriteSlug(firebaseUid);
            await UpdateCollectionAsync(favSlug, itemsToAdd: new[] { routeId }, ct: ct);
            await GetRouteDetailAsync(routeId, true, ct);
        }

        public async Task UnsetRouteAsFavouriteAsync(int routeId, CancellationToken ct = default)
        {
            // Mirrors SetRouteAsFavouriteAsync but removes the id from the favourite collection,
            // then force-reloads the detail.
            var favSlug = RouteCollectionUtils.GetFavouriteSlug(firebaseUid);
            await UpdateCollectionAsync(favSlug, itemsToRemove: new[] { routeId }, ct: ct);
            await GetRouteDetailAsync(routeId, true, ct);
        }

        public async Task AddRouteIntoRideLaterAsync(int routeId, CancellationToken ct = default)
        {
            // The ride-later slug is also derived from firebaseUid, and the forced reload keeps
            // the cached detail in step with the collection.
            var rideLaterSlug = RouteCollectionUtils.GetRideLaterSlug(firebaseUid);
            await UpdateCollectionAsync(rideLaterSlug, itemsToAdd: new[] { routeId }, ct: ct);
            await GetRouteDetailAsync(routeId, true, ct);
        }

        public async Task RemoveRouteFromRideLaterAsync(int routeId, CancellationToken ct = default)
        {
            // Removes the id from the ride-later collection, then force-reloads the detail just as
            // the add does.
            var rideLaterSlug = RouteCollectionUtils.GetRideLaterSlug(firebaseUid);
            await UpdateCollectionAsync(rideLaterSlug, itemsToRemove: new[] { routeId }, ct: ct);
            await GetRouteDetailAsync(routeId, true, ct);
        }

        public async Task<List<RouteSegment>> GetRouteSegmentsAsync(int routeId, string bikeType, IUserProfile user, CancellationToken ct = default)
        {
            // The bike type and the user's weight and FTP are sent with the request, so user must
            // not be null. A null response gives an empty list.
            var response = await routesClient.GetRouteSegmentsAsync(routeId.ToString(), bikeType, user.Weight, user.Ftp, ct);
            var resultList = response?.Select(segment => new RouteSegment(segment)).ToList();
            return resultList ?? new List<RouteSegment>();
        }

        public async Task<RouteSegmentExpectedResult> GetRouteSegmentExpectedResultAsync(string segmentId, double timeOnSegment, bool includeLeaderboards = false, CancellationToken ct = default)
        {
            // The client response is passed directly into RouteSegmentExpectedResult;
            // includeLeaderboards defaults to false.
            var response = await routesClient.GetRouteSegmentExpectedResultAsync(segmentId, timeOnSegment, includeLeaderboards, ct);
            return new RouteSegmentExpectedResult(response);
        }

        public async Task<List<RouteSegmentTrophy>> GetRouteSegmentTrophiesAsync(int? offset, int? limit, CancellationToken ct = default)
        {
            // Offset and limit are passed through as nullable values, and a null response gives an
            // empty list.
            var response = await routesClient.GetRouteSegmentsTrophiesAsync(offset, limit, ct);
            var resultList = response?.Select(t => new RouteSegmentTrophy(t)).ToList();
            return resultList ?? new List<RouteSegmentTrophy>();
        }
        private static List<string> ToStringIdsOrNull(IEnumerable<int> ids)
        {
            // Returns null for null input instead of an empty list; UpdateCollectionAsync depends
            // on this to tell missing lists from empty ones.
            return ids == null ? null : ids.Select(id => id.ToString()).ToList();
        }

        void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage activityUploadStatusMessage)
        {
            // Only the Uploading state triggers any work; every other upload state is ignored.
            if (activityUploadStatusMessage.State != ActivityUploadState.Uploading)
            {
                return;
            }

            /*
             * Activity has started uploading, it will finish with state Finished.
             * That means the route will get into normal state.
             * Eg: it's no more locked, ride progress was updated.
             * We need invalidate data (for that specific route) because next time we fetch it we should get update values and route should be unlocked.
             */
            if (activityUploadStatusMessage.RouteId == null)
            {
                // Not a route continue
                return;
            }

            // Uses the same string key as GetRouteDetailAsync, so the next read of that route
            // reloads it. AsyncCall starts the invalidation without the handler waiting for it.
            routeDetailCache.InvalidateAsync(activityUploadStatusMessage.RouteId.Value.ToString()).AsyncCall();
        }

        public async Task<List<RouteTileViewModel>> GetDownloadedCollectionItemsAsync(IAddressable address, CancellationToken ct = default)
        {
            // Returns an empty list without any request when nothing counts as downloaded.
            var downloadedIds = GetDownloadedRoutesIds();
            if (downloadedIds == null || downloadedIds.Length == 0)
            {
                return new List<RouteTileViewModel>();
            }

            var overviews = await GetRouteOverviewsAsync(downloadedIds, ct);
            // Sort settings come from the address, with descending as the fallback order. An empty
            // key keeps the order returned by GetRouteOverviewsAsync.
            var (key, order) = address.GetSortSettings(SortOrder.Descending);
            if (!string.IsNullOrEmpty(key))
            {
                overviews = OrderBy(overviews, key, order).ToList();
            }

            // Each tile shows detailed video info and opens the route's detail deeplink when
            // clicked.
            return overviews.Select(route =>
                new RouteTileViewModel(route, showDetailedVideoInfo: true, new RemoteAppActionContractData()
                {
                    AppActionUrl = AddressRedirectionDeeplinkResolver.GetGoToRouteDetailDeeplink(route.Id)
                })).ToList();
        }

        private async Task<RouteCollectionTileViewModel> CreateDownloadedCollectionTileAsync(string searchFromWorkoutId = null, CancellationToken ct = default)
        {
            // Uses the same local slug that the video-download handler updates, so this tile and
            // the collection refer to one collection.
            var downloadedRouteIds = GetDownloadedRoutesIds();
            var title = I18n.Get("CollectionNameDownloaded");

            var collectionTile = new RouteCollectionTileViewModelContractData()
            {
                Slug = "custom-local-downloaded-routes-slug",
                Name = title,
                ItemsCount = downloadedRouteIds.Length,
                Thumbnail = downloadedRouteIds.Any() ? await GetRouteThumbnail(downloadedRouteIds.First(), ct) : null,
                IconUrl = null,
                Description = I18n.Get("CollectionDescriptionDownloaded"),
                OnClickAction = new RemoteAppActionContractData()
                {
                    AppActionUrl = AddressRedirectionDeeplinkResolver.GetGoToCollectionDetailDeeplink("custom-local-downloaded-routes-slug", "Route", searchFromWorkoutId)
                }
            };
            return new RouteCollectionTileViewModel(collectionTile);
        }

        void IHandle<RouteVideoDownloadedMessage>.Handle(RouteVideoDownloadedMessage message)
        {
            // A null message is ignored. Otherwise the route id is added to or removed from the
            // local downloaded collection depending on Removed, and the update is started without
            // being awaited.
            if (message == null)
            {
                return;
            }

            if (message.Removed)
            {
                UpdateCollectionAsync("custom-local-downloaded-routes-slug", itemsToRemove: new []{message.RouteId}).AsyncCall();
            }
            else
            {
                UpdateCollectionAsync("custom-local-downloaded-routes-slug", itemsToAdd: new[] {message.RouteId}).AsyncCall();
            }
        }

        /// <summary>
        /// Known keys are rating, distance, eta, elevation, onlineRiders and name. Any other key
        /// returns the list unchanged. Only SortOrder.Ascending sorts upward; any other value sorts
        /// descending.
        /// </summary>
        private static IEnumerable<RouteOverview> OrderBy(IReadOnlyList<RouteOverview> list, string sortKye, SortOrder order)
        {
            switch (sortKye)
            {
                case "rating":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.Rating) : list.OrderByDescending(x => x.Rating)).ToList();
                case "distance":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.DistanceMeters) : list.OrderByDescending(x => x.DistanceMeters)).ToList();
                case "eta":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.EstimatedTime) : list.OrderByDescending(x => x.EstimatedTime)).ToList();
                case "elevation":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.AscendedMeters) : list.OrderByDescending(x => x.AscendedMeters)).ToList();
                case "onlineRiders":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.OnlineRidersCount) : list.OrderByDescending(x => x.OnlineRidersCount)).ToList();
                case "name":
                    return (order == SortOrder.Ascending ? list.OrderBy(x => x.Name) : list.OrderByDescending(x => x.Name)).ToList();
                default:
                    return list;
            }
        }

        /// <summary>
        /// A route counts as downloaded when its video status is Done, Paused or Running, so
        /// downloads still in progress or paused are included. The status is queried up to three
        /// times for each video.
        /// </summary>
        private int[] GetDownloadedRoutesIds()
        {
            return routeVideoManager.GetVideoInfos()
                .Where(v => routeVideoManager.GetVideoDownloadStatus(v.RouteId) == RouteVideoDownloadStatus.Done
                            || routeVideoManager.GetVideoDownloadStatus(v.RouteId) == RouteVideoDownloadStatus.Paused
                            || routeVideoManager.GetVideoDownloadStatus(v.RouteId) == RouteVideoDownloadStatus.Running)
                .Select(v => v.RouteId).ToArray();
        }

        private async Task<string> GetRouteThumbnail(int routeId, CancellationToken ct = default)
        {
            // Any exception, including the empty-result exception from GetRouteOverviewAsync, is
            // logged as a warning and turned into a null thumbnail.
            try
            {
                var overview = await GetRouteOverviewAsync(routeId, ct);
                return overview.Thumbnail;
            }
            catch (Exception e)
            {
                Log.Warn(e, "{MethodMame} - Failed to load routeOveriew for routeId: {RouteId} ", nameof(GetRouteThumbnail), routeId);
                return null;
            }
        }
    }
}
