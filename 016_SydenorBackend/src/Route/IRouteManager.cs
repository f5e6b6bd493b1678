/*
 * Defines route operations. These cover loading details, overviews and previews, searching and
 * listing filters, and rating. They also cover managing collections, favourites and ride-later
 * lists, and querying segments, expected results and trophies. Every method is async and accepts a
 * cancellation token.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.User.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Route
{
    public interface IRouteManager
    {
        /// <summary>
        /// Passing force = true asks for the route details even when they may already be available;
        /// it defaults to false.
        /// </summary>
        Task<RouteDetail> GetRouteDetailAsync(int routeId, bool force = false, CancellationToken token = default);
        Task<RouteDetail> GetCreatorPreviewRouteDetail(string filePath, CancellationToken ct = default);
        /// <summary>
        /// searchForWorkoutId is optional and defaults to null.
        /// </summary>
        Task<SearchResult> SearchAsync(SearchQuery query, string searchForWorkoutId = null, CancellationToken ct = default);
        Task<RouteOverview> GetRouteOverviewAsync(int id, CancellationToken ct = default);
        Task<IReadOnlyList<RouteTagGroupData>> GetRouteSearchFilters(CancellationToken ct = default);
        /// <summary>
        /// The rating is given as a plain int.
        /// </summary>
        Task RateRouteAsync(int routeId, int rating, CancellationToken ct = default);
        Task<RouteGeometryVideoPointsData> FetchRouteGeometryVideoPointsAsync(int id, string url, CancellationToken ct = default);
        Task<List<RouteTileViewModel>> GetDownloadedCollectionItemsAsync(IAddressable address, CancellationToken ct = default);
        /// <summary>
        /// Each id list is optional. A null list means that part of the change is left out, so a
        /// call can add, remove or reorder items independently.
        /// </summary>
        Task UpdateCollectionAsync(string slug, IEnumerable<int> itemsToAdd = null, IEnumerable<int> itemsToRemove = null, IEnumerable<int> orderedRouteIds = null, CancellationToken ct = default);
        Task SetRouteAsFavouriteAsync(int routeId, CancellationToken ct = default);
        Task UnsetRouteAsFavouriteAsync(int routeId, CancellationToken ct = default);
        Task AddRouteIntoRideLaterAsync(int routeId, CancellationToken ct = default);
        Task RemoveRouteFromRideLaterAsync(int routeId, CancellationToken ct = default);
        Task<List<RouteSegment>> GetRouteSegmentsAsync(int routeId, string bikeType, IUserProfile user, CancellationToken ct = default);
        /// <summary>
        /// timeOnSegment is a double, and leaderboards are left out unless includeLeaderboards is
        /// true.
        /// </summary>
        Task<RouteSegmentExpectedResult> GetRouteSegmentExpectedResultAsync(string segmentId, double timeOnSegment, bool includeLeaderboards = false, CancellationToken ct = default);
        /// <summary>
        /// Both offset and limit are nullable and default to null, so paging can be left
        /// unspecified.
        /// </summary>
        Task<List<RouteSegmentTrophy>> GetRouteSegmentTrophiesAsync(int? offset = null, int? limit = null, CancellationToken ct = default);
    }
}
