/*
 * Covers the route endpoints of the BFF host: listing and fetching routes, a wide filtered search,
 * route collections, tags and ratings. It also handles virtual partners, segments, segment
 * trophies and pace-partner data. Each method builds a GET, POST or PUT operation on the injected
 * IClient against options.BffUrlHost and a relative path, mostly taken from the constants with an
 * id formatted into {0}. It then adds query values or a body and awaits the same client with
 * ConfigureAwait(false). No state is kept between calls beyond the two injected references.
 */
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffRoutesClient: IBffRoutesClient
    {
        /// <summary>
        /// Constants with {0} receive a route, collection or segment id through string.Format,
        /// inserted as plain text.
        /// </summary>
        private const string RoutesEndpoint = "routes";
        private const string RouteDetail = "routes/{0}";
        private const string SearchRoutes = "routes/search";
        private const string RouteCollections = "routes/collections";
        private const string GlobalRouteCollections = "routes/collections/global";
        private const string RouteCollection = "routes/collections/{0}";
        private const string RouteTagsEndpoint = "routes/tags";
        private const string VirtualPartnersEndpoint = "routes/{0}/virtual-partners-new";
        private const string RouteSegmentsEndpoint = "routes/{0}/segments";
        private const string RouteSegmentExpectedResultEndpoint = "routes/segments/{0}/expected-result";
        private const string SegmentTrophiesEndpoint = "routes/segments/trophies";
        private const string PacePartnerEndpoint = "routes/{0}/pace-partner";

        /// <summary>
        /// Paging names shared by the search, virtual-partner and trophy calls.
        /// </summary>
        private const string LimitQueryParamName = "limit";
        private const string OffsetQueryParamName = "offset";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffRoutesClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        /// <summary>
        /// routeIds is a single string sent as one query value; this method neither splits nor
        /// joins ids. The List result is handed back as an IList.
        /// </summary>
        public async Task<IList<RouteContractData>> GetRoutesAsync(string routeIds, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, RoutesEndpoint, ct)
                .WithQuery("routeIds", routeIds);

            return await client.ExecuteAsync<List<RouteContractData>>(operation)
                .ConfigureAwait(false);
        }

        public async Task<RouteDetailContractData> GetRouteDetailAsync(string routeId, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(RouteDetail, routeId), ct);

            return await client.ExecuteAsync<RouteDetailContractData>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Every filter is handed to WithQuery whether set or not, so how an unset nullable number
        /// or a null string appears in the URL is left to WithQuery. The four bool flags always
        /// carry a value. The latitude and longitude bounds are doubles, while the other ranges are
        /// ints.
        /// </summary>
        public async Task<SearchWrapperContractData> SearchRoutesAsync(string searchQuery,
            int? minDistance, int? maxDistance, int? minAscended, int? maxAscended, int? minEta, int? maxEta,
            int? minMaxSlope, int? maxMaxSlope, int? minAvgSlope, int? maxAvgSlope,
            double? minLatitude, double? maxLatitude, double? minLongitude, double? maxLongitude,
            string createdBy, string countries, string routeTags, bool multiLapOnly,
            string inCollectionSlug, string contentSource, bool includeFriendsRoutes, bool includeMyRoutes,
            bool includeNonArRoutes, bool excludeRiddenRoutes, string searchForWorkoutId, 
            int? offset, int? limit, string sort, string order, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, SearchRoutes, ct)
                .WithQuery("searchQuery", searchQuery)
                .WithQuery("minDistance", minDistance)
                .WithQuery("maxDistance", maxDistance)
                .WithQuery("minAscended", minAscended)
                .WithQuery("maxAscended", maxAscended)
                .WithQuery("minEta", minEta)
                .WithQuery("maxEta", maxEta)
                .WithQuery("minMaxSlope", minMaxSlope)
                .WithQuery("maxMaxSlope", maxMaxSlope)
                .WithQuery("minAvgSlope", minAvgSlope)
                .WithQuery("maxAvgSlope", maxAvgSlope)
                .WithQuery("minLatitude", minLatitude)
                .WithQuery("maxLatitude", maxLatitude)
                .WithQuery("minLongitude", minLongitude)
                .WithQuery("maxLongitude", maxLongitude)
                .WithQuery("createdBy", createdBy)
                .WithQuery("countries", countries)
                .WithQuery("routeTags", routeTags)
                .WithQuery("multiLapOnly", multiLapOnly)
                .WithQuery("inCollectionSlug", inCollectionSlug)
                .WithQuery("contentSource", contentSource)
                .WithQuery("includeFriendsRoutes", includeFriendsRoutes)
                .WithQuery("includeMyRoutes", includeMyRoutes)
                .WithQuery("includeNonArRoutes", includeNonArRoutes)
                .WithQuery("excludeRiddenRoutes", excludeRiddenRoutes)
                .WithQuery("searchForWorkoutId", searchForWorkoutId)
                .WithQuery(OffsetQueryParamName, offset)
                .WithQuery(LimitQueryParamName, limit)
                .WithQuery("sort", sort)
                .WithQuery("order", order);

            return await client.ExecuteAsync<SearchWrapperContractData>(operation)
                .ConfigureAwait(false);
        }

        public async Task<IList<RouteCollectionContractData>> GetRouteCollectionsAsync(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, RouteCollections, ct);

            return await client.ExecuteAsync<List<RouteCollectionContractData>>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Identical to the collection list above except for the path, routes/collections/global
        /// instead of routes/collections.
        /// </summary>
        public async Task<IList<RouteCollectionContractData>> GetGlobalRouteCollectionsAsync(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, GlobalRouteCollections, ct);

            return await client.ExecuteAsync<List<RouteCollectionContractData>>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// This is a PUT to the collection's slug path with all three lists in one request body.
        /// The lists are copied in as given, nulls included, with no defaults filled in. The
        /// updated collection detail is returned.
        /// </summary>
        public async Task<RouteCollectionDetailContractData> UpdateRouteCollectionAsync(string collectionSlug,
            List<string> itemsToAdd, List<string> itemsToRemove, List<string> itemsToSort, 
            CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePutOperation(options.BffUrlHost, string.Format(RouteCollection, collectionSlug), ct)
                .WithBody(new UpdateRouteCollectionRequestBody
                {
                    AddedItems = itemsToAdd,
                    RemovedItems = itemsToRemove,
                    SortedItems = itemsToSort
                });

            return await client.ExecuteAsync<RouteCollectionDetailContractData>(operation)
                .ConfigureAwait(false);
        }

        public async Task<List<TagsContractData>> GetRouteTagsAsync(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, RouteTagsEndpoint, ct);

            return await client.ExecuteAsync<List<TagsContractData>>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The path is built inline rather than from a constant, e.g. routeId 17 gives
        /// routes/17/rate. The body is an anonymous object whose only member is rating.
        /// </summary>
        public async Task RateRouteAsync(string routeId, int rating, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePostOperation(options.BffUrlHost, string.Format("routes/{0}/rate", routeId), ct)
                .WithBody(new { rating });

            await client.ExecuteAsync(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// friendsOnly, limit and offset are always handed to WithQuery, even when limit or offset
        /// is null. username, wkg and timeSeconds are added only when present, and an empty
        /// username is left out just like a null one.
        /// </summary>
        public async Task<VirtualPartnersContractData> GetVirtualPartnersAsync(int routeId, string username, bool friendsOnly, double? wkg = null, int? timeSeconds = null, int? limit = null, int? offset = null, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(VirtualPartnersEndpoint, routeId), ct);

            // Each WithQuery result is assigned back to operation, so the later conditional
            // additions continue from whatever WithQuery returned.
            operation = operation
                .WithQuery("friendsOnly", friendsOnly)
                .WithQuery(LimitQueryParamName, limit)
                .WithQuery(OffsetQueryParamName, offset);

            if(!string.IsNullOrEmpty(username))
            {
                operation = operation.WithQuery("username", username);
            }

            if (wkg.HasValue)
            {
                operation = operation.WithQuery("wkg", wkg);
            }

            if (timeSeconds.HasValue)
            {
                operation = operation.WithQuery("timeSeconds", timeSeconds);
            }

            return await client.ExecuteAsync<VirtualPartnersContractData>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// bikeType, userWeight and userFtp are all required and sent as given; the doubles go to
        /// WithQuery directly, unlike timeOnSegment below.
        /// </summary>
        public async Task<List<RouteSegmentContractData>> GetRouteSegmentsAsync(string routeId, string bikeType, double userWeight, double userFtp, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(RouteSegmentsEndpoint, routeId), ct)
                .WithQuery("bikeType", bikeType)
                .WithQuery("userWeight", userWeight)
                .WithQuery("userFtp", userFtp);

            return await client.ExecuteAsync<List<RouteSegmentContractData>>(operation)
                .ConfigureAwait(false);
        }

        public async Task<RouteSegmentExpectedResultContractData> GetRouteSegmentExpectedResultAsync(string segmentId, double timeOnSegment, bool includeLeaderboard = false, CancellationToken ct = default(CancellationToken))
        {
            // timeOnSegment is turned into text with the invariant culture, so 12.5 is sent as
            // 12.5 and never as 12,5 under a culture with a decimal comma. includeLeaderboard
            // defaults to false but is always sent.
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(RouteSegmentExpectedResultEndpoint, segmentId), ct)
                .WithQuery("timeOnSegment", timeOnSegment.ToString(CultureInfo.InvariantCulture))
                .WithQuery("includeLeaderboard", includeLeaderboard);

            return await client.ExecuteAsync<RouteSegmentExpectedResultContractData>(operation)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Both paging values are nullable and are handed to WithQuery even when null; here limit
        /// is added before offset.
        /// </summary>
        public async Task<List<RouteSegmentTrophyContractData>> GetRouteSegmentsTrophiesAsync(int? offset, int? limit, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, SegmentTrophiesEndpoint, ct)
                .WithQuery(LimitQueryParamName, limit)
                .WithQuery(OffsetQueryParamName, offset);

            return await client.ExecuteAsync<List<RouteSegmentTrophyContractData>>(operation)
                .ConfigureAwait(false);

        }

        /// <summary>
        /// Same query pair as the segment call but without userFtp, with routeId formatted into the
        /// pace-partner path.
        /// </summary>
        public async Task<PacePartnerContractData> GetPacePartnerDataAsync(string routeId, string bikeType, double userWeight, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(PacePartnerEndpoint, routeId), ct)
                .WithQuery("bikeType", bikeType)
                .WithQuery("userWeight", userWeight);

            return await client.ExecuteAsync<PacePartnerContractData>(operation)
                .ConfigureAwait(false);
        }
    }
}
