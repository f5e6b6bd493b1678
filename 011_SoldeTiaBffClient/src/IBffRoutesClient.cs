using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;

namespace SoldeTia.Bff.Client
{
	/// <summary>
	/// Route lookup, search, collections, ratings and segment data.
	/// </summary>
	public interface IBffRoutesClient
	{
		/// <summary>
		/// routeIds is a single string, so several ids travel together in one value.
		/// </summary>
		public Task<IList<RouteContractData>> GetRoutesAsync(string routeIds, CancellationToken ct = default);

		public Task<RouteDetailContractData> GetRouteDetailAsync(string routeId, CancellationToken ct = default);

		/// <summary>
		/// Nullable bounds may be left null to leave that side of a range open; the bool filters
		/// are always sent.
		/// </summary>
		public Task<SearchWrapperContractData> SearchRoutesAsync(
			string searchQuery,
			int? minDistance,
			int? maxDistance,
			int? minAscended,
			int? maxAscended,
			int? minEta,
			int? maxEta,
			int? minMaxSlope,
			int? maxMaxSlope,
			int? minAvgSlope,
			int? maxAvgSlope,
			double? minLatitude,
			double? maxLatitude,
			double? minLongitude,
			double? maxLongitude,
			string createdBy,
			string countries,
			string routeTags,
			bool multiLapOnly,
			string inCollectionSlug,
			string contentSource,
			bool includeFriendsRoutes,
			bool includeMyRoutes,
			bool includeNonArRoutes,
			bool excludeRiddenRoutes,
			string searchForWorkoutId,
			int? offset,
			int? limit,
			string sort,
			string order,
			CancellationToken ct = default);

		/// <summary>
		/// The user's own route collections.
		/// </summary>
		public Task<IList<RouteCollectionContractData>> GetRouteCollectionsAsync(CancellationToken ct = default);

		/// <summary>
		/// The route collections offered to every user.
		/// </summary>
		public Task<IList<RouteCollectionContractData>> GetGlobalRouteCollectionsAsync(CancellationToken ct = default);

		/// <summary>
		/// Three lists allow adding, removing and reordering collection items in one call.
		/// </summary>
		public Task<RouteCollectionDetailContractData> UpdateRouteCollectionAsync(
			string collectionSlug,
			List<string> itemsToAdd,
			List<string> itemsToRemove,
			List<string> itemsToSort,
			CancellationToken ct = default);

		public Task<List<TagsContractData>> GetRouteTagsAsync(CancellationToken ct = default);

		/// <summary>
		/// Rating is an int; its accepted range is not fixed by this signature.
		/// </summary>
		public Task RateRouteAsync(string routeId, int rating, CancellationToken ct = default);

		/// <summary>
		/// wkg, timeSeconds, limit and offset are optional; username and friendsOnly are always
		/// given.
		/// </summary>
		public Task<VirtualPartnersContractData> GetVirtualPartnersAsync(
				int routeId,
				string username,
				bool friendsOnly,
				double? wkg = null,
				int? timeSeconds = null,
				int?  limit = null,
				int? offset = null,
				CancellationToken ct = default);

		/// <summary>
		/// Retrieve route-segments for the given route. Note that they contain rider-specific values as well (eta etc.)
		/// </summary>
		public Task<List<RouteSegmentContractData>> GetRouteSegmentsAsync(
			string routeId,
			string bikeType,
			double userWeight,
			double userFtp,
			CancellationToken ct = default);

		/// <summary>
		/// Returns the prediction of how long it takes a rider to complete a given segment
		/// </summary>
		public Task<RouteSegmentExpectedResultContractData> GetRouteSegmentExpectedResultAsync(
			string segmentId,
			double timeOnSegment,
			bool includeLeaderboard = false,
			CancellationToken ct = default);

		/// <summary>
		/// Retrieves all route-segments for which trophies are offered, along with optional trophy-data for the current user
		/// </summary>
		public Task<List<RouteSegmentTrophyContractData>> GetRouteSegmentsTrophiesAsync(
			int? offset,
			int? limit,
			CancellationToken ct = default);

		/// <summary>
		/// Retrieves pace-partner data for a given route
		/// </summary>
		public Task<PacePartnerContractData> GetPacePartnerDataAsync(
			string routeId,
			string bikeType,
			double userWeight,
			CancellationToken ct = default);
	}
}
